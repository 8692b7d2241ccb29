// Stand-in for Unity's UnityEngine.AnimationCurve (Hermite interpolation between keys).
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();
        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys) { if (keys != null) { m_Keys.AddRange(keys); Sort(); } }
        public AnimationCurve() { }

        void Sort() { m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            Keyframe first = m_Keys[0], last = m_Keys[n - 1];
            float span = last.time - first.time;
            if (time < first.time)
            {
                if (preWrapMode == WrapMode.Loop && span > 0f) time = first.time + Mathf.Repeat(time - first.time, span);
                else if (preWrapMode == WrapMode.PingPong && span > 0f) time = first.time + Mathf.PingPong(time - first.time, span);
                else return first.value;
            }
            else if (time > last.time)
            {
                if (postWrapMode == WrapMode.Loop && span > 0f) time = first.time + Mathf.Repeat(time - first.time, span);
                else if (postWrapMode == WrapMode.PingPong && span > 0f) time = first.time + Mathf.PingPong(time - first.time, span);
                else return last.value;
            }
            for (int i = 0; i < n - 1; i++)
            {
                Keyframe a = m_Keys[i], b = m_Keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt;
                if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
                float t2 = t * t, t3 = t2 * t;
                float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
                return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
            }
            return last.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}
