/*
 * Runs the post office courier. Each frame it drives the courier's wandering or on-call behaviour
 * and turns mailbox database flags into pending fetch or send requests. It fires the matching
 * animator triggers only once the animator rests in an idle state and the building is in view. The
 * state field records where the courier is and changes through the AI callbacks
 * startStayInsideVillage, startCallingJohn and reportOnDuty. Float fields written by the animator
 * are read back every frame and copied into the mailbox and Karl animators and into the courier's
 * Spine animation.
 */
using UnityEngine;
using System;

public class PostOffice : MonoBehaviour
{
    #region static variables

    #region State machine related

    public enum States
    {
        outsideVillage,
        insideVillage,
        callForDuty
    }
    /// <summary>
    /// Changed only by the AI callbacks below. Update uses it to pick the per-frame movement, and
    /// fetchMail and sendMail use it to choose which trigger sequence to fire.
    /// </summary>
    public States state { get; private set; }

    #endregion

    #endregion



    #region instance variables

    #region Scene references

    CameraControl cameraCtrl;
    Mailbox mails;
    TribalManager tribalManager;
    WindowManager windowManager;

    #endregion

    #region Components

    [Header("---- Components -----------------------------------")]
    public UIGeneralHouse avatar;

    public Animator anim;
    public Animator mailbox;
    public Animator karl;
    public SkeletonAnimation johnAnim;
    public SLGpeople john;

    #endregion

    #region Anchors

    [Header("---- Anchors --------------------------------------")]
    public Transform door;
    public Transform ridingPoint;
    public Transform mailboxPoint;

    #endregion
    #region Animator controlled parameters

    /// <summary>
    /// Written by the post office animation clips and read in Update each frame. isMailboxOpened
    /// acts as a boolean with 0.5 as the threshold, and johnAnimOverride acts as an index into
    /// animNames.
    /// </summary>
    [Header("---- Animator Controlled Parameters ---------------")]
    public float isMailboxOpened;
    public float karlSpeed;
    public float johnAnimOverride;

    int fetchHash;
    int sendHash;
    int johnReadyHash;
    int mailboxOpenHash;
    int mailboxContentHash;
    int karlSpeedHash;

    /// <summary>
    /// Indexed by the floored johnAnimOverride. Index 0 leaves the courier's current Spine
    /// animation untouched.
    /// </summary>
    string[] animNames = { "none", "walk_village_slow", "run_village", "idle_village", "delivery" };

    #endregion

    #region State machine related
    [Header("---- State Machine --------------------------------")]
    public float johnSpawnTime;
    private float johnSpawnTimer;

    /// <summary>
    /// Pending requests: updateTriggers raises them, and Update acts on them once a state switch is
    /// allowed.
    /// </summary>
    CoroutineUtility.Trigger newMailArrives = new CoroutineUtility.Trigger();
    CoroutineUtility.Trigger justSentSomething = new CoroutineUtility.Trigger();

    /// <summary>
    /// Last seen value of the mailbox newMailArrives flag, so only a false-to-true change raises a
    /// fetch request.
    /// </summary>
    bool prvNewMailFlag;

    #endregion

    #region Resources
    [Header("---- Resources ------------------------------------")]
    public Transform johnPrefab;

    #endregion

    #endregion



    #region Mono behaviors
    /// <summary>
    /// Hashes the animator parameter names once, so the per-frame Set calls avoid string lookups.
    /// </summary>
    void Awake()
    {
        this.fetchHash = Animator.StringToHash("fetch");
        this.sendHash = Animator.StringToHash("send");
        this.johnReadyHash = Animator.StringToHash("johnIsReady");
        this.mailboxOpenHash = Animator.StringToHash("open");
        this.mailboxContentHash = Animator.StringToHash("content");
        this.karlSpeedHash = Animator.StringToHash("walkingSpeed");
    }

    void Start()
    {
        cameraCtrl = CameraControl.getRuntime();
        mails = DatabaseManager.getRuntime().mailbox;
        tribalManager = GameObject.Find("Managers").GetComponent<TribalManager>();
        windowManager = WindowManager.getRuntime();

        this.avatar.initialize(() => { WindowManager.getRuntime().open("houseDialogs", this); });
        // Seeding from the current flag means mail already waiting at start does not count as a
        // new arrival.
        this.prvNewMailFlag = this.mails.newMailArrives;
        this.state = States.outsideVillage;
    }

    void Update()
    {
        switch(this.state)
        {
            case States.insideVillage:
                this.insideVillageMovements();
                break;
            case States.callForDuty:
                this.onCallMovements();
                break;
            default: break;
        }

        // Triggers are refreshed after movement and before the switch check, so a flag raised this
        // frame can start a transition in the same frame.
        this.updateTriggers();
        // A transition starts only while the animator sits in a resting state and the camera is
        // near with no window open; otherwise the request stays pending. Fetching is checked
        // before sending.
        if(this.isReadyToSwitchState() && this.isWatchingByCamera())
        {
            if(this.newMailArrives.isOn())
            {
                this.fetchMail();
            }
            else if(this.justSentSomething.isOn())
            {
                this.sendMail();
            }
        }

        // Bit flags: 1 when there is mail and 2 when there is a gift, so both together give 3.
        int mailboxContent = this.getMailboxContent();

        this.mailbox.SetBool(this.mailboxOpenHash, this.isMailboxOpened > 0.5f);
        this.mailbox.SetInteger(this.mailboxContentHash, mailboxContent);
        if (this.karl.gameObject.activeSelf)
        {
            this.karl.SetFloat(this.karlSpeedHash, this.karlSpeed);
        }

        // Change john's animation whenever it appers
        if(this.johnAnim.gameObject.activeSelf)
        {
            // Floors and clamps the override. For example, 2.7 becomes 2 and selects run_village,
            // while 9 clamps to 4 and selects delivery.
            string targetAnimation = this.animNames[Mathf.Clamp(Mathf.FloorToInt(this.johnAnimOverride), 0, this.animNames.Length - 1)];
            if(targetAnimation != "none")
            {
                // Restarts the looping animation only when track 0 is empty or shows a different
                // name, so the loop is not reset every frame.
                if(this.johnAnim.state.GetCurrent(0) == null || this.johnAnim.state.GetCurrent(0).ToString() != targetAnimation)
                {
                    this.johnAnim.state.SetAnimation(0, targetAnimation, true);
                }
            }
        }
    }

    void updateTriggers()
    {
        // Edge detection: a rising flag turns the fetch trigger on, while a falling flag only
        // updates the stored value.
        if (this.prvNewMailFlag != this.mails.newMailArrives)
        {
            if (this.mails.newMailArrives)
            {
                this.newMailArrives.turnOn();
            }
            this.prvNewMailFlag = this.mails.newMailArrives;
        }

        // The database flag is consumed by resetting it here, so each send raises one request.
        if (this.mails.justSentSomething)
        {
            this.justSentSomething.turnOn();
            this.mails.justSentSomething = false;
        }
    }

    int getMailboxContent()
    {
        if (this.mailbox == null)
        {
            return 0;
        }

        int content = 0;
        content += this.mails.getMailCount() > 0 ? 1 : 0;
        content += this.mails.getGiftCount() > 0 ? 2 : 0;
        return content;
    }
    #endregion

    #region AI Handlers

    /// <summary>
    /// Acts only when outside. It spawns the courier at the mailbox, runs the wandering AI with a
    /// fade-out queued after it, and arms the respawn timer.
    /// </summary>
    public void startStayInsideVillage()
    {
        if (this.state == States.outsideVillage)
        {
            this.spawnJohn(this.mailboxPoint.transform.position);

            this.john.aiCtrl.setAI("AInpcJohn", -1, this);
            this.john.aiCtrl.addAI("AIfadeout", -1);

            this.state = States.insideVillage;
            this.resetSpawnTimer();
        }
    }

    void insideVillageMovements()
    {
        if (this.john != null)
        {
            return; // Do nothing if John is inside village
        }

        // John out of house, check spawn timer
        this.johnSpawnTimer -= Time.deltaTime;
        // When the timer runs out, the courier re-emerges at the door with fade-in, wandering and
        // fade-out queued in that order, and the timer is re-armed.
        if (this.johnSpawnTimer < 0f)
        {
            this.spawnJohn(this.door.position);
            this.john.aiCtrl.setAI("AIfadein", -1);
            this.john.aiCtrl.addAI("AInpcJohn", -1, this);
            this.john.aiCtrl.addAI("AIfadeout", -1);
            this.resetSpawnTimer();
        }
    }

    void spawnJohn(Vector3 startPos)
    {
        // Expects the prefab to have a child named SLGPeople whose parent holds the Villager
        // component.
        this.john = Instantiate(this.johnPrefab, startPos, Quaternion.identity).Find("SLGPeople").GetComponent<SLGpeople>();
        this.john.initialize(this.john.transform.parent.GetComponent<Villager>(), this.tribalManager);
    }

    void resetSpawnTimer()
    {
        // Randomises by up to 20% either way, so a johnSpawnTime of 10 gives 8 to 12 seconds.
        this.johnSpawnTimer = this.johnSpawnTime * UnityEngine.Random.Range(0.8f, 1.2f);
    }

    public void startCallingJohn()
    {
        this.state = States.callForDuty;
    }

    /// <summary>
    /// Runs every frame while the courier is called. A missing courier is spawned at the door and
    /// put on duty after fading in; one still running AInpcJohn is switched to the on-duty AI.
    /// </summary>
    void onCallMovements()
    {
        if(this.john == null)
        {
            this.spawnJohn(this.door.position);
            this.john.aiCtrl.setAI("AIfadein", -1);
            this.john.aiCtrl.addAI("AIjohnOnDuty", -1, this);
        }
        else if(this.john.aiCtrl.getCurrentAIname() == "AInpcJohn")
        {
            this.john.aiCtrl.setAI("AIjohnOnDuty", -1, this);
        }
    }

    /// <summary>
    /// Ignored unless a call is in progress. Otherwise it tells the animator the courier is ready
    /// and returns the state to outside.
    /// </summary>
    public void reportOnDuty()
    {
        if (this.state == States.callForDuty)
        {
            this.anim.SetTrigger(this.johnReadyHash);
            this.state = States.outsideVillage;
        }
    }     
    #endregion

    #region Animator parameters Setter

    /// <summary>
    /// From inside, send and then fetch are both triggered so the courier leaves and returns; from
    /// outside, only fetch is needed. In callForDuty nothing fires.
    /// </summary>
    void fetchMail()
    {
        if (this.state == States.outsideVillage)
        {
            print("Post office: John movement = out -> in");
            this.anim.SetTrigger(this.fetchHash);
        }
        else if (this.state == States.insideVillage)
        {
            print("Post office: John movement = in -> out -> in");
            this.anim.SetTrigger(this.sendHash);
            this.anim.SetTrigger(this.fetchHash);
        }
    }

    /// <summary>
    /// Mirror of fetchMail: from outside, fetch and then send make the courier come in and leave
    /// again.
    /// </summary>
    void sendMail()
    {
        if (this.state == States.insideVillage)
        {
            print("Post office: John movement = in -> out");
            this.anim.SetTrigger(this.sendHash);
        }
        else if (this.state == States.outsideVillage)
        {
            print("Post office: John movement = out -> in -> out");
            this.anim.SetTrigger(this.fetchHash);
            this.anim.SetTrigger(this.sendHash);
        }
    }
    #endregion

    #region Utility functions

    bool isReadyToSwitchState()
    {
        AnimatorStateInfo animatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
        // These names must match the resting states in the post office animator controller.
        return animatorStateInfo.IsName("StayOutsideVillage") || animatorStateInfo.IsName("StayInsideVillage");
    }

    bool isWatchingByCamera()
    {
        float distX = Mathf.Abs(cameraCtrl.transform.position.x - this.transform.position.x);
        return distX < 5f && !windowManager.isShowing();
    }

    #endregion
}
