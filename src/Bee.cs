/*
 * Drives one bee that flies toward a target SLGpeople, warns that target's AIbeeAttack once it is
 * over it, and every 0.8 seconds sends nearby tribe members into AIescape. initialize must be
 * called before Update does anything, since Update waits for the skeleton reference it sets. A
 * first tap after arrival starts the target's gossip and a second sends the bee away through die.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bee : MonoBehaviour {

  private SLGpeopleManager slgPeopleManager;
  private SkeletonAnimation sAnim;
  /// <summary>
  /// Used both for the editor gizmo and for the horizontal-only distance test in applyAI.
  /// </summary>
  private const float effectRadius = 1.2f;
  private const float movementSpeed = 2.9f;
  private const float applyAIperiod = 0.8f;
  /// <summary>
  /// Starts at a full period, so the first scare happens 0.8 seconds after the bee starts updating.
  /// </summary>
  private float timer = applyAIperiod;

  private SLGpeople target;
  /// <summary>
  /// Set once when the bee first sits at the target's x; taps are ignored until then.
  /// </summary>
  private bool informBeeArrive;

  private bool dying;
  private int tapCount;

  private void OnDrawGizmosSelected() {
    Gizmos.color = Color.yellow;
    Gizmos.DrawWireSphere(transform.position, effectRadius);
  }

  public void initialize(SLGpeople target) {
    slgPeopleManager = GameObject.Find("Managers").GetComponent<SLGpeopleManager>();
    this.target = target;
    Vector3 pos = transform.position;
    // Keeps the bee 0.1 lower in z than its target, the same offset the arrival snap in Update
    // uses.
    pos.z = target.transform.position.z - 0.1f;
    transform.position = pos;
    sAnim = transform.Find("Bee").GetComponent<SkeletonAnimation>();
    sAnim.state.SetAnimation(0, "start", false);
    // The one-shot "start" clip is followed, with no delay, by "loop" repeating on the same track.
    sAnim.state.AddAnimation(0, "loop", true, 0);

    UIEventListener listener = GetComponent<UIEventListener>();
    listener.OnTapDelegateList += onTap;
  }

  private void Update() {
    if (sAnim == null) return;
    // A destroyed target compares equal to null in Unity, so the bee plays its exit and removes
    // itself.
    if (target == null) {
      die();
      return;
    }
    
    // The z difference is dropped, so movement happens only in the x-y plane at 2.9 units per
    // second.
    Vector3 dist = new Vector3(target.transform.position.x - transform.position.x, target.transform.position.y - transform.position.y, 0);
    float step = Time.deltaTime * movementSpeed;
    // Snaps onto the target when less than one frame's step is left, so the bee never overshoots;
    // at 60 fps the step is about 0.048.
    if (dist.magnitude < step) {
      transform.position = target.transform.position + Vector3.back*0.1F;
    } else {
      transform.position += dist.normalized * step;
    }
    if (!informBeeArrive) {
      // Exact equality holds once the snap branch has copied the target's x, and the flag makes
      // the arrival signal fire only once.
      if (transform.position.x == target.transform.position.x) {
        ((AIbeeAttack)target.aiCtrl.getCurrentAI()).beeArrive.turnOn();
        informBeeArrive = true;
      }
    }
    
    timer -= Time.deltaTime;
    if (timer < 0) {
      applyAI();
      timer = applyAIperiod;
    }
  }
  
  /// <summary>
  /// Makes two passes: it first collects tribe members other than the target that are not fading
  /// in, fading out or acting as backpackers, then switches any within 1.2 units in x to AIescape,
  /// passing the bee's transform.
  /// </summary>
  private void applyAI() {
    List<SLGpeople> whom = new List<SLGpeople>();
    foreach(Villager villager in slgPeopleManager.peopleInTribe) {
      SLGpeople v = villager.slgPeople;
      string newAIname = v.aiCtrl.getCurrentAIname();
      if (v != target && newAIname != "AIfadein" && newAIname != "AIfadeout" && newAIname != "AIbackpacker") {
        whom.Add(v);
      }
    }
    foreach (SLGpeople v in whom) {
      if (Mathf.Abs(v.transform.position.x - transform.position.x) < effectRadius) {
        v.aiCtrl.setAI("AIescape", -1.0F, new object[] { transform });
      }
    }
  }

  public void onTap(GameObject go) {
    // Before arrival taps change nothing, not even the tap count.
    if (!informBeeArrive) return;
    // Tap one accepts the mission and tap two makes the bee leave; later taps only raise the
    // count.
    if (tapCount == 0) {
      target.startGossiping(go);
      ((AIbeeAttack)target.aiCtrl.getCurrentAI()).acceptMission.turnOn();
    } else if (tapCount == 1) {
      ((AIbeeAttack)target.aiCtrl.getCurrentAI()).beeLeave.turnOn();
      die();
      SFXspeaker.play(gameObject, "random_bee");
    }
    tapCount++;
  }

  public void die() {
    // The flag lets die be called from both Update and onTap without restarting the "end" clip;
    // the 0.9 second delay leaves that clip time to play.
    if (!dying) {
      dying = true;
      sAnim.state.SetAnimation(0, "end", false);
      Destroy(gameObject, 0.9f);
    }
  }
}
