// Stand-in for Unity's UnityEngine.AnimationCurve and UnityEngine.Keyframe: plain math, no engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        float m_time, m_value, m_inTangent, m_outTangent;
        int m_tangentMode;

        public Keyframe(float time, float value)
        {
            m_time = time; m_value = value; m_inTangent = 0f; m_outTangent = 0f; m_tangentMode = 0;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_time = time; m_value = value; m_inTangent = inTangent; m_outTangent = outTangent; m_tangentMode = 0;
        }

        public float time { get { return m_time; } set { m_time = value; } }
        public float value { get { return m_value; } set { m_value = value; } }
        public float inTangent { get { return m_inTangent; } set { m_inTangent = value; } }
        public float outTangent { get { return m_outTangent; } set { m_outTangent = value; } }
    }

    public class AnimationCurve
    {
        List<Keyframe> m_keys = new List<Keyframe>();

        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_keys.ToArray(); }
            set
            {
                m_keys = value == null ? new List<Keyframe>() : new List<Keyframe>(value);
                SortKeys();
            }
        }

        void SortKeys()
        {
            // Stable sort by time.
            var indexed = new List<KeyValuePair<int, Keyframe>>();
            for (int i = 0; i < m_keys.Count; i++) indexed.Add(new KeyValuePair<int, Keyframe>(i, m_keys[i]));
            indexed.Sort((a, b) =>
            {
                int c = a.Value.time.CompareTo(b.Value.time);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            m_keys.Clear();
            foreach (var kv in indexed) m_keys.Add(kv.Value);
        }

        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_keys[0].value;

            Keyframe first = m_keys[0], last = m_keys[n - 1];
            float start = first.time, end = last.time, span = end - start;

            if (time < start)
            {
                if (span > 0f && preWrapMode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, span);
                else if (span > 0f && preWrapMode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, span);
                else return first.value;
            }
            else if (time > end)
            {
                if (span > 0f && postWrapMode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, span);
                else if (span > 0f && postWrapMode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, span);
                else return last.value;
            }

            int lo = 0, hi = n - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) >> 1;
                if (m_keys[mid].time <= time) lo = mid; else hi = mid;
            }
            return Hermite(m_keys[lo], m_keys[hi], time);
        }

        static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float m0 = k0.outTangent, m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1) || float.IsNaN(m0) || float.IsNaN(m1)) return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float dt = timeEnd - timeStart;
            float slope = dt != 0f ? (valueEnd - valueStart) / dt : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
