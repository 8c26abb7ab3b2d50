// Stands in for spine-unity's SkeletonAnimation and BoneFollower (global namespace, as the game uses
// them): a component that owns a Spine skeleton and its AnimationState and moves them on with
// UnityEngine.Time, and a component that keeps an object on a bone of such a skeleton.
using Spine;
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class SkeletonAnimation : MonoBehaviour
{
    /// <summary>Where the skeleton data comes from; without one, every animation has the default length.</summary>
    public SkeletonDataAsset skeletonDataAsset;
    public string initialSkinName;
    /// <summary>The animation set on track 0 when the skeleton is built, looping when loop is set.</summary>
    [SerializeField] string _animationName;
    public bool loop;
    /// <summary>Speed of this skeleton's animations; 0 holds them still.</summary>
    public float timeScale = 1f;

    Skeleton _skeleton;
    Spine.AnimationState _state;
    // The object the skeleton was built for: a copy made by Instantiate builds its own.
    int builtFor;
    bool drivenByHand;
    int lastManualFrame;
    bool Built => _state != null && builtFor == GetInstanceID();

    public Skeleton skeleton { get { Initialize(false); return _skeleton; } }
    public Skeleton Skeleton => skeleton;
    public Spine.AnimationState state { get { Initialize(false); return _state; } }
    public Spine.AnimationState AnimationState => state;
    public bool valid => Built;

    /// <summary>The name of the animation playing on track 0; setting it plays that animation (loop as set).</summary>
    public string AnimationName
    {
        get
        {
            if (!Built) return _animationName;
            TrackEntry entry = _state.GetCurrent(0);
            return entry == null ? null : entry.Animation.Name;
        }
        set
        {
            if (!Built) { _animationName = value; return; }
            if (value == AnimationName) return;
            _animationName = value;
            if (string.IsNullOrEmpty(value)) _state.ClearTrack(0);
            else _state.SetAnimation(0, value, loop);
        }
    }

    /// <summary>Builds the skeleton and its state from the data asset; again only when overwrite is set.</summary>
    public virtual void Initialize(bool overwrite)
    {
        if (Built && !overwrite) return;
        builtFor = GetInstanceID();
        if (skeletonDataAsset == null) skeletonDataAsset = new SkeletonDataAsset(string.Empty);
        SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
        _skeleton = new Skeleton(data);
        if (!string.IsNullOrEmpty(initialSkinName)) _skeleton.SetSkin(initialSkinName);
        _state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
        if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(0, _animationName, loop);
    }

    void Awake()
    {
        Initialize(false);
    }

    /// <summary>
    /// The frame's automatic step, by Time.deltaTime. A skeleton that its owner drives by hand
    /// (Update(float) called in this frame or the one before) is left to that owner, so it is not
    /// moved on twice.
    /// </summary>
    public virtual void Update()
    {
        if (drivenByHand && Time.frameCount - lastManualFrame <= 1) return;
        Advance(Time.deltaTime);
    }

    /// <summary>Moves the skeleton and its animations on by deltaTime seconds, times timeScale.</summary>
    public void Update(float deltaTime)
    {
        drivenByHand = true;
        lastManualFrame = Time.frameCount;
        Advance(deltaTime);
    }

    void Advance(float deltaTime)
    {
        Initialize(false);
        deltaTime *= timeScale;
        _skeleton.Update(deltaTime);
        _state.Update(deltaTime);
        _state.Apply(_skeleton);
    }
}

/// <summary>
/// Keeps this object on a bone of a skeleton: at the skeleton's position plus the bone's setup offset
/// (scaled and flipped with the skeleton's transform). The skeleton defaults to the nearest one among
/// this object's parents, the bone to the skeleton's root.
/// </summary>
public class BoneFollower : MonoBehaviour
{
    public SkeletonAnimation skeletonRenderer;
    public string boneName;
    public bool followZPosition = true;

    public void Initialize()
    {
        if (skeletonRenderer == null && transform.parent != null)
            skeletonRenderer = transform.parent.GetComponentInParent<SkeletonAnimation>();
    }

    void Start()
    {
        Initialize();
    }

    void LateUpdate()
    {
        if (skeletonRenderer == null) Initialize();
        if (skeletonRenderer == null) return;
        Skeleton s = skeletonRenderer.skeleton;
        Bone bone = string.IsNullOrEmpty(boneName) ? null : s.FindBone(boneName);
        Vector3 offset = bone == null ? Vector3.zero : new Vector3(bone.WorldX * (s.FlipX ? -1f : 1f), bone.WorldY * (s.FlipY ? -1f : 1f), 0f);
        Vector3 p = skeletonRenderer.transform.TransformPoint(offset);
        if (!followZPosition) p.z = transform.position.z;
        transform.position = p;
    }
}
