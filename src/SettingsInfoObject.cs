/*
 * Holds the music and sound-effect on/off flags, both on by default. It converts to and from JSON
 * and compares two instances by the values of both flags.
 */
using UnityEngine;

[System.Serializable]
public class SettingsInfoObject 
{
	public bool bgm = true;
	public bool sfx = true;
	/// <summary>
	/// Chains to the two-argument constructor with both flags on.
	/// </summary>
	public SettingsInfoObject():this(true, true)
	{
		
	}

	public SettingsInfoObject(bool bgm, bool sfx)
	{
		init(bgm, sfx);
	}

	public SettingsInfoObject(SettingsInfoObject other)
	{
		init(other.bgm, other.sfx);
	}

	public SettingsInfoObject(LitJson.JsonData json)
	{
		// A missing key leaves that flag on.
		init(	LitJson.JsonToValue.Bool(json, "bgm", true), 
				LitJson.JsonToValue.Bool(json, "sfx", true)
			);
	}

	private void init(bool bgm, bool sfx)
	{
		this.bgm = bgm;
		this.sfx = sfx;
	}

	public LitJson.JsonData ToJson()
	{
		return new LitJson.JsonData()
		{
			["bgm"] = bgm,
			["sfx"] = sfx
		};
	}
	public override bool Equals  (object obj)
	{
		if (object.ReferenceEquals(this, null) && obj == null)
			return true;

		else if (object.ReferenceEquals(this, null))
			return false;
		else if (obj == null)
			return false;

		return this.bgm == (obj as SettingsInfoObject).bgm && this.sfx == (obj as SettingsInfoObject).sfx;
	}

	public override int GetHashCode ()
	{
		// Packs the flags into two bits, giving 0 to 3; for example, bgm on and sfx off gives 1.
		// Equal settings therefore hash alike.
		return (bgm ? 1 : 0) | (sfx ? 2 : 0);
	}

	public static bool operator == (SettingsInfoObject a, SettingsInfoObject b)
	{
		// A null left side is equal only to a null right side; otherwise Equals decides.
		if (object.ReferenceEquals(a, null))
			return object.ReferenceEquals(b, null);
		return a.Equals(b);
	}

	public static bool operator != (SettingsInfoObject a, SettingsInfoObject b)
	{
		return !(a == b);
	}

	public override string ToString ()
	{
		// For example, bgm on and sfx off gives "[SettingsInfoObject] BGM = On, SFX = Off".
		return string.Format ("[SettingsInfoObject] BGM = {0}, SFX = {1}",
			bgm ? "On" : "Off", sfx ? "On" : "Off");
	}
}
