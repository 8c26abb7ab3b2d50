/*
 * Holds four read-only values (id, isNode and two chest counts) set once through init, either from
 * arguments or from JSON.
 */
using UnityEngine;

public class PvpChestCountInfo 
{
	public PvpChestCountInfo()
	{
	
	}
	public PvpChestCountInfo(int id, bool isNode, int chest1, int chest2)
	{
		init(id, isNode, chest1, chest2);
	}
	/// <summary>
	/// The JSON key "display" fills isNode; any missing key gives -1, or false for the flag.
	/// </summary>
	public PvpChestCountInfo(LitJson.JsonData json) : this()
	{ 
		init(	LitJson.JsonToValue.Int(json, "id", -1), 
				LitJson.JsonToValue.Bool(json, "display", false), 
				LitJson.JsonToValue.Int(json, "pvpChest1", -1), 
				LitJson.JsonToValue.Int(json, "pvpChest2", -1));
	}

	/// <summary>
	/// The private setters make every property fixed after construction.
	/// </summary>
	public int id{ 
		get;
		private set;
	}
	public bool isNode{ 
		get;
		private set;
	}
	public int chest1{ 
		get;
		private set;
	}
	public int chest2{ 
		get;
		private set;
	}
	private void init(int id, bool isNode, int chest1, int chest2)
	{
		this.id = id;
		this.isNode = isNode;
		this.chest1 = chest1;
		this.chest2 = chest2;
	}
}
