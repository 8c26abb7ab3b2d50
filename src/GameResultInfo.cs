using System.Collections.Generic;
using LitJson;

/// <summary>
/// Outcome of one PvP raid as the result dialog shows it and a replay stores it: win or loss,
/// rank, exp and coins won (per robbed house in houseCoin), the rewards and the state of the
/// attacker's dino.
/// </summary>
public class GameResultInfo
{
	public bool gameResult = false;
	public int rank = 0;
	public int exp = 0;
	public int coin = 0;
	public List<PvPHouseCoinInfoObject> houseCoin = new List<PvPHouseCoinInfoObject>();
	public int playerLevel = 0;
	public int dinoLevel = 0;
	/// <summary>
	/// Share of the dino's HP left, 0..1.
	/// </summary>
	public float dinoHP = 0;
	/// <summary>
	/// True when the plus rewards were bought (their panel is shown without the dark cover).
	/// </summary>
	public bool isPlus = false;
	public List<ItemInfoObject> passGifts = new List<ItemInfoObject>();
	public List<ItemInfoObject> firstTimeGifts = new List<ItemInfoObject>();
	public List<ItemInfoObject> plasGifts = new List<ItemInfoObject>();
	public List<ItemInfoObject> chestRewards = new List<ItemInfoObject>();
	public List<ItemInfoObject> hocChestRewards = new List<ItemInfoObject>();
	public List<SoulBoneInfoObject> soulBoneInfos = new List<SoulBoneInfoObject>();

	public GameResultInfo()
	{
	}

	/// <summary>
	/// Reads the "result" part of a replay; missing keys keep their defaults.
	/// </summary>
	public GameResultInfo(JsonData json)
	{
		if (json == null || !json.IsObject) {
			return;
		}
		gameResult = JsonToValue.Bool(json, "gameResult", false);
		rank = JsonToValue.Int(json, "rank", 0);
		exp = JsonToValue.Int(json, "exp", 0);
		coin = JsonToValue.Int(json, "coin", 0);
		playerLevel = JsonToValue.Int(json, "playerLevel", 0);
		dinoLevel = JsonToValue.Int(json, "dinoLevel", 0);
		dinoHP = JsonToValue.Float(json, "dinoHP", 0f);
		if (json.Keys.Contains("houseCoin") && json["houseCoin"] != null && json["houseCoin"].IsArray) {
			for (int i = 0; i < json["houseCoin"].Count; i++) {
				houseCoin.Add(new PvPHouseCoinInfoObject(json["houseCoin"][i]));
			}
		}
	}
}
