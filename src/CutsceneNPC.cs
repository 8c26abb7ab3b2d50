/*
 * Drives one cutscene character from the action lists the player sends for each screenplay step.
 * perform picks one main action (lowest priority value) and one expression (value 11–19), turns
 * position commands such as "set3" or "run2>5" into start and end anchor positions, and shows the
 * expression icon in the speech bubble. anim() then plays the main action: an instant placement, a
 * walk or run through the move coroutine, or an expression clip. Movement is started by name so
 * setToEnd can stop it and snap the NPC to its end position and idle pose. ete holds the seconds
 * the current action needs, which the player reads to know how long to wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneNPC : CutsceneActor
{
    /// <summary>
    /// Spine skeleton whose animation queue on track 0 every clip change here writes to.
    /// </summary>
    protected SkeletonAnimation   sAnim;
    protected CutsceneSpeechBubble speechBubble;

    /// <summary>
    /// Per-expression settings; setAnim reads their clip name, repeat count, optional sound and ete
    /// when the matching action name is chosen.
    /// </summary>
    public CutsceneNPCanimSetting likeable;
    public CutsceneNPCanimSetting fulfilled;
    public CutsceneNPCanimSetting calm;
    public CutsceneNPCanimSetting sad;
    public CutsceneNPCanimSetting disgust;
    public CutsceneNPCanimSetting angry;
    public CutsceneNPCanimSetting suprise;
    public CutsceneNPCanimSetting happy;
    public CutsceneNPCanimSetting speak;

    /// <summary>
    /// movement is reduced by parsePositionAction to a bare "set", "run" or "walk" keyword, left as
    /// an expression name, or emptied; speech is an expression name handed to the bubble.
    /// </summary>
    protected string  movement;
    protected string  speech;

    /// <summary>
    /// move() travels from startPosition to endPosition along x, and setToEnd snaps straight to
    /// endPosition.
    /// </summary>
    protected Vector3 startPosition;
    protected Vector3 endPosition;
    /// <summary>
    /// Set by anim() just before move starts; moveSpeed is in world units per second.
    /// </summary>
    protected string moveClipName;
    protected float  moveSpeed;

    //---------------------------------

    public override void initialize(CutscenePlayer cutscenePlayer)
    {
        // The bubble must sit at the child path Head/CutsceneSpeechBubble, or this line throws
        // because Find returns null.
        sAnim        = GetComponent<SkeletonAnimation>();
        speechBubble = transform.Find("Head/CutsceneSpeechBubble").GetComponent<CutsceneSpeechBubble>();
        base.initialize(cutscenePlayer);
    }

    public void stay()
    {
        // Pins both ends to the current position, so a later setToEnd leaves the NPC where it
        // stands.
        startPosition = this.transform.position;
        endPosition   = this.transform.position;
    }

    //---------------------------------

    public override void perform(List<string> actions)
    {
        // Both picks are cleared first, so an empty list gives no main action and speak(empty)
        // hides the bubble.
        movement = string.Empty;
        speech   = string.Empty;

        // Lower value wins. movement gets the lowest value over all actions, while speech only
        // considers 11–19. Example: ["happy","walk1>4"] gives movement "walk1>4" (3) and speech
        // "happy" (18); ["sad"] alone gives "sad" to both.
        int movePriority   = int.MaxValue;
        int speechPriority = int.MaxValue;
        foreach (string action in actions)
        {
            int actionPriority = getActionPriority(action);
            
            if (actionPriority < speechPriority)
            {
                speechPriority = actionPriority;
                movement      = action;
            }

            if (actionPriority > 10 && actionPriority < 20 && actionPriority < movePriority)
            {
                movePriority = actionPriority;
                speech = action;
            }
        }

        // Reduces movement to its keyword and fills the positions that anim() and setToEnd read.
        parsePositionAction();

        speechBubble.speak(speech);

        base.perform(actions);
    }

    protected override IEnumerator anim()
    {
        // An empty or unmatched movement falls through every case and does nothing.
        switch (movement)
        {
            case "set":
                sAnim.state.SetAnimation(0, "idle_village", true);
                // Placement is instant: ete 0 means no wait for it. setToEnd clears the bubble, so
                // speech is shown again after it.
                ete = 0f;
                setToEnd();
                speechBubble.speak(speech);
                yield break;

            case "run":
                moveClipName = "run_village";
                moveSpeed    = 2.5f;
                // Started by name so setToEnd can stop it with StopCoroutine("move").
                yield return StartCoroutine("move");
                yield break;

            case "walk":
                moveClipName = "walk_village_fast";
                moveSpeed    = 1.9f;
                yield return StartCoroutine("move");
                yield break;

            // Reached when the list held no set, run or walk, so an expression became the main
            // action; setAnim also sets ete.
            case "likeable":
                setAnim(likeable);
                yield break;

            case "fulfilled":
                setAnim(fulfilled);
                yield break;

            case "calm":
                setAnim(calm);
                yield break;

            case "sad":
                setAnim(sad);
                yield break;

            case "disgust":
                setAnim(disgust);
                yield break;

            case "angry":
                setAnim(angry);
                yield break;

            case "suprise":
                setAnim(suprise);
                yield break;

            case "happy":
                setAnim(happy);
                yield break;

            case "speak":
                setAnim(speak);
                yield break;
        }
    }

    //---------------------------------

    protected override int getActionPriority(string action)
    {
        // Position commands carry anchor numbers after the keyword, so they are matched by prefix
        // before the lookup. Movement ranks 1–3, expressions 11–19; other names fall through to
        // the base actor's ranking.
        if(action.StartsWith("set"))
        {
            action = "set";
        }
        else if(action.StartsWith("run"))
        {
            action = "run";
        }
        else if(action.StartsWith("walk"))
        {
            action = "walk";
        }

        switch (action)
        {
            case "set":
                return 1;
            case "run":
                return 2;
            case "walk":
                return 3;
            case "likeable":
                return 11;
            case "fulfilled":
                return 12;
            case "calm":
                return 13;
            case "sad":
                return 14;
            case "disgust":
                return 15;
            case "angry":
                return 16;
            case "suprise":
                return 17;
            case "happy":
                return 18;
            case "speak":
                return 19;
        }

        return base.getActionPriority(action);
    }

    //---------------------------------

    public override void setToEnd()
    {
        // Ends a running walk or run at once; stopping by name matches how anim() started it.
        StopCoroutine("move");

        speechBubble.speak(string.Empty);

        base.setToEnd();
        transform.position = endPosition;
        // After the snap the NPC is mirrored (scale x -1) when it stands right of the player's x,
        // otherwise unmirrored.
        if (transform.position.x > cutscenePlayer.transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        // Queued rather than set, so a clip still playing finishes before the idle loop begins.
        sAnim.state.AddAnimation(0, "idle_village", true, 0);
    }

    //---------------------------------

    protected void parsePositionAction()
    {
        // "set3" moves from the current position to anchor 3; the text after the keyword must be
        // an integer Convert.ToInt32 accepts.
        if (movement.StartsWith("set"))
        {
            startPosition = transform.position;
            endPosition   = cutscenePlayer.getPosition(System.Convert.ToInt32(movement.Substring(3)));
            movement      = "set";
        }
        else if (movement.StartsWith("run"))
        {
            // Form is "runA>B": for "run2>5" splitIndex is 4, Substring(3,1) gives start anchor 2
            // and Substring(5) gives end anchor 5. Without ">" the command is logged and movement
            // becomes empty.
            int splitIndex = movement.IndexOf(">");
            if (splitIndex < 0)
            {
                Debug.Log("CutsceneNPC: command parse error (" + movement + ")");
                movement = string.Empty;
            }
            else
            {
                startPosition = cutscenePlayer.getPosition(System.Convert.ToInt32(movement.Substring(3, splitIndex - 3)));
                endPosition   = cutscenePlayer.getPosition(System.Convert.ToInt32(movement.Substring(splitIndex + 1)));
                movement      = "run";
            }
        }
        else if (movement.StartsWith("walk"))
        {
            int splitIndex = movement.IndexOf(">");
            if (splitIndex < 0)
            {
                Debug.Log("CutsceneNPC: command parse error (" + movement + ")");
                movement = string.Empty;
            }
            else
            {
                // Same as run with a four-letter keyword: "walk0>4" gives start anchor 0 and end
                // anchor 4.
                startPosition = cutscenePlayer.getPosition(System.Convert.ToInt32(movement.Substring(4, splitIndex - 4)));
                endPosition   = cutscenePlayer.getPosition(System.Convert.ToInt32(movement.Substring(splitIndex + 1)));
                movement      = "walk";
            }
        }
        else
        {
            //No position action.
            startPosition = transform.position;
            endPosition   = transform.position;
        }

        // Start takes the end's depth, so travel only changes x and the final snap does not jump
        // in z.
        startPosition.z = endPosition.z;
    }

    protected virtual void setAnim(CutsceneNPCanimSetting c)
    {
        // repeatTime 0 loops the clip endlessly; otherwise it plays repeatTime times and then
        // loops idle. Example: 3 gives one SetAnimation, two AddAnimation calls, then idle.
        if (c.repeatTime == 0)
        {
            sAnim.state.SetAnimation(0, c.clipName, true);
        }
        else
        {
            sAnim.state.SetAnimation(0, c.clipName, false);
            for (int i = 1; i < c.repeatTime; i++)
            {
                sAnim.state.AddAnimation(0, c.clipName, false, 0);
            }
            sAnim.state.AddAnimation(0, "idle_village", true, 0);
        }

        if (c.sound != null)
        {
            SFXspeaker.play(gameObject, c.sound, 0.8f, -1);
        }

        // ete comes from the setting, not from the clip length; the player waits this long when
        // the step shows no line.
        ete = c.ete;
    }
    
    //---------------------------------

    protected virtual IEnumerator move()
    {
        // Starts at the start anchor even if the NPC stood elsewhere, and faces the travel
        // direction.
        transform.position = startPosition;

        float direction;
        if (startPosition.x < endPosition.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            direction = 1f;
        }
        else
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            direction = -1f;
        }

        sAnim.state.SetAnimation(0, moveClipName, true);

        // Travel time is distance over speed: from x -2 to 3 at run speed 2.5 gives 2 seconds.
        // Each frame the NPC steps along x until the timer passes it.
        ete = Mathf.Abs(endPosition.x - startPosition.x) / moveSpeed;
        float timer = Time.deltaTime;
        while(timer < ete)
        {
            transform.position += Vector3.right * direction * moveSpeed * Time.deltaTime;
            timer += Time.deltaTime;
            yield return null;
        }

        // Lands exactly on endPosition to drop any frame-step overshoot, then faces the player's x
        // the same way setToEnd does.
        transform.position = endPosition;
        if (transform.position.x > cutscenePlayer.transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        sAnim.state.SetAnimation(0, "idle_village", true);
    }
}
