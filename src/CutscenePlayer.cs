/*
 * Runs a cutscene. play() blocks the screen, shows a stage title for ids beginning with
 * "Cutscene", syncs the loaded actors with the cutscene's actor list, then plays each screenplay
 * element in order. Each element sends per-actor action lists, with key "Camera" going to the
 * cameraman on this GameObject. It then waits for a click on the talk bubble when the element has
 * a line, or for the longest ete otherwise, and finally snaps every actor to its end state. Actors
 * read stage positions back through getPosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutscenePlayer : MonoBehaviour
{
    private DatabaseManager dbManager;
    private Transform      titleBar;
    private TextMeshEx     titleLabel;
    private CutsceneTalkBubble talkBubble;
    private CutsceneNextButton nxtBtn;
    private BoxCollider2D  screenBlocker;

    /// <summary>
    /// Indexed by the anchor numbers in set, run and walk commands; getPosition guards the range.
    /// </summary>
    public Transform[] positionAnchors = new Transform[10];

    /// <summary>
    /// Keyed by prefab name; actors listed again in the next cutscene are reused, not reloaded.
    /// </summary>
    public Dictionary<string, CutsceneActor> actors = new Dictionary<string, CutsceneActor>();
    private CutsceneActor cameraman;

    /// <summary>
    /// Turned on by the next button and reset before each wait.
    /// </summary>
    public CoroutineUtility.Trigger bubbleClicked = new CoroutineUtility.Trigger();

    public bool isPlaying
    {
        // True from play() until hide(); false until initialize has found the blocker.
        get
        {
            if (screenBlocker != null)
            {
                return screenBlocker.enabled;
            }

            return false;
        }
    }

    //-------------------------------

    public void initialize(WindowManager windowManager)
    {
        dbManager = DatabaseManager.getRuntime();
        titleBar = transform.Find("TitleBar_BG");
        titleLabel = transform.Find("TitleBar_BG/Title").GetComponent<TextMeshEx>();
        titleBar.localPosition = new Vector3(0f, windowManager.top.localPosition.y - 0.95f, -1.9f);

        talkBubble = transform.Find("TalkBubble").GetComponent<CutsceneTalkBubble>();
        talkBubble.initialize(this);
        nxtBtn = talkBubble.nxtBtn;

        screenBlocker = transform.Find("ScreenBlocker").GetComponent<BoxCollider2D>();

        cameraman = GetComponent<CutsceneActor>();
        cameraman.initialize(this);

        //Init screen blocker
        UIEventListener el = screenBlocker.GetComponent<UIEventListener>();
        // The blocker collider gets UIEventListener's block handlers for each input kind; its
        // enabled flag is what isPlaying reports.
        el.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
        el.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
        el.OnDragStartDelegateList  += UIEventListener.blockDragEvent;
        el.OnTapDelegateList        += UIEventListener.blockTapEvent;
        el.OnPressEndDelegateList   += UIEventListener.blockPressEndEvent;
        el.OnDeepPressDelegateList  += UIEventListener.blockDeepPressEvent;

        hide();
    }

    //-------------------------------

    public IEnumerator play(Cutscene cutscene, Vector3 origin)
    {
        screenBlocker.enabled = true;
        transform.position = origin;

        string cutsceneName;
        // "Cutscene" is eight characters, so the rest of the id is parsed as a Stage and the title
        // reads "ch-st" plus the localized stage name; other ids get no title.
        if (cutscene.id.StartsWith("Cutscene"))
        {
            Stage s = new Stage(cutscene.id.Substring(8));
            cutsceneName = s.ch + "-" + s.st;
            titleLabel.setText(cutsceneName + " " + dbManager.localeString("pve", "stageNames", cutsceneName));
            titleBar.GetComponent<SpriteRenderer>().enabled = true;
            titleLabel.renderer.enabled = true;
        }
        else
        {
            cutsceneName = cutscene.id;
        }

        // Actors no longer listed are destroyed, listed ones are reused and missing ones loaded.
        // Example: loaded {A,B}, cutscene lists [B,C]: C is loaded, B kept, A destroyed.
        List<string> unusedActor = new List<string>();
        foreach (KeyValuePair<string, CutsceneActor> actor in actors)
        {
            unusedActor.Add(actor.Key);
        }
        foreach (string a in cutscene.actors)
        {
            if (!actors.ContainsKey(a))
            {
                loadCutsceneActor(a);
            }
            else
            {
                unusedActor.Remove(a);
            }
        }
        foreach (string a in unusedActor)
        {
            Destroy(actors[a].gameObject);
            actors.Remove(a);
        }

        // Each element finishes, including its click wait, before the next starts.
        foreach (ScreenplayElement element in cutscene.screenplay)
        {
            yield return StartCoroutine(playScreenplayElement(element.anim, element.line));
        }

        foreach (KeyValuePair<string, CutsceneActor> actor in actors)
        {
            // Actors are moved to z 100 rather than destroyed, so the next play() can reuse them.
            actor.Value.transform.position = new Vector3(0f, 0f, 100f);
        }
        hide();
    }

    public void loadCutsceneActor(string actorName)
    {
        // An unknown name only logs; actions sent to it later are skipped.
        Transform ga = Resources.Load<Transform>("PvE/CutsceneActors/" + actorName);
        if (ga == null)
        {
            Debug.Log("Actor not found: " + actorName);
            return;
        }
        
        ga = Instantiate(ga, new Vector3(0f, 0f, 50f), Quaternion.identity);
        ga.GetComponent<CutsceneActor>().initialize(this);
        actors.Add(actorName, ga.GetComponent<CutsceneActor>());
    }

    private IEnumerator playScreenplayElement(Dictionary<string, List<string>> anim, CutsceneLine line)
    {
        talkBubble.hide();
        nxtBtn.hide();

        // Starts every action for this element and returns the longest ete among them.
        float ete = playScreenplayAnimation(anim);

        if (line != null)
        {
            talkBubble.setLine(line);
            talkBubble.show();
            // The button appears half a second after the line, and the trigger is reset just
            // before, so clicks before then do not skip it.
            yield return new WaitForSeconds(0.5f);

            bubbleClicked.reset();
            nxtBtn.show();
            while (true)
            {
                if(bubbleClicked.isOn())
                {
                    break;
                }

                yield return null;
            }

            talkBubble.hide();
            nxtBtn.hide();
        }
        else if(ete > 0f)
        {
            yield return new WaitForSeconds(ete);
        }

        //Set the final result.
        foreach (KeyValuePair<string, CutsceneActor> actor in actors)
        {
            // Runs even when a click came before the actions ended, so each actor reaches its end
            // pose before the next element.
            actor.Value.setToEnd();
        }
    }

    private float playScreenplayAnimation(Dictionary<string, List<string>> anim)
    {
        float ete = 0f;
        foreach(KeyValuePair<string, List<string>> action in anim)
        {
            // Keys with no loaded actor are ignored, so actions for an actor whose prefab failed
            // to load do nothing.
            if(action.Key == "Camera")
            {
                cameraman.perform(action.Value);
                if(cameraman.ete > ete)
                {
                    ete = cameraman.ete;
                }
                continue;
            }

            if (!actors.ContainsKey(action.Key))
            {
                continue;
            }

            CutsceneActor target = actors[action.Key];
            target.perform(action.Value);
            if (target.ete > ete)
            {
                ete = target.ete;
            }
        }

        return ete;
    }

    //-------------------------------

    public Vector3 getPosition(int i)
    {
        // Out-of-range indices log a warning and return (0,0,70) instead of throwing.
        if (i < 0 || i >= positionAnchors.Length)
        {
            Debug.LogWarning("CutscenePlayer: Access to illegal stage position (" + i + ")");
            return new Vector3(0f, 0f, 70f);
        }

        return positionAnchors[i].position;
    }

    public void hide()
    {
        titleBar.GetComponent<SpriteRenderer>().enabled = false;
        titleLabel.renderer.enabled = false;
        
        talkBubble.hide();
        screenBlocker.enabled = false;
        nxtBtn.hide();
    }

    //-------------------------------

    private void OnDestroy()
    {
        // The null check skips actors whose objects are already destroyed.
        foreach (string actorName in actors.Keys)
        {
            if (actors[actorName] != null)
            {
                Destroy(actors[actorName].gameObject);
            }
        }
        actors.Clear();
    }
}
