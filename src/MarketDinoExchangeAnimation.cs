/*
 * Drives the exchange animation's counter: start places it, stores the piece totals and fires the
 * go trigger, and while isPlaying is set, Update redraws the label from progress.
 */
using UnityEngine;

public class MarketDinoExchangeAnimation : UIIcon
{
    Animator anim;
    int goHash;
	
	[Header("---- Components -----------------------------------")]
	public UILabel label;
    public HealthBar bar;
	
	[Header("---- Data -----------------------------------------")]
    public float progress;
    /// <summary>
    /// Only start sets this, and only to true.
    /// </summary>
    public bool isPlaying;
    private int startPieces = 300;
    private int changeRate = 20;
	
    protected override void Awake()
    {
        anim = GetComponent<Animator>();
        goHash = Animator.StringToHash("go");
        base.Awake();
    }

    public void start(Vector3 pos, int totalPieces, int dinoPiecesToDinoRate)
    {
        transform.position = pos;
        startPieces = totalPieces;
        changeRate = dinoPiecesToDinoRate;
        anim.SetTrigger(goHash);
        progress = 0f;
        isPlaying = true;
    }

    void Update()
    {
        if(!isPlaying) return;
        // The counter runs for one second and the animation ends with it.
        progress = Mathf.MoveTowards(progress, 1f, Time.deltaTime);
        if(progress >= 1f) isPlaying = false;
        // Counts from startPieces minus changeRate up to startPieces. With 45 and 20 the label
        // reads 25/20 at progress 0, 35/20 at 0.5 and 45/20 at 1.
        int curPieces = startPieces - changeRate + Mathf.RoundToInt((float)changeRate * progress);
        label.text = curPieces.ToString() + "/" + changeRate.ToString();
    }

    public void halt()
    {
        // Snaps layer 0 back to the start of the idle state.
        anim.Play("DinoExchangeAnim_Idle", 0, 0f);
    }
    
    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
    {
        bar.setCutoff(_cutoff, _cutoffArea);
        base.setCutoff(_cutoff, _cutoffArea);
    }
}
