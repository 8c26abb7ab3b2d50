/*
 * Shows one gacha draw offer from a DrawData: title, subtitle, description, background, and the
 * costs of a single draw and a batch draw. setData stores the offer and redraws it, and show
 * redraws it again. Both draw buttons call GachaPage.purchase, which reads data back from this
 * display. initialize must run first, since updateInfo uses dbManager.
 */
using UnityEngine;

public class GachaDisplay : UIIcon {
	private DatabaseManager dbManager;

	[Header("---- Component Handlers ---------------------------")]
	public TextMeshEx title;
	public SpriteRenderer titleImg;
	public TextMeshEx subtitle;
	public SpriteRenderer subtitleImg;
	public TextMeshEx descLbl;
	public SpriteRenderer background;
	public UIIcon summon1ResourceIcn;
	public UILabel summon1ResourceLbl;
	public UIButton summon1Btn;
	public UIIcon summon10ResourceIcn;
	public UILabel summon10ResourceLbl;
	public UIButton summon10Btn;
	public UIIcon summon10BG;
	public TextMeshEx summon10Lbl;

	[Header("---- Resource Links -------------------------------")]
	public Sprite soulgemBG;
	public Sprite friendPtBG;
	public Sprite coinBG;
	public Sprite specialBG;
	public Sprite oneToFourStartIcn;
	public Sprite threeToFiveStarIcn;
	public Sprite FiveToFiveStarIcn;

	public DrawData data {
		get;
		private set;
	}

	public void initialize(GachaPage gachaPage) {
		dbManager = DatabaseManager.getRuntime ();
		transform.Find ("Summon1BG/Label").GetComponent<TextMeshEx>().setText (dbManager.localeString (new object[]{ "dialogs", "gacha", "get1" }));

		UIEventListener listener = summon1Btn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += gachaPage.purchase;
		listener.OnPressEndDelegateList += gachaPage.purchase;

		listener = summon10Btn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += gachaPage.purchase;
		listener.OnPressEndDelegateList += gachaPage.purchase;
	}

	public void setData(DrawData drawData) {
		data = drawData;
		updateInfo ();
	}

	public void updateInfo() {
		titleImg.sprite = dbManager.getItemIcon (data.iconID);
		title.setText (data.title);
		descLbl.setText (data.desc);

		// These subtitle markers swap the text for a star-range icon. Any other subtitle is shown
		// as text with no icon.
		if (data.subtitle.Contains ("<img=1to4star>")) {
			subtitle.setText(string.Empty);
			subtitleImg.sprite = oneToFourStartIcn;
		} else if (data.subtitle.Contains ("<img=3to5star>")) {
			subtitle.setText (string.Empty);
			subtitleImg.sprite = threeToFiveStarIcn;
		} else if (data.subtitle.Contains ("<img=5to5star>")) {
			subtitle.setText (string.Empty);
			subtitleImg.sprite = FiveToFiveStarIcn;
		} else {
			subtitle.setText (data.subtitle);
			subtitleImg.sprite = null;
		}
			
		summon1ResourceIcn.GetComponent<SpriteRenderer> ().sprite = dbManager.getItemIcon (data.resourceType);
		summon1ResourceLbl.text = data.cost.ToString ();
		summon1ResourceLbl.color = dbManager.getCurrencyColor ((DatabaseManager.ItemType)data.resourceType);
		// Centres the icon and the cost together on the button, then nudges the icon and the label
		// down by different amounts.
		UILabel.centerWithIcon (summon1ResourceIcn, summon1ResourceLbl, summon1Btn.transform.position + Vector3.back * 0.1f, 0.08f);
		summon1ResourceIcn.transform.localPosition += Vector3.down * 0.01f;
		summon1ResourceLbl.transform.localPosition += Vector3.down * 0.03f;

		summon10ResourceIcn.GetComponent<SpriteRenderer> ().sprite = dbManager.getItemIcon (data.resourceType);
		summon10ResourceLbl.text = data.batchCost.ToString ();
		summon10ResourceLbl.color = dbManager.getCurrencyColor ((DatabaseManager.ItemType)data.resourceType);
		UILabel.centerWithIcon (summon10ResourceIcn, summon10ResourceLbl, summon10Btn.transform.position + Vector3.back * 0.1f, 0.08f);
		summon10ResourceIcn.transform.localPosition += Vector3.down * 0.01f;
		summon10ResourceLbl.transform.localPosition += Vector3.down * 0.03f;

		// A negative batch cost hides the batch draw. Otherwise its caption is the get10 locale
		// string, formatted with the batch amount.
		if (data.batchCost < 0) {
			summon10Btn.hide ();
			summon10BG.hide ();
		} else {
			summon10BG.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (string.Format (dbManager.localeString (new object[]{ "dialogs", "gacha", "get10" }), data.batchAmount));
			summon10Btn.show ();
			summon10BG.show ();
		}

		// An icon id above 0 takes the special background before the currency is checked. Any
		// currency other than soulgem or coin gets the friend point background.
		if(data.iconID > 0) {
			background.sprite = specialBG;
		} else if(data.resourceType == (int)DatabaseManager.ItemType.Soulgem) {
			background.sprite = soulgemBG;
		} else if(data.resourceType == (int)DatabaseManager.ItemType.Coin) {
			background.sprite = coinBG;
		} else {
			background.sprite = friendPtBG;
		}
	}

	public override void setCutoff (bool _cutoff, Vector4 _cutoffArea) {
		// The batch button and its backdrop get the same cutoff as the base display.
		summon10Btn.setCutoff (_cutoff, _cutoffArea);
		summon10BG.setCutoff (_cutoff, _cutoffArea);
		base.setCutoff (_cutoff, _cutoffArea);
	}

	public override void show() {
		updateInfo ();
		base.show ();
	}

	/// <summary>
	/// Hides the batch parts too, since updateInfo may have shown them.
	/// </summary>
	public override void hide() {
		summon10Btn.hide ();
		summon10BG.hide ();
		base.hide ();
	}
}
