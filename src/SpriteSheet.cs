using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites cut from one texture under Resources, looked up by sprite name. The sheet is read
/// once when made; a name it does not hold gives null.
/// </summary>
public class SpriteSheet
{
	private Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	public SpriteSheet(string path)
	{
		Sprite[] all = Resources.LoadAll<Sprite>(path);
		if (all == null)
			return;
		foreach (Sprite s in all)
		{
			if (s != null && !sprites.ContainsKey(s.name))
				sprites.Add(s.name, s);
		}
	}

	public Sprite get(string name)
	{
		Sprite s;
		return sprites.TryGetValue(name, out s) ? s : null;
	}
}
