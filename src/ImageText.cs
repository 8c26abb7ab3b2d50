/*
 * Base sprite-text component: createText adds one child SpriteRenderer per sprite to textImages,
 * parented under textContain when it is set. rearrangement then lines them up by width around the
 * anchor. The colour and material setters apply to every image already created and are kept for
 * later ones; removeAllText destroys them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImageText : MonoBehaviour
{
	public Transform textContain;
	public enum AnchorType
	{
		Left,
		Center,
		Right
	}
	
	protected SpriteSheet spriteSheet;
	protected string imageName;
	protected Material imageMaterial;
	protected List<Transform> textImages = new List<Transform>();
	public AnchorType anchor = AnchorType.Center;
	protected Color imageColor = new Color(1,1,1);

	/// <summary>
	/// The r, g, b and a properties read the first image's current renderer colour and return 0
	/// when there are no images; color returns the stored imageColor.
	/// </summary>
	public float r {
		get {
			if (textImages.Count == 0) {
				return 0;
			} else {
				return textImages [0].GetComponent<SpriteRenderer> ().color.r;
			}
		}
	}
	public float g {
		get {
			if (textImages.Count == 0) {
				return 0;
			} else {
				return textImages [0].GetComponent<SpriteRenderer> ().color.g;
			}
		}
	}
	public float b {
		get {
			if (textImages.Count == 0) {
				return 0;
			} else {
				return textImages [0].GetComponent<SpriteRenderer> ().color.b;
			}
		}
	}
	public float a {
		get {
			if (textImages.Count == 0) {
				return 0;
			} else {
				return textImages [0].GetComponent<SpriteRenderer> ().color.a;
			}
		}
	}
	public Color color {
		get {
			return imageColor;
		}
	}

	/// <summary>
	/// Loads the named sheet from the language folder for the current locale.
	/// </summary>
	public virtual void init(int id, string name)
	{
		var dm = DatabaseManager.getRuntime();
		imageName = name;
		spriteSheet = new SpriteSheet("PVP/Textures/Language/"+ dm.locale +"/" + imageName);
		setImageText(id);
	}
	public virtual void init(enumCastEffect castEffect, string name)
	{
		imageName = name;
		spriteSheet = new SpriteSheet("PVP/Textures/"+ imageName);
		setImageText((int)castEffect);
	}

	public void setImageText(int id){
		// An id of 0 adds nothing and leaves the existing layout unchanged.
		if (id == 0) {
			return;
		}
		createText(id);
		rearrangement();
	}

	public virtual void setTextColor(Color _color)
	{
		imageColor = new Color(_color.r, _color.g, _color.b, _color.a);
		for (int i=0; i<textImages.Count; i++)
		{
			SpriteRenderer tempSr = textImages[i].GetComponent<SpriteRenderer>();
			tempSr.color = _color;
		}
	}

	//黯黑聖水
	public void setImageMaterial(Material material)
	{
		if (material == null) {
			return;
		}
		imageMaterial = material;
		for (int i=0; i<textImages.Count; i++)
		{
			SpriteRenderer tempSr = textImages[i].GetComponent<SpriteRenderer>();
			tempSr.material = material;
		}
	}

	public void setTextColor(float r, float g, float b, float a)
	{
		setTextColor(new Color(r,g,b,a));
	}

	protected virtual void createText(int number)
	{
		#region set number to image name
		// Zero-padded to three digits, so id 7 looks up name_007.
		string N = number.ToString("000");
		#endregion

		Sprite tempSprite = spriteSheet.get(imageName + "_" + N);
		// An id with no matching sprite is skipped without adding an image.
		if (tempSprite == null) {
			return;
		}

		GameObject tempObj = new GameObject();
		tempObj.name = "ImageText";
		tempObj.transform.localScale = new Vector3(1,1,0);
		#region caculate position
		if (textContain != null)
			tempObj.transform.parent = textContain.transform;
		else
			tempObj.transform.parent = base.transform;
		tempObj.transform.localPosition = new Vector3();
		#endregion

		SpriteRenderer tempSpriteRenderer = tempObj.AddComponent<SpriteRenderer>();
		tempSpriteRenderer.sprite = tempSprite;
		tempSpriteRenderer.color = imageColor;
		if (imageMaterial != null)
			tempSpriteRenderer.material = imageMaterial;
		textImages.Add(tempObj.transform);
	}
	//刪除字串
	protected void removeAllText()
	{
		foreach (var n in textImages) {
			Destroy(n.gameObject);
		}
		textImages.Clear();
	}
	//排列數字
	protected virtual void rearrangement()
	{
		// Widths are converted from world bounds to local units by dividing by the x of
		// lossyScale.
		float fullWidth = 0;
		float startPoint = 0;
		for (int i = 0; i < textImages.Count; i++)
		{
			Transform tempTextImg = textImages[i];
			var bounds = tempTextImg.GetComponent<SpriteRenderer>().bounds;
			fullWidth += (bounds.max.x - bounds.min.x)/base.transform.lossyScale.x;
		}
		// Center starts at -fullWidth/2, Left at 0 and Right at -fullWidth. With widths 1 and 2
		// centred, the start is -1.5, so the centres are -1.0 and 0.5.
		switch (anchor) {
		case AnchorType.Center:
			startPoint = -fullWidth/2;
			break;
		case AnchorType.Left:
			startPoint = 0;
			break;
		case AnchorType.Right:
			startPoint = -fullWidth;
			break;
		}
		for (int i = 0; i < textImages.Count; i++)
		{
			Transform tempTextImg = textImages[i];
			var bounds = tempTextImg.GetComponent<SpriteRenderer>().bounds;
			// Each image is placed at its own centre; the y and z positions are kept.
			float num = (base.transform.lossyScale.x) == 0 ? 0 : startPoint + (bounds.max.x - bounds.min.x)/base.transform.lossyScale.x/2;
			tempTextImg.localPosition = new Vector3(num, tempTextImg.localPosition.y, tempTextImg.localPosition.z);
			startPoint += (bounds.max.x - bounds.min.x)/base.transform.lossyScale.x;
		}
	}

	public virtual void setTextLocalScale(Vector3 scaleSize)
	{
		for (int i = 0; i <textImages.Count; i++) {
			Transform tempTextImg = textImages[i];
			// Multiplies the current scale, so repeated calls compound.
			tempTextImg.localScale = new Vector3(tempTextImg.localScale.x*scaleSize.x, tempTextImg.localScale.y*scaleSize.y, 1);
		}
		rearrangement();
	}
}
