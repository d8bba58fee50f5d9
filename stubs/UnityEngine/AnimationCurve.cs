// Stand-in for UnityEngine's AnimationCurve, Keyframe and Gradient (the Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        float m_In, m_Out;
        internal bool hasTangents;
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get { return m_In; } set { m_In = value; hasTangents = true; } }
        public float outTangent { get { return m_Out; } set { m_Out = value; hasTangents = true; } }
        /// <summary>
        /// A key made with this constructor has no tangents, and where its neighbour has none
        /// either, the segment between them is a straight line. Unity's constructor sets both
        /// tangents to 0 and evaluates the segment as a flat-ended Hermite ease.
        /// </summary>
        public Keyframe(float time, float value) { this.time = time; this.value = value; m_In = m_Out = 0; hasTangents = false; }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this(time, value) { m_In = inTangent; m_Out = outTangent; hasTangents = true; }
    }

    // Evaluates between keys: Hermite with the keys' tangents where they were given, else linear; clamped outside.
    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> k = new List<Keyframe>();
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get { return k.ToArray(); } set { k = (value ?? new Keyframe[0]).OrderBy(x => x.time).ToList(); } }
        public int length => k.Count;
        /// <summary>
        /// Unity computes smooth tangents for a key added by time and value. This stub adds the key
        /// with no tangents, so it joins neighbours that have no tangents by straight lines.
        /// </summary>
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            if (k.Any(x => x.time == key.time)) return -1;
            int i = k.FindIndex(x => x.time > key.time);
            if (i < 0) i = k.Count;
            k.Insert(i, key);
            return i;
        }
        public float Evaluate(float t)
        {
            if (k.Count == 0) return 0;
            if (t <= k[0].time) return k[0].value;
            if (t >= k[k.Count - 1].time) return k[k.Count - 1].value;
            int i = k.FindIndex(x => x.time > t);
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time, s = (t - a.time) / dt;
            if (!a.hasTangents && !b.hasTangents) return a.value + (b.value - a.value) * s;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, t), new Keyframe(timeEnd, valueEnd, t, 0));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart, 0, 0), new Keyframe(timeEnd, valueEnd, 0, 0));
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    // A new Gradient is white and opaque, as in Unity; Evaluate blends linearly between keys, clamped outside.
    [Serializable]
    public class Gradient
    {
        GradientColorKey[] ck = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        GradientAlphaKey[] ak = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public GradientColorKey[] colorKeys { get { return (GradientColorKey[])ck.Clone(); } set { ck = value.OrderBy(x => x.time).ToArray(); } }
        public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])ak.Clone(); } set { ak = value.OrderBy(x => x.time).ToArray(); } }
        public Color Evaluate(float time)
        {
            Color c = Blend(ck.Select(x => (x.time, (Vector4)x.color)).ToArray(), time);
            c.a = Blend(ak.Select(x => (x.time, new Vector4(x.alpha, 0, 0, 0))).ToArray(), time).x;
            return c;
        }
        static Vector4 Blend((float t, Vector4 v)[] keys, float t)
        {
            if (keys.Length == 0) return Vector4.one;
            if (t <= keys[0].t) return keys[0].v;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].t) return keys[i - 1].v + (keys[i].v - keys[i - 1].v) * ((t - keys[i - 1].t) / (keys[i].t - keys[i - 1].t));
            return keys[keys.Length - 1].v;
        }
    }
}
