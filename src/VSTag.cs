/*
 * At Start, shows a player name: tag type 1 shows the attacker and any other value shows the
 * defender. In replay mode both names come from the replay info. Otherwise the attacker is the
 * local user and the defender is the PVP opponent.
 */
using UnityEngine;


public class VStag : MonoBehaviour {

	
	public int playerNameTagType;
	
	void Start()
	{
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		
		string attackerName = (dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.replay)?
																dbManager.replayInfo.attacker.memberName:
												dbManager.userInfo.name;
		
		string defenderName = (dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.replay)? 
											dbManager.replayInfo.defender.memberName:
												dbManager.pvpSetInfoObject.memberName;

	
		string tagString = (playerNameTagType == 1)? attackerName :  defenderName ;

		
		GetComponent<TextMeshEx>().text = tagString;
		   
	}
	
	public void hide()
	{
		GetComponent<TextMeshEx>().GetComponent<Renderer>().enabled = false;
	}
	
	
	public void show()
	{
		GetComponent<TextMeshEx>().GetComponent<Renderer>().enabled = true;
	}
	
	
	

}
