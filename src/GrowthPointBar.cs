/*
 * Shows a bar that slides in and animates changes to the tribe's construction points and to a
 * single dino's growth points. All changes go into one queue. Dino changes come in through
 * updateDinoGrowthPoint, and Tribal changes come from polling the construction total every frame.
 * Update runs a state machine: Hide, then Moving, then Show, with Animating and back to Show for
 * each batch, then Idle before the bar slides out. Timed CocosAction sequences set the next state
 * when they finish. initialize must run first, because until then Update returns at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GrowthPointBar : MonoBehaviour
{
    /// <summary>
    /// Moving and Animating mean a running action owns the bar; Update does nothing in them, and
    /// the action's last callback sets the next state.
    /// </summary>
    enum State
    {
        Hide,
        Show, 
        Moving,
        Animating,
        Idle
    }

    enum MessageType
    {
        Tribal,
        Dino
    }

    /// <summary>
    /// One queued change. When changes are merged, the batch keeps the first valueBefore and takes
    /// the last valueAfter; dinoId is only read for Dino messages.
    /// </summary>
    class MessagePack
    {
        public MessageType type;
        public int valueBefore;
        public int valueAfter;
        public int dinoId;
    }

    /// <summary>
    /// Root of the sliding bar. Its starting local position is stored as the hidden spot, and local
    /// (0, 0, z) is where it rests while shown.
    /// </summary>
    [SerializeField]
    public GameObject anchor;
    [SerializeField]
    public SpriteRenderer totemIcon;
    [SerializeField]
    public SpriteRenderer dinoIcon;
    [SerializeField]
    public TextMeshEx titleText;
    /// <summary>
    /// Templates for the +n and -n popups; each one also seeds its pool and is the object that
    /// clones copy.
    /// </summary>
    [SerializeField]
    public TextMeshEx plusText;
    [SerializeField]
    public TextMeshEx minusText;
    [SerializeField]
    public TextMeshEx valueText;

    private DatabaseManager dbManager;
    /// <summary>
    /// Type of the batch on screen. Together with runningMessage it lets isContinuousShow decide
    /// whether the next queued change can play without hiding the bar.
    /// </summary>
    private MessageType runningType;
    private State barState;
    /// <summary>
    /// Number currently shown in valueText. Each batch tweens it by its delta, so the display
    /// chains on from the last shown value rather than from each message's valueBefore.
    /// </summary>
    private int animateValue;
    private MessagePack runningMessage;
    private Vector3 anchorOrigin;
    private Vector3 valueTextOrigin;
    private List<TextMeshEx> plusTextPool;
    private List<TextMeshEx> minusTextPool;
    private List<MessagePack> valueChangeQueue;
    private float idleTimeCount;

    /// <summary>
    /// Last polled construction total, used as the baseline for the next Tribal message.
    /// </summary>
    private int constructionBefore;

    /// <summary>
    /// Update returns while dbManager is null, so nothing runs before this. Because the
    /// construction baseline is taken here, points held at start never produce a message.
    /// </summary>
    public void initialize()
    {
        this.dbManager = DatabaseManager.getRuntime();

        // Origins are captured before any action moves these objects, so they are the rest
        // positions that the animations return to.
        this.anchorOrigin = this.anchor.transform.localPosition;
        this.valueTextOrigin = this.valueText.transform.localPosition;

        this.plusTextPool = new List<TextMeshEx>();
        this.plusText.gameObject.SetActive(false);
        this.plusTextPool.Add(this.plusText);

        this.minusTextPool = new List<TextMeshEx>();
        this.minusText.gameObject.SetActive(false);
        this.minusTextPool.Add(this.minusText);

        this.valueChangeQueue = new List<MessagePack>();

        this.constructionBefore = this.dbManager.tribeInfo.getConstructionPoint();

        this.barState = State.Hide;
        this.anchor.SetActive(false);
    }

    /// <summary>
    /// Only queues the change; nothing shows until Update takes it from the queue. Equal values are
    /// dropped, so no zero-step Dino message is queued.
    /// </summary>
    public void updateDinoGrowthPoint(int gpBefore, int gpAfter, int dinoId)
    {
        if (gpBefore == gpAfter)
            return;

        MessagePack messagePack = new MessagePack();
        messagePack.type = MessageType.Dino;
        messagePack.valueBefore = gpBefore;
        messagePack.valueAfter = gpAfter;
        messagePack.dinoId = dinoId;
        this.valueChangeQueue.Add(messagePack);
    }

    void Update()
    {
        if (this.dbManager == null)
            return;

        // Polled before the state switch in every state, so construction changes keep queuing even
        // while the bar is animating or sliding.
        this.updateTribalConstruction();

        switch (this.barState)
        {
            case State.Hide:
                // The head message is only peeked here and is removed later in Show.
                // isContinuousShow accepts it because runningMessage is cleared below.
                if (this.valueChangeQueue.Count > 0)
                {
                    MessagePack messagePack = this.valueChangeQueue[0];
                    if (messagePack.type == MessageType.Tribal)
                    {
                        this.totemIcon.gameObject.SetActive(true);
                        this.dinoIcon.gameObject.SetActive(false);
                        this.totemIcon.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + this.dbManager.tribeInfo.photoID_Totem.ToString("000"));
                        this.titleText.setText(this.dbManager.localeString("dialogs", "tribalConstruction"));
                    }
                    else
                    {
                        this.totemIcon.gameObject.SetActive(false);
                        this.dinoIcon.gameObject.SetActive(true);
                        DinoDynamicInfoObject dino = this.dbManager.tribeInfo.dinos.Find(x => { return x.id == messagePack.dinoId; });
                        // If the dino is no longer in the tribe, its message is dropped and the
                        // state stays Hide, so the next message is tried on the next frame.
                        if (dino == null)
                        {
                            this.valueChangeQueue.RemoveAt(0);
                            break;
                        }

                        this.dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dino.curSkin.ToString("00000"));
                        this.titleText.setText(this.dbManager.localeString("dialogs", "dinoGrowth"));
                    }

                    // The display starts at the first message's before value, e.g. 10 for a 10 →
                    // 15 change.
                    this.animateValue = messagePack.valueBefore;

                    this.valueText.text = this.animateValue.ToString();
                    this.runningType = messagePack.type;
                    this.runningMessage = null;
                    this.barState = State.Moving;
                  
                    this.anchor.SetActive(true);
                    // Slides the bar in over 0.4 s. Queued changes wait during Moving until the
                    // callback sets Show.
                    CocosAction.RunAction(this.gameObject, CCSequence.Create(
                                         CCEaseOut.Create(CCMoveTo.Create(this.anchor, 0.4f, new Vector3(0, 0, this.anchorOrigin.z), CCCoordinate.Local), 2),
                                         CCCallFunc.Create(() => { this.barState = State.Show; })
                                         ));
                }
                break;
            case State.Show:
                {
                    // Takes the head message and folds in every directly following message of the
                    // same type (and, for Dino, the same dino). For example, queued Tribal 10 → 12
                    // and 12 → 15 play as one +5.
                    MessagePack runningMessage = null;
                    if (this.isContinuousShow() == true)
                    {
                        runningMessage = this.valueChangeQueue[0];
                        this.runningMessage = runningMessage;
                        this.valueChangeQueue.RemoveAt(0);

                        while (this.valueChangeQueue.Count > 0)
                        {
                            if (this.valueChangeQueue[0].type != runningMessage.type)
                                break;

                            if (runningMessage.type == MessageType.Dino &&
                                this.valueChangeQueue[0].dinoId != runningMessage.dinoId)
                                break;

                            runningMessage.valueAfter = this.valueChangeQueue[0].valueAfter;
                            this.valueChangeQueue.RemoveAt(0);
                        }
                    }

                    if (runningMessage != null)
                    {
                        int before = runningMessage.valueBefore;
                        int after = runningMessage.valueAfter;

                        TextMeshEx textMeshEx = null;
                        int delta = after - before;
                        // A zero delta takes the plus branch and shows +0. This can happen when
                        // merged changes cancel, e.g. 10 → 12 followed by 12 → 10.
                        if (delta >= 0)
                        {
                            textMeshEx = this.getPlusText();
                            textMeshEx.setText("+" + delta.ToString());
                            SFXspeaker.play(this.gameObject, "harvest_resource");
                        }
                        else
                        {
                            textMeshEx = this.getMinusText();
                            textMeshEx.setText("-" + Mathf.Abs(delta).ToString());
                            SFXspeaker.play(this.gameObject, "villager_stamina_consume");
                        }
                        
                        // The value text is reset to its origin. The popup is placed at the origin
                        // x plus half the current number's width, at the same y and with its own
                        // z, so each batch starts from fixed spots.
                        this.valueText.transform.localPosition = this.valueTextOrigin;
                        Vector3 plusOrigin = new Vector3(this.valueTextOrigin.x + this.valueText.getTextWidth() * 0.5f, this.valueTextOrigin.y, textMeshEx.transform.localPosition.z);
                        textMeshEx.transform.localPosition = plusOrigin;
                        // Fixed rest scale of the value text; the pulse goes to 0.07 in x and y
                        // and then back.
                        Vector3 scaleOrigin = new Vector3(0.05f, 0.05f, 1);
                        this.setTextAlpha(textMeshEx, 0.0f);

                        this.barState = State.Animating;
                        // Timeline: for 0.4 s the number rises 0.09 while the popup drops 0.12 and
                        // fades in; a 0.8 s hold; for 0.4 s both return while the popup fades out
                        // with easing. The popup is then deactivated, which frees it for the pool.
                        // Next the number pulses to 1.4 times scaleOrigin and back, and after 0.3
                        // s it counts over 0.4 s from the shown value to that value plus delta.
                        // The last callback returns to Show so the queue is checked again.
                        CocosAction.RunAction(this.gameObject, CCSequence.Create(
                            // move + fade-in
                            CCSpawn.Create(
                            CCMoveBy.Create(this.valueText.gameObject, 0.4f, new Vector3(0, 0.09f, 0), CCCoordinate.Local),
                            CCMoveBy.Create(textMeshEx.gameObject, 0.4f, new Vector3(0, -0.12f, 0), CCCoordinate.Local),
                            CCActionTween.Create(0.4f, (double value) => { this.setTextAlpha(textMeshEx, (float)value); }, 0.0f, 1.0f)
                            ),
                            CCDelayTime.Create(0.8f),

                            // move back + fade-out
                             CCSpawn.Create(
                            CCMoveTo.Create(this.valueText.gameObject, 0.4f, this.valueTextOrigin, CCCoordinate.Local),
                            CCMoveTo.Create(textMeshEx.gameObject, 0.4f, plusOrigin, CCCoordinate.Local),
                            CCEaseIn.Create(CCActionTween.Create(0.4f, (double value) => { this.setTextAlpha(textMeshEx, (float)value); }, 1.0f, 0.0f), 5)
                            ),
                            CCSetActive.Create(textMeshEx.gameObject, false),

                            // scale & text animation
                            CCSpawn.Create(
                            CCSequence.Create(
                            CCScaleTo.Create(this.valueText.gameObject, 0.2f, scaleOrigin*1.4f),
                            CCScaleTo.Create(this.valueText.gameObject, 0.2f, scaleOrigin)
                            ),
                            CCSequence.Create(
                            CCDelayTime.Create(0.3f),
                            CCActionTween.Create(0.4f, (double value) => { 
                                // The tween's end points are fixed when the sequence is built, so
                                // the count runs from the value that was shown at that moment.
                                this.animateValue = (int)value;
                                this.valueText.text = this.animateValue.ToString(); 
                            }, this.animateValue, this.animateValue + delta)
                            )
                            ),
                            CCCallFunc.Create(() => { this.barState = State.Show; })
                            ));
                    }
                    else
                    {
                        // No matching message, so the 2 s countdown before sliding out begins.
                        this.barState = State.Idle;
                        this.idleTimeCount = 0;
                    }
                }
                break;
            case State.Idle:
                {
                    // A matching message keeps the bar up. A message of another type or for
                    // another dino waits until the bar has hidden, and then Hide sets the new
                    // icon.
                    if (this.isContinuousShow() == true)
                    {
                        this.barState = State.Show;
                        break;
                    }
                    this.idleTimeCount += Time.deltaTime;
                    if (this.idleTimeCount >= 2.0f)
                    {
                        // Moving stops further state changes while the bar slides back to its
                        // hidden origin; the switch to Hide and the deactivation happen in the
                        // callback.
                        this.barState = State.Moving;
                        CocosAction.RunAction(this.gameObject, CCSequence.Create(
                                             CCEaseOut.Create(CCMoveTo.Create(this.anchor, 0.4f, this.anchorOrigin, CCCoordinate.Local), 2),
                                             CCCallFunc.Create(() =>
                                             {
                                                 this.barState = State.Hide;
                                                 this.anchor.SetActive(false);
                                             })
                                             ));
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Compares the current construction total with the last one seen and queues the difference as
    /// a Tribal message. For example, 40 followed by 45 queues 40 → 45 and makes 45 the new
    /// baseline.
    /// </summary>
    private void updateTribalConstruction()
    {
        int after = this.dbManager.tribeInfo.getConstructionPoint();
        if (this.constructionBefore == after)
            return;

        MessagePack messagePack = new MessagePack();
        messagePack.type = MessageType.Tribal;
        messagePack.valueBefore = this.constructionBefore;
        messagePack.valueAfter = after;
        this.valueChangeQueue.Add(messagePack);
        this.constructionBefore = after;
    }

    /// <summary>
    /// True when the head can join the running batch: it has the same type and is Tribal, or it is
    /// for the same dino, or it is the first message after Hide, when runningMessage is still null.
    /// </summary>
    private bool isContinuousShow()
    {
        return this.valueChangeQueue.Count > 0 &&
               this.valueChangeQueue[0].type == this.runningType &&
              (this.runningType == MessageType.Tribal || 
               this.runningMessage == null ||
               this.valueChangeQueue[0].dinoId == this.runningMessage.dinoId);
    }

    /// <summary>
    /// Reuses the first inactive popup, since each popup is deactivated when its animation ends. If
    /// every popup is active, it clones the template under the same parent and scale and adds the
    /// clone to the pool.
    /// </summary>
    private TextMeshEx getPlusText()
    {
        for (int i = 0; i < this.plusTextPool.Count; i++)
        {
            if (this.plusTextPool[i].gameObject.activeSelf == false)
            {
                this.plusTextPool[i].gameObject.SetActive(true);
                return this.plusTextPool[i];
            }
        }

        GameObject go = UnityEngine.Object.Instantiate(this.plusText.gameObject);
        go.transform.SetParent(this.plusText.transform.parent);
        go.transform.localScale = this.plusText.transform.localScale;
        go.SetActive(true);
        TextMeshEx textMeshEx = go.GetComponent<TextMeshEx>();
        this.plusTextPool.Add(textMeshEx);
        return textMeshEx;
    }

    /// <summary>
    /// Same pooling as getPlusText, for the minus popups.
    /// </summary>
    private TextMeshEx getMinusText()
    {
        for (int i = 0; i < this.minusTextPool.Count; i++)
        {
            if (this.minusTextPool[i].gameObject.activeSelf == false)
            {
                this.minusTextPool[i].gameObject.SetActive(true);
                return this.minusTextPool[i];
            }
        }

        GameObject go = UnityEngine.Object.Instantiate(this.minusText.gameObject);
        go.transform.SetParent(this.minusText.transform.parent);
        go.transform.localScale = this.minusText.transform.localScale;
        go.SetActive(true);
        TextMeshEx textMeshEx = go.GetComponent<TextMeshEx>();
        this.minusTextPool.Add(textMeshEx);
        return textMeshEx;
    }

    /// <summary>
    /// Color is a struct, so the changed copy must be assigned back.
    /// </summary>
    private void setTextAlpha(TextMeshEx text, float alpha)
    {
        Color color = text.color;
        color.a = alpha;
        text.color = color;
    }

    /// <summary>
    /// Draws a magenta cross in the editor scene view, reaching one unit each way from the object
    /// along x and y.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(transform.position - new Vector3(-1, 0, 0), transform.position - new Vector3(1, 0, 0));
        Gizmos.DrawLine(transform.position - new Vector3(0, -1, 0), transform.position - new Vector3(0, 1, 0));
    }
}
