/*
 * Pattern that targets the player's dino. On each trigger it fetches the dino from the runtime
 * manager and sends an attack message to it, unless the attack count has run out or the dino has
 * died or failed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackPattern_HitDino : AttackPattern
{
    private PVPDino dino;
    
    #region Mono~
    void Awake()
    {
    }
    
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        
        
    }
    #endregion
    
    #region  PublicFunction implements Pattern
    public override void onPatternAttack()
    {
        dino = PVPGameManager.getRuntime().pvpDinoCreateManager.pvpDino;
        base.onPatternAttack();
        // Decrement happens first. With attackTimes 1, the first call leaves 0 and attacks, and a
        // second call leaves -1 and returns.
        if (attackTimes < 0)
        {
            return;
        }
        if (dino.state == PVPDino.AttackerState.dead ||
            dino.state == PVPDino.AttackerState.fail)
        {
            return;
        }
        sendAttackMessage (dino.gameObject);
    }
    public override List<Transform> getAttackActorTransform(IBattleActor getTargetActor = null)
    {
        List<Transform> pvpDinoL = new List<Transform> ();
        // Always returns one entry, the environment's dino, and ignores the actor argument.
        pvpDinoL.Add (PVPEnvironment.getDino().transform);
        return pvpDinoL;
    }
    #endregion
    
}
