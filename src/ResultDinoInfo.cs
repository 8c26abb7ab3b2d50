/*
 * Fills the result screen's dino summary: an icon loaded from Resources by skin number, the
 * localized name, player and dino levels, the tribe's country mark and an HP bar. initialize sets
 * dbManager, and setDinoIconSprite stores the dino whose name setResultInfo looks up, so both must
 * run before setResultInfo.
 */
using UnityEngine;

using static DVDGameManager;

public class ResultDinoInfo : MonoBehaviour {
	
	private DatabaseManager dbManager;
	public UILabel dinoName;					
	public UILabel playerLevel;
	public UILabel dinoLevel;
	
	public UIIcon countryIcon;
	
	public UIIcon dinoIcon;
	public HealthBar hpBar;
	
	private Dino dinoInfo;
	private int dinoSpriteID;
	
	public void initialize(){
		dbManager = DatabaseManager.getRuntime();
	
		// The bar is set up at 1.0 with auto-hide off, so it stays visible on the result screen.
		this.hpBar.initialize(1.0f);
		this.hpBar.autoHide = false;
	}
	
	public void setDinoIconSprite(Dino dino){
		this.dinoInfo = dino;
		dinoSpriteID = dino.curSkin;
		    
		// The skin number is zero-padded to five digits, so skin 42 loads "DinoPick_No00042".
		Sprite sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dinoSpriteID.ToString("00000"));
        (this.dinoIcon.GetComponent<Renderer>() as SpriteRenderer).sprite = sprite;
	}
	
	public void setResultInfo(DVDGameManager.GameResultInfo resultInfo){
		this.dinoName.GetComponent<TextMeshEx>().setText(this.dbManager.localeString("dinos", this.dinoInfo.staticDataID, "name"));
		this.playerLevel.text = resultInfo.playerLevel.ToString();
		// The level shows as "LV:" and the number, for example "LV:12".
		this.dinoLevel.text = "LV:"+resultInfo.dinoLevel;
		
		int country = dbManager.tribeInfo.country;

        (this.countryIcon.GetComponent<Renderer>() as SpriteRenderer).sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + country);
		
		this.hpBar.setHP(resultInfo.dinoHP);
	}
	
	public void setResultInfo(GameResultInfo resultInfo){
		this.dinoName.GetComponent<TextMeshEx>().setText(this.dbManager.localeString("dinos", this.dinoInfo.staticDataID, "name"));
		this.playerLevel.text = resultInfo.playerLevel.ToString();
		this.dinoLevel.text = "LV:"+resultInfo.dinoLevel;
		
		int country = dbManager.tribeInfo.country;

        (this.countryIcon.GetComponent<Renderer>() as SpriteRenderer).sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + country);
		
		this.hpBar.setHP(resultInfo.dinoHP);
	}
		
	public void show(){
        this.gameObject.SetActive(true);
		this.hpBar.show();
	}
	
	public void hide(){
        this.gameObject.SetActive(false);
	}
}
