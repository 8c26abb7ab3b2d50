/*
 * Drives a horizontal progress bar built from a scaled middle piece and two end caps, each with a
 * normal and a rallied sprite. Call initialize with a SpriteSheet first: rallied and unRallied
 * need the sprite renderers and the sheet it caches. updateProgressBar stores the value and scales
 * the middle piece along x. Update reads that stored value each frame to show or hide the caps.
 */
using UnityEngine;

public class GuildProgressControl : UIIcon
{
	float curValue;

	public UIIcon progress;
	public UIIcon progressLeft;
	public UIIcon progressRight;
	SpriteRenderer progressSprite;
	SpriteRenderer progressLeftSprite;
	SpriteRenderer progressRightSprite;

	bool isRallied;

	float sideSize;

	public float time = 0.5f;

	void Update() {
		if (isHiding()) {
			return;
		}

		// At exactly 0 the left cap is hidden. The right cap appears only once the value reaches
		// 1, so 0.5 shows the middle piece and the left cap only.
		if (curValue == 0f) {
			progressLeft.hide();
		} else {
			progress.show();
			progressLeft.show();
		}

		if (curValue < 1f) {
			progressRight.hide();
		} else {
			progressRight.show();
		}
	}

	SpriteSheet icons;
	string srcPath = "InvestPoint";
	public void initialize(SpriteSheet icons) {
		progressSprite = progress.transform.Find("progress").GetComponent<SpriteRenderer>();
		progressLeftSprite = progressLeft.GetComponent<SpriteRenderer>();
		progressRightSprite = progressRight.GetComponent<SpriteRenderer>();

		this.icons = icons;
	}

	public void updateProgressBar(float value) {
		curValue = value;

		var oldScale = progress.transform.localScale;
		progress.transform.localScale = new Vector3(value, oldScale.y, oldScale.z);
	}

	public void rallied() {
		// The isRallied guard skips the sprite lookups when the bar already shows the requested
		// state.
		if (!isRallied) {
			progressSprite.sprite = icons.get(srcPath + "_Rallied");
			progressLeftSprite.sprite = icons.get(srcPath + "_side_Rallied");
			progressRightSprite.sprite = icons.get(srcPath + "_side_Rallied");

			isRallied = true;
		}
	}

	public void unRallied() {
		if (isRallied) {
			progressSprite.sprite = icons.get(srcPath);
			progressLeftSprite.sprite = icons.get(srcPath + "_side");
			progressRightSprite.sprite = icons.get(srcPath + "_side");

			isRallied = false;
		}
	}

	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
		progressLeft.setCutoff(_cutoff, _cutoffArea);
		progressRight.setCutoff(_cutoff, _cutoffArea);
		progress.setCutoff(_cutoff, _cutoffArea);
	}
}
