using System.Collections.Generic;

/// <summary>
/// A fixed-size log of the newest lines.
/// </summary>
public class ChatLog
{
	private List<string> log = new List<string> ();

	public int logSize { get; private set; }

	public string newline { get; private set; }

	public ChatLog (int logSize = 50, string newline = "<p>")
	{
		this.logSize = logSize;
		this.newline = newline;
		log.Clear ();
	}

	public void clear ()
	{
		log.Clear ();
	}

	public void add (string s)
	{
		log.Add (s);
		// Keeps only the newest logSize entries. With 50, the 51st add drops the oldest.
		if (log.Count > logSize) {
			log.RemoveRange (0, log.Count - logSize);
		}
	}

	public string text {
		get {
			string ret = string.Empty;
			foreach (var s in log) {
				// Every entry, the last one included, is followed by newline.
				ret += (s + newline);
			}
			return ret;
		}
	}
}
