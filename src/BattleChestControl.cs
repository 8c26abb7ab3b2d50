/*
 * Runs one reward chest in the battle result dialog. initialize creates six hidden reward displays
 * and hooks touch input to the chest, and setRewards fills as many of them as there are rewards
 * and spawns the chest skeleton frozen and invisible. playFallingAnimation then reveals and drops
 * the chest, and playOpenAnimation or skipAnim moves the filled displays to their slots. When
 * setLock has been called the chest never opens; instead its collider is switched on after the
 * fall, so a tap or press-end asks the dialog to unlock it. Calls must follow this order, since
 * rewardsList and anim are empty until initialize and setRewards run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleChestControl : MonoBehaviour {

	private SkeletonAnimation anim;

    private List<ItemDisplay> rewardsList = new List<ItemDisplay>();
	public Transform[] rewardPosition;

	private BoxCollider2D boxCollider;
	private BattleResultDialog dialog;
	public UILabel chestLabel;
	public Transform rewardDisplay;
    public Material chestGray;

    int rewardsCount;
    /// <summary>
    /// The chest's own x scale, captured in initialize. Rewards, as children, are scaled to 1/scale
    /// so they end up at unit size, and the press feedback scales around this value.
    /// </summary>
    float scale;

    private int itemMaxCount = 6;

    bool isLock = false;

	public void initialize(BattleResultDialog dialog) {
		boxCollider = GetComponent<BoxCollider2D> ();
        scale = transform.localScale.x;
		this.dialog = dialog;
		// The collider stays off until a locked chest has finished falling.
		boxCollider.enabled = false;

        createRewards();

        UIEventListener l = boxCollider.GetComponent<UIEventListener>();
        l.OnTouchStartDelegateList += scaleToSmaller;
        l.OnTapDelegateList += unlockChest;
        l.OnPressEndDelegateList += unlockChest;
        // Starting a drag undoes the shrink applied on press.
        l.OnDragStartDelegateList += (x, v) => {
            scaleToLarger();
        };

        hide();
	}

	private void resetAnim () {
        anim.state.SetAnimation (0, "chest_first", false);
		anim.timeScale = 0;
		// Frame zero with time scale 0 and alpha 0 keeps the chest hidden and still until
		// playFallingAnimation restores both.
		anim.skeleton.A = 0f;
	}

    public void setRewards(List<ItemInfoObject> rewards, Transform chest)
    {
        // rewards may hold at most itemMaxCount (six) entries, as only that many displays exist.
        // Displays past rewardsCount stay at scale zero.
        rewardsCount = rewards.Count;
        for (int i = 0; i < rewards.Count; i++)
        {
            rewardsList[i].setItem(rewards[i]);
        }
        anim = Instantiate(chest).GetComponent<SkeletonAnimation>();
        anim.transform.SetParent(transform);
        anim.transform.localPosition = Vector3.zero;
		resetAnim ();
    }

    public IEnumerator playFallingAnimation(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        anim.timeScale = 1;
        anim.skeleton.A = 1f;

        bool animComplete = false;
        anim.state.SetAnimation(0, "chest_first", false).End += delegate
        {
            animComplete = true;
            chestLabel.show();
        };

        SFXspeaker.play(gameObject, "harvest_resource");

        // Polls each frame until the End callback sets animComplete, so the coroutine finishes
        // only after the fall has ended.
        while (true)
        {
            if (animComplete)
            {
                if (isLock)
                {
                    boxCollider.enabled = true;
                }
                break;
            }    
            yield return null;
        }
    }

    public IEnumerator playOpenAnimation()
    {
        if (isLock)
        {
            yield break;
        }
        anim.state.SetAnimation(0, "chest_tap", false);
        anim.state.AddAnimation(0, "chest_idle", true, 0f);

        // With speed 2, reward i starts after i × 0.2 s, grows over 0.4 s and moves over 0.2 s, so
        // three rewards begin at 0, 0.2 and 0.4 s.
        float speed = 2f;

        yield return new WaitForSeconds(0.1f);

        var actions = new CCActionInterval[rewardsCount];
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i] = getAction(i, speed, rewardsList[i]);
        }

        // All per-reward sequences run in parallel inside one spawn, and the coroutine waits for
        // the longest of them.
        yield return StartCoroutine(CocosAction.RunCoroutineAction(gameObject, CCSpawn.Create(actions)));
    }

    CCActionInterval getAction(int i, float speed, ItemDisplay reward)
    {
        return CCSequence.Create(CCDelayTime.Create(i * 0.1f * speed),
                                                    CCCallFunc.Create(() => {
                                                        reward.show();
                                                        SFXspeaker.play(gameObject, "item_syn");
                                                    }),
                                                    CCSpawn.Create(
                                                        CCEaseBackOut.Create((CCActionInterval)CCScaleTo.Create(rewardsList[i].gameObject, 0.2f * speed, 1 / scale)),
                                                        CCActionEase.Create(CCMoveTo.Create(rewardsList[i].gameObject, 0.1f * speed, rewardPosition[i].position, CCCoordinate.World))
                                                    )
                                               );
    }

    void createRewards()
    {
        rewardsList.Clear();
        for (int i = 0; i < itemMaxCount; i++)
        {
			ItemDisplay reward = Instantiate(rewardDisplay).GetComponent<ItemDisplay> ();
            reward.initialize(true, false);
            var l = reward.GetComponent<UIEventListener>();
            l.OnTapDelegateList += UIEventListener.blockTouchStartEvent;
            l.OnPressEndDelegateList += UIEventListener.blockTouchStartEvent;
			reward.name += Random.Range (0f, 10f);
			reward.transform.SetParent (transform);
			reward.transform.localPosition = Vector3.zero + new Vector3 (0, 1f, -2f);
            reward.transform.localScale = Vector3.zero;
			rewardsList.Add (reward);
		}
	}

    public void skipAnim()
    {
        if (isLock)
        {
            boxCollider.enabled = true;
            return;
        }
        // Skipping stops the running tweens and snaps each filled reward straight to its end
        // position and scale.
        CocosAction.StopAllActions(gameObject);
        anim.state.SetAnimation(0, "chest_idle", true);
        for (int i = 0; i < rewardsCount;i++)
        {
            rewardsList[i].transform.position = rewardPosition[i].position;
            rewardsList[i].transform.localScale = Vector3.one / scale;
        }
    }

    public void setLock()
    {
        isLock = true;
    }

    void unlockChest(GameObject go)
    {
        dialog.unlockChest.turnOn();
        scaleToLarger();
    }

    void scaleToSmaller(GameObject go)
    {
        CocosAction.RunAction(gameObject, CCActionEase.Create( CCScaleTo.Create(gameObject, 0.1f, Vector3.one * scale * 0.9f)));
    }

    void scaleToLarger()
    {
        CocosAction.RunAction(gameObject, CCEaseBackOut.Create((CCActionInterval)CCScaleTo.Create(gameObject, 0.1f, Vector3.one * scale)));
    }

    void hide()
    {
        chestLabel.hide();
    }
}
