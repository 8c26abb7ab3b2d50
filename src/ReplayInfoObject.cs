/*
 * Holds everything needed to replay a PvP battle: both tribes' info and guild summaries, the
 * random seed, the recorded button actions, a random number list, the attacker's dino skins and
 * per-house status maps. It is built from live values through the first constructor, or from a
 * JSON object or JSON text through init. Attacker and defender display info is set separately
 * through setAttacker and setDefender.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPReplayPlayerInfo {
		public string memberName;
		public string memberCountryName;
		public string img;
		public int photoID_Totem;
		public PvPReplayPlayerInfo(string name,string countryName, string img, int photoID_Totem){
			memberName = name;
			memberCountryName = countryName;
			this.img = img;
			this.photoID_Totem = photoID_Totem;
		}
	}    
	
public class ReplayInfoObject
{

	public long pvpid;    
	public TribalInfoObject defenseInfo;
	public GuildSummaryInfoObject defenseGuildSummary;
	public TribalInfoObject offensiveInfo;
	public GuildSummaryInfoObject offensiveGuildSummary;
	public GameResultInfo result;
	public int randomSeed;
	public List<int> offensDinoSkins = new List<int> ();
		
	public List<ButtonSaveInfo> buttonActionList = new List<ButtonSaveInfo>();
	public List<int> randomList = new List<int>();
		
	public Dictionary<string, float> houseStatusDown = new Dictionary<string, float> ();
	public Dictionary<string, float> houseDamageLevel = new Dictionary<string, float> ();
    
	/// <summary>
	/// Copies the given skins and both dictionaries into this object's own collections, so later
	/// changes to the caller's collections are not seen here. buttonAction is JSON array text that
	/// setActionList parses.
	/// </summary>
	public ReplayInfoObject(TribalInfoObject defenseInfo, TribalInfoObject offensiveInfo, int seed, string buttonAction, GameResultInfo result, GuildSummaryInfoObject defenseGuildSummary, GuildSummaryInfoObject offensiveGuildSummary, List<int> offensDinoSkins, Dictionary<string, float> houseStatusDown, Dictionary<string, float> houseDamageLevel)
	{
		this.defenseInfo = defenseInfo;
		this.offensiveInfo = offensiveInfo;
		this.result = result;
		this.randomSeed = seed;
                 
		setActionList(buttonAction);
		this.defenseGuildSummary = defenseGuildSummary;
		this.offensiveGuildSummary = offensiveGuildSummary;
		this.offensDinoSkins.AddRange (offensDinoSkins);
                   
		foreach (KeyValuePair<string, float> val in houseStatusDown) {
			this.houseStatusDown.Add (val.Key, val.Value);
		}

		foreach (KeyValuePair<string, float> val in houseDamageLevel) {
			this.houseDamageLevel.Add (val.Key, val.Value);
		}
	}
         
	public ReplayInfoObject(LitJson.JsonData jData)
	{
		init(jData);
	}                

	/// <summary>
	/// Parses the text into a JsonData and then runs the same init as the JsonData constructor.
	/// </summary>
	public ReplayInfoObject(string jString)
	{
		init(LitJson.JsonMapper.ToObject(jString));
	}

	public PvPReplayPlayerInfo attacker{                
		get;
		private set;
	}
	public PvPReplayPlayerInfo defender{
		get;
		private set;
	}

	public void init(LitJson.JsonData jData){
		
		if (jData.Keys.Contains ("defenseInfo")) {
			// Each nested section is turned back into text and parsed again into a new JsonData
			// before it is wrapped. defenseInfo and offensiveInfo stay null when their keys are
			// absent.
			defenseInfo = new TribalInfoObject (LitJson.JsonMapper.ToObject (jData ["defenseInfo"].ToString()));
		}
		if (jData.Keys.Contains ("offensiveInfo")) {
			offensiveInfo = new TribalInfoObject (LitJson.JsonMapper.ToObject (jData ["offensiveInfo"].ToString()));
		}
		if (jData.Keys.Contains ("defenseGuildSummary")) {
			defenseGuildSummary = new GuildSummaryInfoObject (LitJson.JsonMapper.ToObject (jData ["defenseGuildSummary"].ToString()));
		} else {
			// A missing guild summary becomes an empty object, so these two fields are never null
			// after init.
			defenseGuildSummary = new GuildSummaryInfoObject ();
		}
		if (jData.Keys.Contains ("offensiveGuildSummary")) {
			offensiveGuildSummary = new GuildSummaryInfoObject (LitJson.JsonMapper.ToObject (jData ["offensiveGuildSummary"].ToString()));
		} else {
			offensiveGuildSummary = new GuildSummaryInfoObject ();
		}
		randomSeed = LitJson.JsonToValue.Int (jData, "seed", -1);
		if (jData.Keys.Contains ("gameplay")) {
			setActionList (LitJson.JsonToValue.String (jData, "gameplay", string.Empty));
		}
		if (jData.Keys.Contains ("result")) {
			// "result" is read as a string value and then parsed, so it is expected as
			// JSON-encoded text, not as a nested object.
			result = new GameResultInfo (LitJson.JsonMapper.ToObject (LitJson.JsonToValue.String (jData, "result", string.Empty)));
		}
		if (jData.Keys.Contains ("skinsList")) {
			LitJson.JsonData ary = LitJson.JsonMapper.ToObject (jData ["skinsList"].ToString ());
			for (int i = 0; i < ary.Count; i++) {
				// Each entry is cast to int, so the array must hold integers; entries are appended
				// after any already in the list.
				offensDinoSkins.Add ((int)ary [i]);
			}
		}
		if (jData.Keys.Contains ("randomList")) {
			LitJson.JsonData ary = LitJson.JsonMapper.ToObject (jData ["randomList"].ToString ());
			for (int i = 0; i < ary.Count; i++) {
				randomList.Add ((int)ary [i]);
			}
		}
		if (jData.Keys.Contains ("houseStatusDown")) {
			LitJson.JsonData data = LitJson.JsonMapper.ToObject (jData ["houseStatusDown"].ToString ());
			foreach (string key in data.Keys) {
				houseStatusDown.Add (key, System.Convert.ToSingle (data [key].ToString ()));
			}
		}else{
			// Without "houseStatusDown", each defence house that passes checkDefenceTowerType gets
			// 1, keyed by its id as a string. This path reads defenseInfo.houses, so "defenseInfo"
			// must have been present, and a repeated house id makes Dictionary.Add throw.
			for(int i =0 ; i < defenseInfo.houses.Count; i++){
				if(PVPHouseCreateManger.checkDefenceTowerType((HouseType)defenseInfo.houses[i].type)){
					houseStatusDown.Add(defenseInfo.houses[i].id.ToString(), 1);
				}
			}

		}
		if (jData.Keys.Contains ("houseDamageLevel")) {
			LitJson.JsonData data = LitJson.JsonMapper.ToObject (jData ["houseDamageLevel"].ToString ());
			foreach (string key in data.Keys) {
				houseDamageLevel.Add (key, System.Convert.ToSingle (data [key].ToString ()));
			}
		}else{
			// The same fallback fills damage levels with 0 for those houses.
			for(int i =0 ; i < defenseInfo.houses.Count; i++){
				if(PVPHouseCreateManger.checkDefenceTowerType((HouseType)defenseInfo.houses[i].type)){
					houseDamageLevel.Add(defenseInfo.houses[i].id.ToString(), 0);
				}
			}
		}

	}

	/// <summary>
	/// Each array entry may use long keys ("buttonType", "buttonPressTime", "buttonValueCount") or
	/// short ones ("bType", "bPT", "bV"); a missing value becomes 0. Actions are appended in array
	/// order.
	/// </summary>
	void setActionList (string buttonAction)
	{
		LitJson.JsonData ary = LitJson.JsonMapper.ToObject (buttonAction);
		for (int i = 0; i < ary.Count; i++) {
			LitJson.JsonData data = ary [i];
			int bType = data.Keys.Contains ("buttonType") ?
				LitJson.JsonToValue.Int (data, "buttonType", 0) : LitJson.JsonToValue.Int (data, "bType", 0);
			int bPT = data.Keys.Contains ("buttonPressTime") ? 
				LitJson.JsonToValue.Int (data, "buttonPressTime", 0) : LitJson.JsonToValue.Int (data, "bPT", 0);
			int bV = data.Keys.Contains ("buttonValueCount") ?
				LitJson.JsonToValue.Int (data, "buttonValueCount", 0) : LitJson.JsonToValue.Int (data, "bV", 0);
			ButtonSaveInfo saveInfo = new ButtonSaveInfo ((ButtonSaveInfo.ButtonSaveType)bType, bPT, bV);
			buttonActionList.Add (saveInfo);
                
		}
	}
               
	/// <summary>
	/// Each call replaces the previous attacker info.
	/// </summary>
	public void setAttacker(string name, string countryName, string img, int phptoID_Totem){
		attacker = new PvPReplayPlayerInfo (name, countryName, img, phptoID_Totem);
	}
	public void setDefender(string name, string countryName, string img, int phptoID_Totem){
		defender = new PvPReplayPlayerInfo (name, countryName, img, phptoID_Totem);
	}

}
