// Stands in for the iTween tweening library (global class iTween) as the game calls it: MoveTo,
// ScaleTo, ValueTo and PunchScale add an iTween component to the target that, after its delay,
// moves, scales or drives a value over game time (UnityEngine.Time.deltaTime) along the chosen
// ease, calling onupdate each frame and oncomplete at the end; MoveUpdate eases a position toward a
// target from the caller's Update. Arguments are those of iTween.Hash: time, delay, easetype,
// islocal, position/scale or x/y/z, from/to, onupdate/onupdatetarget, oncomplete/oncompletetarget/
// oncompleteparams; a callback is a method name sent to the target's scripts, or a delegate.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each tween is its own iTween component on the target. Setup stores the arguments, and Update
/// counts down the delay. Begin then reads the start values and finishes any running Move, Scale or
/// PunchScale tween of the same kind. Apply sets the eased state every frame, and Finish destroys
/// the component before sending oncomplete.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc,
        linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic,
        punch
    }

    enum Kind { Move, Scale, Value, PunchScale }

    const float DefaultTime = 1f;
    const EaseType DefaultEase = EaseType.easeOutExpo;

    Kind kind;
    Hashtable args;
    float time, delay, elapsed;
    EaseType ease;
    bool isLocal, running, finished;
    Vector3 fromVector, toVector;
    object fromValue, toValue;
    GameObject onUpdateTarget, onCompleteTarget;

    /// <summary>Arguments as name, value, name, value ...; names are case-insensitive.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween: Hash needs an even number of arguments (name, value pairs)");
            // An odd argument count gives an empty table in this stub, unlike iTween, whose Hash
            // logs its error and returns null.
            return table;
        }
        for (int i = 0; i < args.Length - 1; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move);
    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale);
    public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value);

    /// <summary>Shakes the scale by up to amount and settles back to where it was, over time.</summary>
    public static void PunchScale(GameObject target, Vector3 amount, float time) =>
        Launch(target, Hash("amount", amount, "time", time, "easetype", EaseType.punch), Kind.PunchScale);

    /// <summary>
    /// One step, from the caller's Update, of a move toward position that would take about time
    /// seconds to close the gap: each frame covers deltaTime / time of what is left.
    /// </summary>
    public static void MoveUpdate(GameObject target, Vector3 position, float time)
    {
        if (target == null) return;
        Transform t = target.transform;
        float step = time <= 0f ? 1f : Mathf.Clamp01(Time.deltaTime / time);
        t.position = t.position + (position - t.position) * step;
    }

    /// <summary>Stops every tween running on the target, leaving it where it is.</summary>
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (iTween tw in target.GetComponents<iTween>()) tw.Finish(false);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null) { Debug.LogError("iTween: no target"); return; }
        iTween tw = target.AddComponent<iTween>();
        tw.Setup(args ?? new Hashtable(), kind);
    }

    /// <summary>
    /// Only the arguments read here, in Begin and in Target have any effect: looptype, speed,
    /// ignoretimescale, onstart and the other options iTween reads are ignored by this stub.
    /// </summary>
    void Setup(Hashtable a, Kind k)
    {
        kind = k;
        args = a;
        time = Mathf.Max(0f, Number(a["time"], DefaultTime));
        delay = Mathf.Max(0f, Number(a["delay"], 0f));
        ease = a["easetype"] is EaseType e ? e
             : a["easetype"] is string s && Enum.TryParse(s, out EaseType parsed) ? parsed
             : k == Kind.PunchScale ? EaseType.punch : DefaultEase;
        isLocal = a["islocal"] is bool b && b;
        onUpdateTarget = a["onupdatetarget"] as GameObject ?? gameObject;
        onCompleteTarget = a["oncompletetarget"] as GameObject ?? gameObject;
    }

    static float Number(object o, float fallback)
    {
        switch (o)
        {
            case null: return fallback;
            case float f: return f;
            case double d: return (float)d;
            case int i: return i;
            case long l: return l;
            default: return Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    void Update()
    {
        if (finished || args == null) return;
        float dt = Time.deltaTime;
        if (!running)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
            }
            Begin();
        }
        elapsed += dt;
        float p = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
        Apply(p);
        if (p >= 1f) Finish(true);
    }

    /// <summary>Takes the start values when the tween starts, and stops an earlier tween of the same kind on the object.</summary>
    void Begin()
    {
        running = true;
        Transform t = transform;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other == this || !other.running || other.finished || other.kind != kind) continue;
            // A punch taking over from another keeps the scale that one started from.
            if (kind == Kind.PunchScale) t.localScale = other.fromVector;
            if (kind == Kind.Move || kind == Kind.Scale || kind == Kind.PunchScale) other.Finish(false);
        }
        switch (kind)
        {
            case Kind.Move:
                fromVector = isLocal ? t.localPosition : t.position;
                toVector = Target(args["position"], fromVector, true);
                break;
            case Kind.Scale:
                fromVector = t.localScale;
                toVector = Target(args["scale"], fromVector, false);
                break;
            case Kind.PunchScale:
                fromVector = t.localScale;
                toVector = args["amount"] is Vector3 amount ? amount : Vector3.zero;
                break;
            case Kind.Value:
                fromValue = args["from"];
                toValue = args["to"];
                break;
        }
    }

    /// <summary>The end vector: a Vector3 or a Transform's, else the current one with the x, y, z given.</summary>
    Vector3 Target(object given, Vector3 current, bool position)
    {
        if (given is Vector3 v) return v;
        if (given is Vector2 v2) return new Vector3(v2.x, v2.y, current.z);
        if (given is Transform tr) return position ? (isLocal ? tr.localPosition : tr.position) : tr.localScale;
        Vector3 r = current;
        if (args.ContainsKey("x")) r.x = Number(args["x"], r.x);
        if (args.ContainsKey("y")) r.y = Number(args["y"], r.y);
        if (args.ContainsKey("z")) r.z = Number(args["z"], r.z);
        return r;
    }

    void Apply(float p)
    {
        Transform t = transform;
        switch (kind)
        {
            case Kind.Move:
            {
                Vector3 v = Ease(fromVector, toVector, p);
                if (isLocal) t.localPosition = v; else t.position = v;
                // In iTween a Move or Scale tween sends onupdateparams to its onupdate callback;
                // this stub sends the current vector instead and never reads onupdateparams.
                Callback(args["onupdate"], onUpdateTarget, v);
                break;
            }
            case Kind.Scale:
            {
                Vector3 v = Ease(fromVector, toVector, p);
                t.localScale = v;
                Callback(args["onupdate"], onUpdateTarget, v);
                break;
            }
            case Kind.PunchScale:
            {
                float k = p >= 1f ? 0f : Punch(p);
                t.localScale = fromVector + toVector * k;
                break;
            }
            case Kind.Value:
                Callback(args["onupdate"], onUpdateTarget, Interpolate(fromValue, toValue, p));
                break;
        }
    }

    Vector3 Ease(Vector3 a, Vector3 b, float p)
    {
        float k = Eased(ease, p);
        return a + (b - a) * k;
    }

    object Interpolate(object from, object to, float p)
    {
        float k = Eased(ease, p);
        switch (from)
        {
            case Vector3 a when to is Vector3 b: return a + (b - a) * k;
            case Vector2 a when to is Vector2 b: return a + (b - a) * k;
            case Color a when to is Color b: return new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);
            case Rect a when to is Rect b: return new Rect(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.width + (b.width - a.width) * k, a.height + (b.height - a.height) * k);
        }
        float f = Number(from, 0f), g = Number(to, 0f);
        return f + (g - f) * k;
    }

    void Finish(bool complete)
    {
        if (finished) return;
        finished = true;
        Destroy(this);
        if (complete) Callback(args["oncomplete"], onCompleteTarget, args["oncompleteparams"]);
    }

    /// <summary>A delegate is invoked; a name is sent to the scripts of the object, the value converted to the method's parameter.</summary>
    static void Callback(object callback, GameObject target, object value)
    {
        switch (callback)
        {
            case null: return;
            case Delegate d:
                ParameterInfo[] ps = d.Method.GetParameters();
                try { d.DynamicInvoke(ps.Length == 0 ? null : new[] { Fit(value, ps[0].ParameterType) }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            case string name:
                if (target == null) return;
                foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                    for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                                                  x => x.Name == name && x.GetParameters().Length <= 1);
                        if (m == null) continue;
                        ParameterInfo[] mp = m.GetParameters();
                        try { m.Invoke(mb, mp.Length == 0 ? null : new[] { Fit(value, mp[0].ParameterType) }); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                        break;
                    }
                return;
        }
    }

    static object Fit(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value)) return value;
        if (type == typeof(int) && value is float f) return Mathf.RoundToInt(f);
        if (type == typeof(float) || type == typeof(double) || type == typeof(int) || type == typeof(long))
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        return value;
    }

    /// <summary>A shake that starts and ends at rest, swinging to about the full amount at first and dying away.</summary>
    static float Punch(float p) => (1f - p) * Mathf.Sin(p * Mathf.PI * 4f) * 1.3f;

    /// <summary>The share of the way covered at progress p (0..1) along an ease.</summary>
    public static float Eased(EaseType e, float p)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
        const float c4 = 2f * Mathf.PI / 3f, c5 = 2f * Mathf.PI / 4.5f;
        switch (e)
        {
            case EaseType.linear: return p;
            case EaseType.easeInQuad: return p * p;
            case EaseType.easeOutQuad: return 1f - (1f - p) * (1f - p);
            case EaseType.easeInOutQuad: return p < 0.5f ? 2f * p * p : 1f - Mathf.Pow(-2f * p + 2f, 2f) / 2f;
            case EaseType.easeInCubic: return p * p * p;
            case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - p, 3f);
            case EaseType.easeInOutCubic: return p < 0.5f ? 4f * p * p * p : 1f - Mathf.Pow(-2f * p + 2f, 3f) / 2f;
            case EaseType.easeInQuart: return p * p * p * p;
            case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - p, 4f);
            case EaseType.easeInOutQuart: return p < 0.5f ? 8f * Mathf.Pow(p, 4f) : 1f - Mathf.Pow(-2f * p + 2f, 4f) / 2f;
            case EaseType.easeInQuint: return Mathf.Pow(p, 5f);
            case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - p, 5f);
            case EaseType.easeInOutQuint: return p < 0.5f ? 16f * Mathf.Pow(p, 5f) : 1f - Mathf.Pow(-2f * p + 2f, 5f) / 2f;
            case EaseType.easeInSine: return 1f - Mathf.Cos(p * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(p * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * p) - 1f) / 2f;
            case EaseType.easeInExpo: return p <= 0f ? 0f : Mathf.Pow(2f, 10f * p - 10f);
            case EaseType.easeOutExpo: return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
            case EaseType.easeInOutExpo:
                if (p <= 0f || p >= 1f) return p;
                return p < 0.5f ? Mathf.Pow(2f, 20f * p - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * p + 10f)) / 2f;
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - p * p);
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (p - 1f) * (p - 1f));
            case EaseType.easeInOutCirc:
                return p < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * p * p)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * p + 2f, 2f)) + 1f) / 2f;
            case EaseType.spring:
                // Overshoots a little and settles, ending exactly at 1.
                return p >= 1f ? 1f : 1f - Mathf.Cos(p * Mathf.PI * 2.5f) * Mathf.Pow(1f - p, 2.2f);
            case EaseType.easeInBounce: return 1f - BounceOut(1f - p);
            case EaseType.easeOutBounce: return BounceOut(p);
            case EaseType.easeInOutBounce: return p < 0.5f ? (1f - BounceOut(1f - 2f * p)) / 2f : (1f + BounceOut(2f * p - 1f)) / 2f;
            case EaseType.easeInBack: return c3 * p * p * p - c1 * p * p;
            case EaseType.easeOutBack: return 1f + c3 * Mathf.Pow(p - 1f, 3f) + c1 * Mathf.Pow(p - 1f, 2f);
            case EaseType.easeInOutBack:
                return p < 0.5f ? (Mathf.Pow(2f * p, 2f) * ((c2 + 1f) * 2f * p - c2)) / 2f
                                : (Mathf.Pow(2f * p - 2f, 2f) * ((c2 + 1f) * (p * 2f - 2f) + c2) + 2f) / 2f;
            case EaseType.easeInElastic:
                if (p <= 0f || p >= 1f) return p;
                return -Mathf.Pow(2f, 10f * p - 10f) * Mathf.Sin((p * 10f - 10.75f) * c4);
            case EaseType.easeOutElastic:
                if (p <= 0f || p >= 1f) return p;
                return Mathf.Pow(2f, -10f * p) * Mathf.Sin((p * 10f - 0.75f) * c4) + 1f;
            case EaseType.easeInOutElastic:
                if (p <= 0f || p >= 1f) return p;
                return p < 0.5f ? -(Mathf.Pow(2f, 20f * p - 10f) * Mathf.Sin((20f * p - 11.125f) * c5)) / 2f
                                : Mathf.Pow(2f, -20f * p + 10f) * Mathf.Sin((20f * p - 11.125f) * c5) / 2f + 1f;
            case EaseType.punch: return Punch(p);
            default: return p;
        }
    }

    static float BounceOut(float p)
    {
        const float n1 = 7.5625f, d1 = 2.75f;
        if (p < 1f / d1) return n1 * p * p;
        if (p < 2f / d1) { p -= 1.5f / d1; return n1 * p * p + 0.75f; }
        if (p < 2.5f / d1) { p -= 2.25f / d1; return n1 * p * p + 0.9375f; }
        p -= 2.625f / d1;
        return n1 * p * p + 0.984375f;
    }
}
