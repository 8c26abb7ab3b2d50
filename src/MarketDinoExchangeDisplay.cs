/*
 * Shows one creature-piece entry. setData accepts only items whose type is from 1000 to 1999, and
 * updateInfo uses type minus 1000 as a dinoSettings index for icon, name, stars and abilities. It
 * also compares the amount with dinoPiecesToDinoRate. The exchange button and the icon forward to
 * the owning page, which checks the amount again. startExchangeAnimation is a coroutine that hands
 * the shared animation the totals, waits until it stops playing and then redraws the entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarketDinoExchangeDisplay : UIIcon
{
    private DatabaseManager dbManager;
    private MarketDinoExchangePage dinoExchangePage;
    private MarketDinoExchangeAnimation anim;

	[Header("---- Components -----------------------------------")]
	public UIIcon center;
    public SpriteRenderer icon;
    public TextMeshEx dinoNameLabel;
    public StarDisplay starDisplay;
    public DinoAbilityDesc dinoAbilityDesc;
    public HealthBar progressBar;
    public UILabel progressLabel;
    public UIButton exchangeBtn;
	
	[Header("---- Data -----------------------------------------")]
    public ItemInfoObject data;

    /// <summary>
    /// Must run before setData, because updateInfo reads dbManager and the animation is taken from
    /// the page.
    /// </summary>
    public void initialize(MarketDinoExchangePage dinoExchangePage)
    {
        dbManager = DatabaseManager.getRuntime();
        this.dinoExchangePage = dinoExchangePage;
        this.anim = dinoExchangePage.dinoExchangeAnim;

        dinoAbilityDesc.initialize(false);
        progressBar.initialize(1f);

        exchangeBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(
            dbManager.localeString(new object[]{"dialogs", "shop", "exchange"}));

        UIEventListener listener = exchangeBtn.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += onExchangeBtnPressed;
        listener.OnPressEndDelegateList += onExchangeBtnPressed;

        listener = icon.GetComponent<UIEventListener>();
        listener.OnTouchStartDelegateList += startShowingInfo;
    }

	public void setData(ItemInfoObject data)
    {
        // Other types are ignored and the previous data stays in place.
        if(!(1000 <= data.type && data.type < 2000)) return;
        this.data = data;
        updateInfo();
    }

    private void updateInfo()
    {
        if(data == null) return;
        // For example, type 1007 reads dinoSettings[7].
        DinoStaticInfoObject dinoInfo = dbManager.dinoSettings[data.type - 1000];

        // The skin id is zero-padded to five digits, so skin 12 loads DinoPick_No00012.
        icon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dinoInfo.defaultSkinId.ToString("00000"));
        dinoNameLabel.setText(dbManager.localeString(new object[]{"dinos", dinoInfo.id, "name"}));
        // The second argument is the number of star levels still above the current one.
        starDisplay.show(dinoInfo.starLevel, Dino.getMaxStarLevel(dinoInfo.id, dbManager) - dinoInfo.starLevel);
        dinoAbilityDesc.setDino(dinoInfo);

        progressLabel.text = data.amount.ToString() + "/" + dbManager.dinoPiecesToDinoRate.ToString();

        // With 12 pieces and a rate of 20 the label reads 12/20, the bar sits at 0.6 and the
        // button is greyed; at 20 or more the bar is full and the button is white.
        if(data.amount < dbManager.dinoPiecesToDinoRate)
        {
            progressBar.setHPimmed((float)data.amount / (float)dbManager.dinoPiecesToDinoRate);
            UIButton.disableLabeledButton(exchangeBtn, exchangeBtn.transform.Find("Label").GetComponent<UILabel>(), new Color(0.5f, 0.5f, 0.5f, 1f));
        }
        else
        {
            progressBar.setHPimmed(1f);
            UIButton.enableLabeledButton(exchangeBtn, exchangeBtn.transform.Find("Label").GetComponent<UILabel>(), Color.white);
        }
    }

    public override void show()
    {
        updateInfo();
        progressBar.show();
        base.show();
    }

    public override void hide()
    {
        starDisplay.hide();
        progressBar.hide();
        base.hide();
    }

    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
    {
        starDisplay.setCutoff(_cutoff, _cutoffArea);
        progressBar.setCutoff(_cutoff, _cutoffArea);
        base.setCutoff(_cutoff, _cutoffArea);
    }

    public void onExchangeBtnPressed(GameObject go)
    {
        dinoExchangePage.exchangeDino(this);
    }

    /// <summary>
    /// The counter runs from amount to amount plus rate. The label stays hidden and the button
    /// greyed while anim.isPlaying, polled once per frame; then updateInfo redraws from the current
    /// amount and the center bounces.
    /// </summary>
    public IEnumerator startExchangeAnimation()
    {
        int rate = dbManager.dinoPiecesToDinoRate;
        anim.start(transform.position, data.amount + rate, rate);
        progressLabel.hide();
        UIButton.disableLabeledButton(exchangeBtn, exchangeBtn.transform.Find("Label").GetComponent<UILabel>(), new Color(0.5f, 0.5f, 0.5f, 1f));
        while(true)
        {
            if(!anim.isPlaying) break;
            yield return null;
        }
        updateInfo();
        
        progressLabel.show();
        center.gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Touch start on the icon opens the name bubble at this entry's position.
    /// </summary>
    public void startShowingInfo(GameObject go)
    {
        dinoExchangePage.startShowingInfo(transform.position, data.type);
    }
}
