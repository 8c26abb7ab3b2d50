using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a villager's behaviours one after another. A behaviour is an AI component named by its
/// class ("AIfadein", "AIbackpacker" ...): setAI replaces the queue with one, addAI appends one.
/// Each runs until it finishes itself or its duration (seconds; negative for none) runs out; then
/// the next queued one starts.
/// </summary>
public class AIcontroller : MonoBehaviour
{
	/// <summary>A villager behaviour run by AIcontroller.</summary>
	public abstract class AI : MonoBehaviour
	{
		protected SLGpeople people;
		protected object[] args;
		public float duration = -1f;
		public bool isFinished { get; protected set; }

		public void setup(SLGpeople people, float duration, object[] args)
		{
			this.people = people;
			this.duration = duration;
			this.args = args ?? new object[0];
		}

		/// <summary>Called when the behaviour starts.</summary>
		public virtual void begin()
		{
		}

		/// <summary>Called every frame while the behaviour runs.</summary>
		public virtual void proceedAI()
		{
		}

		/// <summary>Called when the behaviour stops, finished or replaced.</summary>
		public virtual void end()
		{
		}

		protected void finish()
		{
			isFinished = true;
		}

		protected T arg<T>(int index, T defaultValue)
		{
			if (args != null && index < args.Length && args[index] is T)
				return (T)args[index];
			return defaultValue;
		}
	}

	class Entry
	{
		public string name;
		public float duration;
		public object[] args;
	}

	SLGpeople people;
	AI current;
	string currentName = string.Empty;
	float elapsed;
	Queue<Entry> queue = new Queue<Entry>();

	public void initialize(SLGpeople people)
	{
		this.people = people;
	}

	public void setAI(string name, float duration = -1f, params object[] args)
	{
		queue.Clear();
		stopCurrent();
		startAI(new Entry { name = name, duration = duration, args = args });
	}

	public void addAI(string name, float duration = -1f, params object[] args)
	{
		Entry entry = new Entry { name = name, duration = duration, args = args };
		if (current == null)
			startAI(entry);
		else
			queue.Enqueue(entry);
	}

	public AI getCurrentAI()
	{
		return current;
	}

	public string getCurrentAIname()
	{
		return currentName;
	}

	/// <summary>How many behaviours wait after the current one.</summary>
	public int queuedCount
	{
		get { return queue.Count; }
	}

	void startAI(Entry entry)
	{
		Type type = Type.GetType(entry.name);
		if (type == null || !typeof(AI).IsAssignableFrom(type))
		{
			Debug.LogWarning("AIcontroller: no behaviour " + entry.name);
			current = null;
			currentName = string.Empty;
			return;
		}
		current = (AI)gameObject.AddComponent(type);
		currentName = entry.name;
		elapsed = 0f;
		current.setup(people, entry.duration, entry.args);
		current.begin();
	}

	void stopCurrent()
	{
		if (current == null)
			return;
		AI old = current;
		current = null;
		currentName = string.Empty;
		old.end();
		Destroy(old);
	}

	void Update()
	{
		if (current == null)
		{
			if (queue.Count > 0)
				startAI(queue.Dequeue());
			return;
		}
		current.proceedAI();
		elapsed += Time.deltaTime;
		if (current != null && (current.isFinished || (current.duration >= 0f && elapsed >= current.duration)))
		{
			stopCurrent();
			if (queue.Count > 0)
				startAI(queue.Dequeue());
		}
	}
}
