/*
 * Drives a dino's floating soul icon: it fades the icon in and out, bobs it up and down, loops a
 * soul-fire sprite animation and overlays casting-fire effects when buffs fire. Sprite sequences
 * and play actions come from the DinoSoulAnimeSystem given to setAnimeSystem, which must be set
 * before startRevolving, fadeOut or playCastingAnime run. Each sequence index chosen depends on
 * isSuits or on which buff source is casting. All timing runs through CocosAction sequences
 * attached to this object and its renderers. personalPlay and suitsPlay hold two casting states
 * that playCastingAnime sets and onPlayEnd clears, and clear resets them along with every running
 * action.
 */
using UnityEngine;

public class DinoSoulAnimeIcon : MonoBehaviour {

    /// <summary>
    /// Holds the sprite that reset copies into dinoIcon, together with the buff data for this icon.
    /// </summary>
    public class DinoData
    {
        public Sprite icon;
        public BtBuff buff;
    }

    public GameObject selfRevolvingObj;
    public SpriteRenderer dinoIcon;
    public SpriteRenderer soulFire;
    public SpriteRenderer castingFire;
    public SpriteRenderer castingFlashFire;
    /// <summary>
    /// Order matters: compressChildrenZ gives each later entry a z that is 0.01 lower than the one
    /// before it.
    /// </summary>
    public Transform[] sortSequence;

    [HideInInspector]
    public Vector3 originPosition;

    public DinoData dinoData;

    /// <summary>
    /// State values for personalPlay and suitsPlay, which track the non-suits and suits buff
    /// sources separately so that one source ending does not stop the other's casting fire.
    /// </summary>
    private const int PLAY_IDLE = 0;
    private const int PLAY_CASTING = 1;

    private DinoSoulAnimeSystem animeSystem;

    /// <summary>
    /// Chooses between the two sets of soul-fire sequence indices: 0, 1 and 2 normally, and 4, 5
    /// and 6 when set.
    /// </summary>
    private bool isSuits = false;
    private int personalPlay = PLAY_IDLE;
    private int suitsPlay = PLAY_IDLE;
    
    public void setAnimeSystem( DinoSoulAnimeSystem animeSystem )
    {
        this.animeSystem = animeSystem;
    }

    public void setSuits( bool isSuits )
    {
        this.isSuits = isSuits;
    }

    /// <summary>
    /// Stacks the listed children in z, starting at this object's z: with three entries and a
    /// parent z of 5, they end at 5, 4.99 and 4.98. Only z changes; x and y keep their world
    /// values.
    /// </summary>
    public void compressChildrenZ()
    {
        float zComp = 0;
        for( int i = 0 ; i < sortSequence.Length ; i ++ )
        {
            Vector3 position = sortSequence[i].transform.position;
            position.z = transform.position.z - zComp;
            sortSequence[i].transform.position = position;
            zComp += 0.01f;
        }
    }

    /// <summary>
    /// All four renderers start from alpha 0 and rise to 1 together over 0.2 seconds, because
    /// CCSpawn runs its tweens in parallel. Active state is untouched, so hidden casting renderers
    /// stay hidden.
    /// </summary>
    public void fadeIn()
    {
        setSpriteRendererAlpha( dinoIcon, 0 );
        setSpriteRendererAlpha( soulFire, 0 );
        setSpriteRendererAlpha( castingFire, 0 );
        setSpriteRendererAlpha( castingFlashFire, 0 );

        CocosAction.RunAction( gameObject, 
                               CCSpawn.Create( new CCFiniteTimeAction[] {
                                    CCActionTween.Create(0.2f, fadeSprite, dinoIcon, 0, 1),
                                    CCActionTween.Create(0.2f, fadeSprite, soulFire, 0, 1),
                                    CCActionTween.Create(0.2f, fadeSprite, castingFire, 0, 1),
                                    CCActionTween.Create(0.2f, fadeSprite, castingFlashFire, 0, 1)
                                }));
    }

    /// <summary>
    /// Runs as one sequence. The casting fires fade out while soulFire returns to full alpha, and
    /// both casting renderers are then stopped and hidden. soulFire's looping animation is stopped
    /// so it cannot compete with the closing sequence (6 with suits, 2 without), and dinoIcon fades
    /// out while that sequence plays. This object is then deactivated and callback runs last. Start
    /// alphas are read from the current colors, so a fade that begins mid-cast continues from where
    /// it is.
    /// </summary>
    public void fadeOut( CCCallFunc callback )
    {
        int cage;
        if (isSuits)
            cage = 6;
        else
            cage = 2;

        CocosAction.RunAction( gameObject, 
                               CCSequence.Create(
                                    CCSpawn.Create(new CCFiniteTimeAction[]{
                                        CCActionTween.Create(0.2f, fadeSprite, castingFire, castingFire.color.a, 0),
                                        CCActionTween.Create(0.2f, fadeSprite, castingFlashFire, castingFlashFire.color.a, 0),
                                        CCActionTween.Create(0.2f, fadeSprite, soulFire, soulFire.color.a, 1),
                                    }),
                                    CCSpawn.Create(new CCFiniteTimeAction[]{
                                        CCCallFunc.Create( stopAllActions, castingFire.gameObject ),
                                        CCSetActive.Create( castingFire.gameObject, false ),
                                        CCSetActive.Create( castingFlashFire.gameObject, false ),
                                    }),
                                    CCCallFunc.Create( stopAllActions, soulFire.gameObject ),
                                    CCSpawn.Create(new CCFiniteTimeAction[]{
                                        animeSystem.createPlayAction( cage, soulFire ),
                                        CCActionTween.Create(0.2f, fadeSprite, dinoIcon, dinoIcon.color.a, 0),
                                    }),
                                    CCSetActive.Create( gameObject, false ),
                                    callback
                                ));
    }

    /// <summary>
    /// Shows the icon and soul fire with the casting renderers hidden, plays the opening soul-fire
    /// sequence once and then hands over to nextLoop, and starts the float motion.
    /// </summary>
    public void startRevolving()
    {
        // stop all action 
        CocosAction.StopAllActions( selfRevolvingObj );

        gameObject.SetActive( true );

        //show sprite
        dinoIcon.gameObject.SetActive( true );
        soulFire.gameObject.SetActive( true );
        castingFire.gameObject.SetActive( false );
        castingFlashFire.gameObject.SetActive( false );

        // play anime
        int cage;

        if (isSuits)
            cage = 4;
        else
            cage = 0;

        // Frame 0 is assigned directly so the renderer already shows the new sequence before the
        // play action starts.
        soulFire.sprite = animeSystem.getAnimeSequence( cage )[ 0 ];

        CocosAction.RunAction( soulFire.gameObject, 
                               CCSequence.Create( animeSystem.createPlayAction( cage, soulFire ),
                                                  CCCallFunc.Create( nextLoop ) ));

        // Starts the float at a random height within 0.1 of this object's y, then eases up to
        // exactly +0.1 at a speed of 0.1 per second. An offset of -0.05 gives dest 0.15 and a 1.5
        // second move; an offset of 0.1 gives a zero-length move. revolvingFloat takes over from
        // the top.
        float delta = 0.1f;
        float offset = Random.Range( -delta, delta );
        float dest = delta - offset;

        float speed = delta / 1;
        selfRevolvingObj.transform.position = transform.position + new Vector3( 0, offset, 0 );
        CocosAction.RunAction( selfRevolvingObj, 
                               CCSequence.Create( CCEaseInOut.Create( CCMoveBy.Create( selfRevolvingObj, dest / speed, new Vector3( 0, dest, 0 ), CCCoordinate.World ), 2 ),
                                                  CCCallFunc.Create( revolvingFloat )
                                                   )            
                            );
    }

    /// <summary>
    /// Replaces the one-shot opening with an endless loop of the follow-up sequence on soulFire (5
    /// with suits, 1 without).
    /// </summary>
    void nextLoop()
    {
        // play anime
        int cage;

        if (isSuits)
            cage = 5;
        else
            cage = 1;

        CocosAction.RunAction( soulFire.gameObject, 
                               CCRepeatForever.Create( animeSystem.createPlayAction( cage, soulFire ) ));
    }

    /// <summary>
    /// Oscillates between +0.1 and -0.1 around the rest height: 2 seconds down by 0.2, then 2
    /// seconds back up, eased at both ends. It repeats until startRevolving or clear stops it.
    /// </summary>
    void revolvingFloat()
    {
        float delta = 0.1f;
        CocosAction.RunAction( selfRevolvingObj, 
                               CCRepeatForever.Create( CCSequence.Create( CCEaseInOut.Create( CCMoveBy.Create( selfRevolvingObj, 2, new Vector3( 0, -delta * 2, 0 ), CCCoordinate.World ), 2 ),
                                                  CCEaseInOut.Create( CCMoveBy.Create( selfRevolvingObj, 2, new Vector3( 0, delta * 2, 0 ), CCCoordinate.World ), 2 )
                                                   ))
                            );
    }

    

    /// <summary>
    /// Moment and DurationStart both start the casting effect. Moment schedules its own end, while
    /// DurationStart waits for a later DurationEnd call.
    /// </summary>
    public void playCastingAnime( enumCastType castType, bool isSuitsBuff )
    {
        switch( castType )
        {
            case enumCastType.Moment:
            case enumCastType.DurationStart:
            {
                // A suits cast during an active personal cast only records its state and returns,
                // leaving the personal fire animation running. onPlayEnd switches to the suits
                // loop once the personal cast ends.
                if (isSuitsBuff)
                {
                    suitsPlay = PLAY_CASTING;
                    if (personalPlay == PLAY_CASTING)
                        return;
                }
                else
                {
                    personalPlay = PLAY_CASTING;
                }

                int cage;
                // The personal loop (3) outranks the suits loop (7): a personal cast always shows
                // 3, and 7 appears only when the suits source casts alone.
                if (personalPlay == PLAY_CASTING)
                    cage = 3;
                else
                    cage = 7;

                castingFire.gameObject.SetActive( true );
                setSpriteRendererAlpha( castingFire, 1 );
                castingFire.sprite = animeSystem.getAnimeSequence( cage )[ 0 ];

                // Stops any earlier loop on castingFire so the new repeat-forever action is the
                // only one setting its sprite.
                CocosAction.StopAllActions( castingFire.gameObject );

                CocosAction.RunAction( castingFire.gameObject, 
                                       CCRepeatForever.Create(animeSystem.createPlayAction( cage, castingFire ) ));

                castingFlashFire.gameObject.SetActive( true );
                setSpriteRendererAlpha( castingFlashFire, 1 );
                // Sequence 11 plays once as a flash and then hides its renderer, while soulFire
                // fades to 0 over 0.2 seconds in parallel.
                int castCageIndex = 11;
                castingFlashFire.sprite = animeSystem.getAnimeSequence( castCageIndex )[ 0 ];

                CCActionInterval action = CCSequence.Create( animeSystem.createPlayAction( castCageIndex, castingFlashFire ),
                                                             CCSetActive.Create( castingFlashFire.gameObject, false ) );
                action = CCSpawn.Create(action , CCActionTween.Create(0.2f, fadeSprite, soulFire, 1, 0));

                if( castType == enumCastType.Moment )
                {
                    // onPlayEnd is named by string here, so renaming that method means changing
                    // this string as well.
                    action = CCSequence.Create(action, CCCallFunc.Create( gameObject, "onPlayEnd", isSuitsBuff));
                }

                CocosAction.RunAction( gameObject, action );
                break;
            }

            case enumCastType.DurationEnd:
            {
                onPlayEnd(isSuitsBuff);
                break;
            }
        }
    }

    /// <summary>
    /// Ends one source's cast. Ending personal while suits still casts swaps castingFire to loop 7
    /// instead of hiding it. Ending suits while personal still casts leaves loop 3 running. Only
    /// when no source is left casting does createEndAction fade the fire out and bring soulFire
    /// back.
    /// </summary>
    void onPlayEnd(bool isSuitsBuff)
    {
        if (personalPlay == PLAY_CASTING && !isSuitsBuff)
        {
            personalPlay = PLAY_IDLE;
            if (suitsPlay == PLAY_CASTING)
            {
                castingFire.sprite = animeSystem.getAnimeSequence(7)[0];
                CocosAction.StopAllActions(castingFire.gameObject);

                CocosAction.RunAction(castingFire.gameObject,
                                       CCRepeatForever.Create(animeSystem.createPlayAction(7, castingFire)));
            }
            else
            {
                CocosAction.RunAction(castingFire.gameObject, createEndAction());
            }
        }
        else if (suitsPlay == PLAY_CASTING)
        {
            suitsPlay = PLAY_IDLE;
            if (personalPlay != PLAY_CASTING)
            {
                CocosAction.RunAction(castingFire.gameObject, createEndAction());
            }
        }
    }

    /// <summary>
    /// soulFire returns to full alpha in 0.2 seconds; then castingFire fades out over 1 second, is
    /// hidden, and has its actions stopped, including the repeat-forever loop.
    /// </summary>
    CCActionInterval createEndAction()
    {
        return CCSequence.Create( CCActionTween.Create(0.2f, fadeSprite, soulFire, 0, 1), 
                                     CCSequence.Create( CCActionTween.Create(1, fadeSprite, castingFire, 1, 0),
                                     CCSetActive.Create( castingFire.gameObject, false ),
                                     CCCallFunc.Create( stopAllActions, castingFire.gameObject )  )
                                     );
    }

    /// <summary>
    /// Adapter for CCCallFunc; arg must be a GameObject, or the cast throws InvalidCastException.
    /// </summary>
    void stopAllActions( object arg )
    {
        CocosAction.StopAllActions( (GameObject)arg );
    }

    /// <summary>
    /// Returns the icon to an idle, empty state. reset reads dinoData.icon, so it can only follow
    /// once dinoData has been assigned again.
    /// </summary>
    public void clear()
    {
        dinoData = null;
        dinoIcon.sprite = null;

        personalPlay = PLAY_IDLE;
        suitsPlay = PLAY_IDLE;

        CocosAction.StopAllActions( gameObject );
        CocosAction.StopAllActions( selfRevolvingObj );
        CocosAction.StopAllActions( dinoIcon.gameObject );
        CocosAction.StopAllActions( soulFire.gameObject );
        CocosAction.StopAllActions( castingFire.gameObject );
        CocosAction.StopAllActions( castingFlashFire.gameObject );
    }

    public void reset()
    {
        dinoIcon.sprite = dinoData.icon;
    }

    /// <summary>
    /// Color is a struct, so a copy is changed and assigned back; changing renderer.color.a in
    /// place would not compile.
    /// </summary>
    private void setSpriteRendererAlpha( SpriteRenderer renderer, float alpha )
    {
        Color tempColor = renderer.color;
        tempColor.a = alpha;
        renderer.color = tempColor;
    }

    /// <summary>
    /// Tween callback: value is the interpolated alpha between the tween's start and end values,
    /// and arg is the SpriteRenderer given to CCActionTween.Create.
    /// </summary>
    private void fadeSprite( double value, object arg )
    {
        SpriteRenderer renderer = (SpriteRenderer)arg;
        Color tempColor = renderer.color;
        tempColor.a = (float)value;
        renderer.color = tempColor;
    }
}
