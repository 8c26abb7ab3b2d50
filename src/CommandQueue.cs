/*
 * Holds pending server commands in a list kept in descending priority order. push inserts by
 * priority, firstWaitingCommand picks the next waiting command, and callers prune finished entries
 * with clearCompletedCommand. Commands carry their own status, and the queue only reads it.
 */
using System;
using System.Collections.Generic;
using LitJson;


public class CommandQueue
{
    private List<DBCommandBase> queue = new List<DBCommandBase>();

	public void push(DBCommandBase cmd)
	{
		// A new command goes before the first entry of equal or lower priority, so pushing 100
		// into [100, 50] gives [new 100, old 100, 50]; if no entry is lower, it goes at the end.
		int candidateIndex = queue.FindIndex ( (DBCommandBase x) => x.priority <= cmd.priority);
		if (candidateIndex == -1)
        {
			queue.Add(cmd);
		}
        else
        {
			queue.Insert(candidateIndex, cmd);
		}
	}

	public void clear()
	{
		this.queue.Clear();
	}

	public DBCommandBase firstWaitingCommand(Action<string> callBack = null)
	{
        if (this.queue.Count == 0)
        {
			// The callback fires only for instance-method delegates, since a static method's
			// delegate has a null Target.
			if (callBack != null && (callBack.Target != null))
            {
				callBack(string.Empty);
			}
			return null;
		}
		else
        {
			// Searching from the tail means that, among equal priorities, the earliest-pushed
			// waiting command is returned; the result is null when nothing is waiting.
			DBCommandBase dbcommandBase = this.queue.FindLast((DBCommandBase x) => x.executing == DBCommandBase.Status.waiting);
			if (callBack != null && (callBack.Target != null))
            {
				callBack(dbcommandBase == null ? string.Empty : dbcommandBase.apiDebugCode);
			}
			return dbcommandBase;
		}
	}

	public void clearCompletedCommand()
	{
		if (this.queue.Count == 0)
        {
            return;
        }
		this.queue.RemoveAll((DBCommandBase x) => x.executing == DBCommandBase.Status.completed);
	}

	public int countExecutingCommand()
	{
		if (this.queue.Count == 0)
        {
            return 0;
        }
		return this.queue.FindAll((DBCommandBase x) => x.executing == DBCommandBase.Status.executing).Count;
	}

	public int getcountQueueCount()
	{
		return this.queue.Count;
	}
}
