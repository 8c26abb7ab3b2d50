// Stands in for spine-unity's SkeletonDataAsset (namespace Spine.Unity): the asset a SkeletonAnimation
// reads its skeleton data and mix settings from. Its data comes from a text resource
// Resources/Spine/<asset name>.txt (or .json) in the layout of Spine's JSON export, of which it reads
// the bones' setup offsets, the events, and per animation its keyed events and its length (an explicit
// "duration", else the latest key time of any of its timelines). Animations the text does not describe,
// or all of them when there is no text, last SkeletonData.DefaultAnimationDuration.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        /// <summary>The folder of Resources where skeleton texts are looked up by the asset's name.</summary>
        public const string ResourceFolder = "Spine/";

        public float defaultMix;
        SkeletonData skeletonData;
        AnimationStateData stateData;

        public SkeletonDataAsset() { }
        public SkeletonDataAsset(string name) { this.name = name; }

        public void Clear()
        {
            skeletonData = null;
            stateData = null;
        }

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData != null) return skeletonData;
            var data = new SkeletonData { Name = name };
            // Found in Resources by the asset's name. spine-unity's asset instead holds its
            // skeleton export and atlases in serialized fields.
            TextAsset text = string.IsNullOrEmpty(name) ? null : Resources.Load<TextAsset>(ResourceFolder + name);
            if (text != null)
            {
                try { Read(data, text.text); }
                catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
                {
                    if (!quiet) Debug.LogError("Skeleton data " + name + " can't be read: " + e.Message);
                }
            }
            skeletonData = data;
            return data;
        }

        public AnimationStateData GetAnimationStateData()
        {
            // Only defaultMix is applied. spine-unity's asset also sets the mix time for each pair
            // of animations it stores.
            if (stateData == null) stateData = new AnimationStateData(GetSkeletonData(false)) { DefaultMix = defaultMix };
            return stateData;
        }

        static void Read(SkeletonData data, string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            JsonElement root = doc.RootElement;
            if (root.TryGetProperty("bones", out JsonElement bones) && bones.ValueKind == JsonValueKind.Array)
                foreach (JsonElement b in bones.EnumerateArray())
                {
                    BoneData parent = b.TryGetProperty("parent", out JsonElement p) ? data.FindBone(p.GetString()) : null;
                    var bd = new BoneData(b.GetProperty("name").GetString(), parent);
                    // Only a bone's x and y are read. Rotation, scale and the rest of Spine's bone
                    // setup stay at their defaults in this stub.
                    bd.X = Number(b, "x", 0f);
                    bd.Y = Number(b, "y", 0f);
                    data.Bones.Add(bd);
                }
            if (root.TryGetProperty("events", out JsonElement events) && events.ValueKind == JsonValueKind.Object)
                foreach (JsonProperty e in events.EnumerateObject())
                    data.Events.Add(new EventData(e.Name)
                    {
                        Int = (int)Number(e.Value, "int", 0f),
                        Float = Number(e.Value, "float", 0f),
                        String = e.Value.TryGetProperty("string", out JsonElement s) ? s.GetString() : ""
                    });
            if (root.TryGetProperty("animations", out JsonElement animations) && animations.ValueKind == JsonValueKind.Object)
                foreach (JsonProperty a in animations.EnumerateObject())
                {
                    float latest = LatestTime(a.Value);
                    float duration = a.Value.TryGetProperty("duration", out JsonElement d) ? d.GetSingle()
                                   : latest > 0f ? latest : data.DefaultDuration;
                    var animation = new Animation(a.Name, duration);
                    if (a.Value.TryGetProperty("events", out JsonElement keys) && keys.ValueKind == JsonValueKind.Array)
                        foreach (JsonElement k in keys.EnumerateArray())
                        {
                            string eventName = k.GetProperty("name").GetString();
                            EventData ed = data.FindEvent(eventName);
                            if (ed == null) { ed = new EventData(eventName); data.Events.Add(ed); }
                            var ev = new Event(Number(k, "time", 0f), ed);
                            if (k.TryGetProperty("int", out JsonElement i)) ev.Int = i.GetInt32();
                            if (k.TryGetProperty("float", out JsonElement f)) ev.Float = f.GetSingle();
                            if (k.TryGetProperty("string", out JsonElement st)) ev.String = st.GetString();
                            animation.AddEvent(ev);
                        }
                    data.Animations.Add(animation);
                }
        }

        static float Number(JsonElement e, string key, float fallback) =>
            e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : fallback;

        /// <summary>The largest "time" of any key below an animation.</summary>
        static float LatestTime(JsonElement e)
        {
            float latest = 0f;
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        if (p.Name == "time" && p.Value.ValueKind == JsonValueKind.Number) latest = Math.Max(latest, p.Value.GetSingle());
                        else if (p.Name != "duration") latest = Math.Max(latest, LatestTime(p.Value));
                    }
                    break;
                case JsonValueKind.Array:
                    foreach (JsonElement x in e.EnumerateArray()) latest = Math.Max(latest, LatestTime(x));
                    break;
            }
            return latest;
        }
    }
}
