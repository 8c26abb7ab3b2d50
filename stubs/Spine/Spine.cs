// Stands in for the Spine runtime (namespace Spine): skeleton data, animations with their length and
// keyed events, and the AnimationState that keeps the current animation of each track, its queue,
// looping and time, and raises Start, End, Complete and the keyed events as time passes.
// Written from the game's calls; no drawing and no bone transforms beyond the setup pose.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Spine
{
    /// <summary>A list whose backing array is open to the caller.</summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items;
        public int Count;

        public ExposedList() : this(4) { }
        public ExposedList(int capacity) { Items = new T[Math.Max(1, capacity)]; }

        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Items.Length * 2);
            Items[Count++] = item;
        }

        public T this[int index]
        {
            get { if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index"); return Items[index]; }
            set { if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index"); Items[index] = value; }
        }

        public void Clear() { Array.Clear(Items, 0, Count); Count = 0; }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return Items[i];
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The name and default values of an event that animations key.</summary>
    public class EventData
    {
        public string Name { get; private set; }
        public int Int;
        public float Float;
        public string String = "";
        public EventData(string name) { Name = name ?? throw new ArgumentNullException("name"); }
        public override string ToString() => Name;
    }

    /// <summary>An event keyed at a time of an animation; ToString gives its name.</summary>
    public class Event
    {
        public EventData Data { get; private set; }
        public float Time { get; private set; }
        public int Int;
        public float Float;
        public string String;

        public Event(float time, EventData data)
        {
            Data = data ?? throw new ArgumentNullException("data");
            Time = time;
            Int = data.Int;
            Float = data.Float;
            String = data.String;
        }
        public override string ToString() => Data.Name;
    }

    /// <summary>A named animation: its length in seconds and the events keyed along it.</summary>
    public class Animation
    {
        internal readonly List<Event> events = new List<Event>();
        public string Name { get; private set; }
        public float duration;
        public float Duration { get => duration; set => duration = value; }

        public Animation(string name, float duration)
        {
            Name = name ?? throw new ArgumentNullException("name");
            this.duration = duration;
        }

        /// <summary>Keys an event, keeping the events in time order.</summary>
        public void AddEvent(Event e)
        {
            int i = events.Count;
            while (i > 0 && events[i - 1].Time > e.Time) i--;
            events.Insert(i, e);
        }

        public IList<Event> Events => events.AsReadOnly();
        public override string ToString() => Name;
    }

    /// <summary>A bone of the setup pose: its offset from its parent.</summary>
    public class BoneData
    {
        public string Name { get; private set; }
        public BoneData Parent { get; private set; }
        public float X, Y;
        public BoneData(string name, BoneData parent) { Name = name; Parent = parent; }
    }

    public class Bone
    {
        public BoneData Data { get; private set; }
        public Bone Parent { get; private set; }
        public float X, Y;
        public Bone(BoneData data, Bone parent) { Data = data; Parent = parent; X = data.X; Y = data.Y; }
        /// <summary>Offset from the skeleton's origin: the bone's offsets added up its chain of parents.</summary>
        public float WorldX { get { float x = 0; for (Bone b = this; b != null; b = b.Parent) x += b.X; return x; } }
        public float WorldY { get { float y = 0; for (Bone b = this; b != null; b = b.Parent) y += b.Y; return y; } }
        public override string ToString() => Data.Name;
    }

    /// <summary>
    /// What a skeleton is made of: its bones, event kinds and animations. An animation asked for by a
    /// name the data does not describe is made on first use with the default length.
    /// </summary>
    public class SkeletonData
    {
        public const float DefaultAnimationDuration = 1f;
        public string Name;
        public float DefaultDuration = DefaultAnimationDuration;
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();
        public ExposedList<EventData> Events { get; } = new ExposedList<EventData>();
        public ExposedList<BoneData> Bones { get; } = new ExposedList<BoneData>();

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException("animationName");
            foreach (Animation a in Animations) if (a.Name == animationName) return a;
            var made = new Animation(animationName, DefaultDuration);
            Animations.Add(made);
            return made;
        }

        /// <summary>The animation only if the data has it.</summary>
        public Animation FindDefinedAnimation(string animationName)
        {
            foreach (Animation a in Animations) if (a.Name == animationName) return a;
            return null;
        }

        public EventData FindEvent(string eventName)
        {
            foreach (EventData e in Events) if (e.Name == eventName) return e;
            return null;
        }

        public BoneData FindBone(string boneName)
        {
            foreach (BoneData b in Bones) if (b.Name == boneName) return b;
            return null;
        }
    }

    /// <summary>Mix durations between pairs of animations, used to start a queued animation early.</summary>
    public class AnimationStateData
    {
        readonly Dictionary<(string, string), float> mixes = new Dictionary<(string, string), float>();
        public SkeletonData SkeletonData { get; private set; }
        public float DefaultMix;

        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData ?? throw new ArgumentNullException("skeletonData");
        }

        public void SetMix(string fromName, string toName, float duration)
        {
            mixes[(fromName, toName)] = duration;
        }
        public void SetMix(Animation from, Animation to, float duration) => SetMix(from.Name, to.Name, duration);

        public float GetMix(Animation from, Animation to)
        {
            if (from == null || to == null) return DefaultMix;
            return mixes.TryGetValue((from.Name, to.Name), out float d) ? d : DefaultMix;
        }
    }

    /// <summary>The skeleton's state: its colour and alpha, flips, and the time it has run.</summary>
    public class Skeleton
    {
        public SkeletonData Data { get; private set; }
        /// <summary>The same data, under the lower-case name some callers use.</summary>
        public SkeletonData data => Data;
        public ExposedList<Bone> Bones { get; } = new ExposedList<Bone>();
        public float R = 1f, G = 1f, B = 1f, A = 1f;
        public bool FlipX, FlipY;
        public float X, Y;
        public float Time;
        public string Skin { get; private set; }

        public Skeleton(SkeletonData data)
        {
            Data = data ?? throw new ArgumentNullException("data");
            var made = new Dictionary<BoneData, Bone>();
            foreach (BoneData bd in data.Bones)
            {
                Bone parent = bd.Parent != null && made.TryGetValue(bd.Parent, out Bone p) ? p : null;
                Bone b = new Bone(bd, parent);
                made[bd] = b;
                Bones.Add(b);
            }
        }

        public void Update(float delta) { Time += delta; }

        public Bone FindBone(string boneName)
        {
            foreach (Bone b in Bones) if (b.Data.Name == boneName) return b;
            return null;
        }

        public void SetSkin(string skinName) { Skin = skinName; }

        /// <summary>Bones back to their setup offsets.</summary>
        public void SetToSetupPose()
        {
            foreach (Bone b in Bones) { b.X = b.Data.X; b.Y = b.Data.Y; }
        }
        public void SetBonesToSetupPose() => SetToSetupPose();
    }

    /// <summary>One animation played, or queued, on a track.</summary>
    public class TrackEntry
    {
        internal TrackEntry next;
        internal bool ended;
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop;
        /// <summary>For a queued entry: seconds after the start of the entry before it when this one starts.</summary>
        public float Delay;
        /// <summary>Seconds played; a queued entry starts with the time its predecessor overran.</summary>
        public float Time;
        public float LastTime = -1f;
        public float TimeScale = 1f;
        public TrackEntry Next => next;
        public float EndTime => Animation.duration;
        public bool IsComplete => Time >= Animation.duration;

        public event AnimationState.StartEndDelegate Start;
        public event AnimationState.StartEndDelegate End;
        public event AnimationState.CompleteDelegate Complete;
        public event AnimationState.EventDelegate Event;

        internal void OnStart(AnimationState s) => Start?.Invoke(s, TrackIndex);
        internal void OnEnd(AnimationState s) => End?.Invoke(s, TrackIndex);
        internal void OnComplete(AnimationState s, int loopCount) => Complete?.Invoke(s, TrackIndex, loopCount);
        internal void OnEvent(AnimationState s, Event e) => Event?.Invoke(s, TrackIndex, e);

        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    /// <summary>
    /// The animation playing on each track and the ones queued after it. Update moves time on:
    /// keyed events fire as their time is passed, Complete fires at the end of each loop (or at the
    /// end of a one-shot), a queued entry takes over when its delay has passed, and a one-shot with
    /// nothing queued after it ends when it completes, leaving its track empty. Start and End are
    /// raised as entries take over and leave a track.
    /// </summary>
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event StartEndDelegate Start;
        public event StartEndDelegate End;
        public event CompleteDelegate Complete;
        public event EventDelegate Event;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public AnimationStateData Data { get; private set; }
        public float TimeScale = 1f;

        /// <summary>Loop iterations handled in one update at most, so a tiny animation can't stall a frame.</summary>
        const int MaxLoopsPerUpdate = 1000;

        public AnimationState(AnimationStateData data)
        {
            Data = data ?? throw new ArgumentNullException("data");
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            SetAnimation(trackIndex, Data.SkeletonData.FindAnimation(animationName), loop);

        /// <summary>Drops what was queued on the track and plays this animation from its start at once.</summary>
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException("animation");
            TrackEntry entry = new TrackEntry { Animation = animation, Loop = loop, TrackIndex = trackIndex };
            TrackEntry current = GetCurrent(trackIndex);
            if (current != null) current.next = null;
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) =>
            AddAnimation(trackIndex, Data.SkeletonData.FindAnimation(animationName), loop, delay);

        /// <summary>
        /// Queues an animation after the last one of the track. A delay of zero or less counts from
        /// the end of that last animation (less its mix into this one); a positive delay counts from
        /// its start. On an empty track the animation plays at once.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            if (animation == null) throw new ArgumentNullException("animation");
            TrackEntry entry = new TrackEntry { Animation = animation, Loop = loop, TrackIndex = trackIndex };
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null) last = last.next;
            if (delay <= 0f) delay += last.Animation.duration - Data.GetMix(last.Animation, animation);
            entry.Delay = Math.Max(0f, delay);
            last.next = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            current.next = null;
            // End is raised while the entry is still the track's, so handlers see what is ending.
            if (!current.ended) { current.ended = true; RaiseEnd(current, trackIndex); }
            if (tracks[trackIndex] == current) tracks[trackIndex] = null;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            tracks.Clear();
        }

        void SetCurrent(int index, TrackEntry entry)
        {
            while (tracks.Count <= index) tracks.Add(null);
            TrackEntry old = tracks[index];
            if (old != null && !old.ended)
            {
                // End is raised while the old entry is still the track's, so handlers see what is
                // ending. A handler that plays something else on the track wins over this entry.
                old.ended = true;
                RaiseEnd(old, index);
                if (tracks[index] != old) return;
            }
            tracks[index] = entry;
            entry.OnStart(this);
            if (tracks[index] != entry) return;
            Start?.Invoke(this, index);
        }

        void RaiseEnd(TrackEntry entry, int index)
        {
            entry.OnEnd(this);
            End?.Invoke(this, index);
        }

        /// <summary>Moves every track on by delta seconds (times this state's TimeScale).</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                float left = delta;
                int guard = 0;
                while (guard++ < 64)
                {
                    TrackEntry current = GetCurrent(i);
                    if (current == null) break;
                    left = Step(i, current, left);
                    if (left <= 0f || GetCurrent(i) == current) break;
                }
            }
        }

        /// <summary>
        /// Plays one entry for up to delta seconds. Returns the time left over when a queued entry
        /// took over, to be played by that entry; otherwise 0.
        /// </summary>
        float Step(int index, TrackEntry entry, float delta)
        {
            float d = entry.Animation.duration;
            float from = entry.Time;
            float to = from + delta * entry.TimeScale;
            TrackEntry next = entry.next;
            float switchAt = next != null ? Math.Max(next.Delay, 0f) : float.MaxValue;
            float until = Math.Min(to, switchAt);
            bool first = entry.LastTime < 0f;
            entry.LastTime = from;
            entry.Time = until;

            // Keyed events between the last time and now, in time order, loop by loop.
            if (entry.Animation.events.Count > 0 && !FireEvents(index, entry, from, until, first)) return 0f;

            // The end of a loop, or of a one-shot.
            if (d > 0f)
            {
                if (entry.Loop)
                {
                    int before = (int)Math.Floor(Math.Max(from, 0f) / d), after = (int)Math.Floor(until / d);
                    if (after > before && !RaiseComplete(index, entry, after)) return 0f;
                }
                else if (from < d && until >= d && !RaiseComplete(index, entry, 1)) return 0f;
            }
            else if (first || (!entry.Loop && from <= 0f && until > 0f))
            {
                if (!RaiseComplete(index, entry, 1)) return 0f;
            }

            if (next != null && entry.next == next && until >= switchAt)
            {
                float over = to - switchAt;
                entry.next = null;
                next.Time = 0f;
                SetCurrent(index, next);
                return GetCurrent(index) == next && entry.TimeScale > 0f ? Math.Max(over, 0f) / entry.TimeScale : 0f;
            }
            if (!entry.Loop && entry.next == null && until >= d && GetCurrent(index) == entry) ClearTrack(index);
            return 0f;
        }

        bool RaiseComplete(int index, TrackEntry entry, int loopCount)
        {
            entry.OnComplete(this, loopCount);
            if (GetCurrent(index) != entry) return false;
            Complete?.Invoke(this, index, loopCount);
            return GetCurrent(index) == entry;
        }

        /// <summary>Fires the events keyed in (from, to], or [from, to] on the first update. False if a handler replaced the entry.</summary>
        bool FireEvents(int index, TrackEntry entry, float from, float to, bool first)
        {
            Animation a = entry.Animation;
            float d = a.duration;
            if (!entry.Loop || d <= 0f)
            {
                foreach (Event e in a.events.ToArray())
                {
                    if (e.Time > d && d > 0f) continue;
                    if ((e.Time > from || (first && e.Time >= from)) && e.Time <= to)
                        if (!RaiseEvent(index, entry, e)) return false;
                }
                return true;
            }
            int startLoop = (int)Math.Floor(Math.Max(from, 0f) / d), endLoop = (int)Math.Floor(to / d);
            if (endLoop - startLoop > MaxLoopsPerUpdate) startLoop = endLoop - MaxLoopsPerUpdate;
            for (int loop = startLoop; loop <= endLoop; loop++)
            {
                float start = loop * d;
                foreach (Event e in a.events.ToArray())
                {
                    if (e.Time > d) continue;
                    float at = start + e.Time;
                    if ((at > from || (first && at >= from)) && at <= to)
                        if (!RaiseEvent(index, entry, e)) return false;
                }
            }
            return true;
        }

        bool RaiseEvent(int index, TrackEntry entry, Event e)
        {
            entry.OnEvent(this, e);
            if (GetCurrent(index) != entry) return false;
            Event?.Invoke(this, index, e);
            return GetCurrent(index) == entry;
        }

        /// <summary>Poses the skeleton: here only the time it has been played.</summary>
        public void Apply(Skeleton skeleton)
        {
            TrackEntry e = GetCurrent(0);
            if (e != null && skeleton != null) skeleton.Time = e.Time;
        }

        /// <summary>The names of the animations playing, track by track.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (TrackEntry e in tracks)
            {
                if (e == null) continue;
                if (sb.Length > 0) sb.Append(", ");
                sb.Append(e.ToString());
            }
            return sb.Length == 0 ? "<none>" : sb.ToString();
        }
    }
}
