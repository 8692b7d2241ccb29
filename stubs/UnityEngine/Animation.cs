// Stand-in for Unity's legacy UnityEngine.Animation: named clip states that play, stop and cross-fade over time and fire clip events.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Animation also has Blend, PlayQueued, Rewind and Sample, which this stub lacks.
    /// </summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        public AnimationState this[string name] { get { return GetState(name); } }

        AnimationState GetState(string name)
        {
            foreach (AnimationState s in m_States)
                if (s.name == name) return s;
            // An unknown name gives null, as in Unity, except on a placeholder object, where an
            // empty clip state is made for that name.
            if (gameObject == null || !gameObject.placeholder || string.IsNullOrEmpty(name)) return null;
            AnimationClip blank = new AnimationClip();
            blank.name = name;
            return AddState(blank, name);
        }

        AnimationState AddState(AnimationClip c, string name)
        {
            AnimationState s = new AnimationState();
            s.m_Animation = this;
            s.clip = c;
            s.name = name;
            m_States.Add(s);
            return s;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.enabled) return true;
                return false;
            }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = GetState(name);
            return s != null ? s.clip : null;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode) { return clip != null && Play(DefaultName(), mode); }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = GetState(animation);
            if (s == null) return false;
            foreach (AnimationState o in m_States)
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) StopState(o);
            s.enabled = true;
            s.weight = 1f;
            s.fadeTarget = -1f;
            return true;
        }

        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            AnimationState s = GetState(animation);
            if (s == null) return;
            foreach (AnimationState o in m_States)
                if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) Fade(o, 0f, fadeLength, true);
            if (!s.enabled)
            {
                s.weight = 0f;
                s.enabled = true;
            }
            Fade(s, 1f, fadeLength, false);
        }

        static void Fade(AnimationState s, float target, float length, bool stop)
        {
            if (length <= 0f)
            {
                s.weight = target;
                s.fadeTarget = -1f;
                if (stop && target <= 0f) StopState(s);
                return;
            }
            s.fadeTarget = target;
            s.fadeSpeed = Mathf.Abs(target - s.weight) / length;
            s.stopWhenFaded = stop;
        }

        public void Stop() { foreach (AnimationState s in m_States) StopState(s); }

        public void Stop(string name)
        {
            foreach (AnimationState s in m_States)
                if (s.name == name) StopState(s);
        }

        static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
            s.fadeTarget = -1f;
        }

        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

        string DefaultName()
        {
            foreach (AnimationState s in m_States)
                if (s.clip == clip) return s.name;
            AddState(clip, clip.name);
            return clip.name;
        }

        void Awake()
        {
            if (clip != null) DefaultName();
        }

        void OnEnable()
        {
            if (playAutomatically && clip != null && !isPlaying) Play();
        }

        /// <summary>
        /// Only times, weights and events advance here; no clip curve is ever sampled, so nothing
        /// on the object moves, unlike Unity.
        /// </summary>
        void Update()
        {
            foreach (AnimationState s in m_States.ToArray())
            {
                if (!s.enabled) continue;
                if (s.fadeTarget >= 0f)
                {
                    s.weight = Mathf.MoveTowards(s.weight, s.fadeTarget, s.fadeSpeed * Time.deltaTime);
                    if (s.weight == s.fadeTarget)
                    {
                        s.fadeTarget = -1f;
                        if (s.stopWhenFaded && s.weight <= 0f)
                        {
                            StopState(s);
                            continue;
                        }
                    }
                }
                Advance(s, Time.deltaTime * s.speed);
            }
        }

        void Advance(AnimationState s, float delta)
        {
            float length = s.length;
            float from = s.time, to = s.time + delta;
            bool first = s.fresh;
            s.fresh = false;
            WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip != null && s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
            // PingPong is timed like Loop here, always moving forward through the clip, while
            // Unity plays every other cycle backwards.
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
            {
                if (length <= 0f)
                {
                    if (first) FireEvents(s, 0f, 0f, true);
                    s.time = to;
                    return;
                }
                float t = from;
                bool inclusive = first;
                for (int guard = 0; guard < 1000; guard++)
                {
                    float cycleStart = Mathf.Floor(t / length) * length;
                    if (to < cycleStart + length)
                    {
                        FireEvents(s, t - cycleStart, to - cycleStart, inclusive);
                        break;
                    }
                    FireEvents(s, t - cycleStart, length, inclusive);
                    if (!s.enabled) return;
                    t = cycleStart + length;
                    inclusive = true;
                }
                s.time = to;
                return;
            }
            FireEvents(s, from, Mathf.Min(to, length), first);
            if (to < length)
            {
                s.time = to;
                return;
            }
            if (mode == WrapMode.ClampForever) s.time = length;
            else StopState(s);
        }

        void FireEvents(AnimationState s, float from, float to, bool inclusiveFrom)
        {
            if (s.clip == null) return;
            foreach (AnimationEvent e in s.clip.m_Events.ToArray())
                if ((e.time > from || inclusiveFrom && e.time == from) && e.time <= to) Fire(s, e);
        }

        void Fire(AnimationState s, AnimationEvent e)
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            e.animationState = s;
            bool received = false;
            foreach (Component c in gameObject.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = EngineLoop.FindMethod(c.GetType(), e.functionName, 1);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length > 1) continue;
                object arg = null;
                if (ps.Length == 1)
                {
                    System.Type pt = ps[0].ParameterType;
                    if (pt == typeof(AnimationEvent)) arg = e;
                    else if (pt == typeof(string)) arg = e.stringParameter;
                    else if (pt == typeof(float)) arg = e.floatParameter;
                    else if (pt == typeof(int)) arg = e.intParameter;
                    else arg = e.objectReferenceParameter;
                }
                received = true;
                object r = EngineLoop.Invoke(c, m, arg);
                if (r is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
            }
            if (!received && e.messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!");
        }
    }
}
