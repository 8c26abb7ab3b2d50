/*
 * Draws an integer as a row of digit sprites from a numbered group in a sprite sheet. An optional
 * element icon and a critical-hit icon come first, then an optional +/− sign, and a percent sign
 * comes last. init maps the digits and symbols to dictionary keys. The main setTextInt rebuilds
 * the sprites only when the shown value changes. It sizes both icons to the digit height and then
 * lets the base class rearrangement place everything left to right.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ImageFloatText : ImageText {

	/// <summary>
	/// Keys 0–9 are digits; 10 '+', 11 '-' and 12 percent exist only for groups 0, 3, 5 and 6.
	/// </summary>
	private Dictionary<int, Sprite> sprites = new Dictionary<int, Sprite>();
	/// <summary>
	/// The last drawn value, signed when symbols are on and absolute otherwise. It is used to skip
	/// redraws.
	/// </summary>
	private int showText;
	/// <summary>
	/// While false, the next setTextInt draws even when the value matches showText.
	/// </summary>
	private bool firstTimeSet;

	private bool addSymbols;
	private bool addPercent;

	private Transform elementIcon;
	private Transform criticalHitIcon;
	private Sprite criticalHitIconSprite;
	private Bounds criticalHitIconBounds;
	private Bounds elementIconBounds;
	private Bounds numberBounds;
	private SpriteSheet elementIconSpriteSheet;
	public override void init(int group, string res)
	{
		spriteSheet = new SpriteSheet(res);

		// Key 0 takes the group's last sheet entry (10*group+9), and keys 1–9 take entries
		// 10*group+0..8. For group 2, key 0 is number_29 and key 1 is number_20.
		List<Sprite> tempsprites = new List<Sprite>();
		//add 0~9
		tempsprites.Add(spriteSheet.get("number_" + (10*group+9).ToString()));
		for (int i = 1; i < 10; i++)
			tempsprites.Add(spriteSheet.get("number_" + (10*group+(i-1)).ToString()));

		//group type 0,3,5,6多加符號
		if (group == 0 || group == 3 || group == 5 || group == 6)
		{
			tempsprites.Add(spriteSheet.get("Type_" + group.ToString()+"_+"));
			tempsprites.Add(spriteSheet.get("Type_" + group.ToString()+"_-"));
			tempsprites.Add(spriteSheet.get("Type_" + group.ToString()+"_Percent"));
		}
		//show elementIcon
		elementIconSpriteSheet = new SpriteSheet("UI/PVPItem/HealthBar/Textures/hp_bar_element");

		setSpriteList(tempsprites);
	}

	private void setSpriteList(List<Sprite> spritesList)
	{
		int i = 0;
		sprites.Clear();
		foreach (var sprite in spritesList) {
			sprites.Add(i, sprite);
			i++;
		}
	}

	public virtual void setTextInt(int intNumber,bool addPlus,bool addPercentSign = false){
		//加上+-符合
		if (addSymbols != addPlus || addPercent != addPercentSign)
			firstTimeSet = false;
		// A change in either flag clears firstTimeSet above, so the same number is redrawn with
		// the new symbols.
		addSymbols = addPlus;
		addPercent = addPercentSign;
		setTextInt(intNumber , Element.none, enumElementRelation.None, false);
	}

	public virtual void setTextInt(int intNumber , Element element = Element.none, enumElementRelation elementRelation = enumElementRelation.None, bool iscreatCriticalHit = false)
	{
		// Without symbols, -5 and 5 draw the same way and count as the same value.
		if (!addSymbols) {
			intNumber = Math.Abs (intNumber);
		}

		// Only the number is compared, so a call with a different element or critical flag but the
		// same value draws nothing.
		if (!firstTimeSet) {
			firstTimeSet = true;
		} else if (showText == intNumber) {
			return;
		}

		// Creation order sets left-to-right order: element icon, critical icon, sign, digits, then
		// percent.
		removeAllText ();
		if (elementRelation == enumElementRelation.Strong || elementRelation == enumElementRelation.StrongNone) {
			creatElementIcom(element);
		}
		if (iscreatCriticalHit) {
			creatCriticalHitIcon ();
		}
		if (addSymbols) {
			if (intNumber >= 0)
				createText (10);
			else if (intNumber < 0)
				createText (11);
		}
		showText = intNumber;
		intNumber = Math.Abs (intNumber);

		//算進位
		int digit = 0;
		// Counts decimal digits; for 0 the count stays 0, which is handled on its own below.
		int tempIntNumber = intNumber;
		while (tempIntNumber != 0){
			tempIntNumber /= 10;
			digit ++;
		}
		if (intNumber == 0){
			createText (0);
		}
		else{
			for (int i=1; i<= digit ; i++)
			{
				// Each digit is the prefix minus ten times the shorter prefix. For 407: 4, then
				// 40-40 = 0, then 407-400 = 7.
				int number = intNumber / (int)Math.Pow (10, digit - i);
				int removeTheFloat;
				if (i==1)
					removeTheFloat = 0;
				else
					removeTheFloat = intNumber / (int)Math.Pow (10, digit - i+1)*10;
				createText (number - removeTheFloat);
			}
		}

		if (addPercent) {
			createText (12);
		}

		//调整元素图标大小
		if (elementIcon != null) {
			// Sized after the digits because numberBounds holds the last digit's bounds.
			setELementIconSize();
		}
		if (iscreatCriticalHit) {
			setCriticalHitIconSize();
		}

		// Positions are computed only after the icons are scaled, so their new widths are used.
		rearrangement ();
	}

	protected override void createText(int number)
	{
		GameObject tempObj = new GameObject();
		tempObj.name = "ImageText";
		// Each digit copies this object's localScale rather than using unit scale.
		tempObj.transform.localScale = base.transform.localScale;
		#region caculate position

		if (textContain != null)
			tempObj.transform.parent = textContain;
		else
			tempObj.transform.parent = base.transform;
		tempObj.transform.localPosition = new Vector3();
		#endregion

		SpriteRenderer tempSpriteRenderer = tempObj.AddComponent<SpriteRenderer>();
		tempSpriteRenderer.sprite = sprites[number];
		tempSpriteRenderer.color = imageColor;
		if (imageMaterial != null)
			tempSpriteRenderer.material = imageMaterial;
		// The last digit created sets the height that both icons are matched to.
		textImages.Add(tempObj.transform);

		//记录数字大小
		numberBounds = tempSpriteRenderer.bounds;
	}

	//generate critical hit icon
	private void creatCriticalHitIcon(){
		// Loaded from a per-locale path once, then cached for later calls.
		if (criticalHitIconSprite == null) {
			string resPath = "DVD/Textures/Language/" + DatabaseManager.getRuntime().locale + "/crit";
			criticalHitIconSprite = Resources.Load<Sprite>(resPath);
		}
		GameObject tempObj = new GameObject();
		tempObj.name = "CriticalHitIcon";
		if (textContain != null)
			tempObj.transform.parent = textContain;
		else
			tempObj.transform.parent = base.transform;
		tempObj.transform.localPosition = new Vector3();
		SpriteRenderer tempSpriteRenderer = tempObj.AddComponent<SpriteRenderer>();
		tempSpriteRenderer.sprite = criticalHitIconSprite;
		textImages.Add(tempObj.transform);

		//调整大小
		criticalHitIcon = tempObj.transform;
		criticalHitIconBounds = tempSpriteRenderer.bounds;
	}
	
	//set critical hit icon size
	private void setCriticalHitIconSize(){
		//匹配数字上下高度
		float sizeScale = (numberBounds.max.y - numberBounds.min.y) / (criticalHitIconBounds.max.y - criticalHitIconBounds.min.y);
		// Scaled so the icon height equals the digit height; for a digit 0.6 tall and an icon 1.2
		// tall, the scale is 0.5.
		criticalHitIcon.localScale = new Vector3(sizeScale,sizeScale);
	}

	//generate ElementIcon icon
	private void creatElementIcom(Element element){
		Sprite elementIconSprite = null;
		//determine which icon to add
		switch (element) {
		case Element.fire:
			elementIconSprite = elementIconSpriteSheet.get ("ElementIcon_fire");
			break;
		case Element.water:
			elementIconSprite = elementIconSpriteSheet.get ("ElementIcon_water");
			break;
		case Element.wood:
			elementIconSprite = elementIconSpriteSheet.get ("ElementIcon_wood");
			break;
		}
		// Elements other than fire, water and wood add no icon.
		if (elementIconSprite == null) {
			return;
		}
		GameObject tempObj = new GameObject();
		tempObj.name = "ElementIcon";
		if (textContain != null)
			tempObj.transform.parent = textContain;
		else
			tempObj.transform.parent = base.transform;
		tempObj.transform.localPosition = new Vector3();
		SpriteRenderer tempSpriteRenderer = tempObj.AddComponent<SpriteRenderer>();
		tempSpriteRenderer.sprite = elementIconSprite;
		textImages.Add(tempObj.transform);
		elementIcon = tempObj.transform;
		elementIconBounds = tempSpriteRenderer.bounds;
	}

	private void setELementIconSize(){
		//匹配數字上下高度
		float sizeScale = (numberBounds.max.y - numberBounds.min.y) / (elementIconBounds.max.y - elementIconBounds.min.y);
		// Same height matching as the critical-hit icon.
		elementIcon.localScale = new Vector3(sizeScale,sizeScale);
	}

	public override void setTextLocalScale(Vector3 scaleSize)
	{
		for (int i = 0; i <textImages.Count; i++) {
			Transform textImage = textImages[i];
			// Icons multiply their fitted scale so they keep their height match; digits get the
			// scale as an absolute value.
			if (textImage == elementIcon) {
				textImage.localScale = new Vector3(textImage.localScale.x*scaleSize.x, textImage.localScale.y*scaleSize.y, 1);
			}
			else if (textImage == criticalHitIcon) {
				textImage.localScale = new Vector3(textImage.localScale.x*scaleSize.x, textImage.localScale.y*scaleSize.y, 1);
			} else {
				textImage.localScale = new Vector3(scaleSize.x, scaleSize.y, 1);
			}
		}
		rearrangement();
	}

	public override void setTextColor(Color _color)
	{
		imageColor = new Color(_color.r, _color.g, _color.b, _color.a);
		for (int i=0; i<textImages.Count; i++)
		{
			if (textImages [i] == elementIcon) {
				//元素图标不能变颜色
				SpriteRenderer iconRenderer = textImages [i].GetComponent<SpriteRenderer>();
				// The element icon keeps its own colour and follows only the alpha; the critical
				// icon is left unchanged.
				iconRenderer.color = new Color(iconRenderer.color.r,iconRenderer.color.g,iconRenderer.color.b,_color.a);
				continue;
			} else if (textImages [i] == criticalHitIcon) {
				//严重暴击图标不能变颜色
				continue;
			}
			SpriteRenderer tempSr = textImages[i].GetComponent<SpriteRenderer>();
			tempSr.color = _color;
		}
	}
}
