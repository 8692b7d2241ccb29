// Stand-in for Unity's UnityEngine.AnimationClip: a length, a wrap mode and events; a clip no art gives has length 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        float m_Length;

        public AnimationClip() { }

        public float length { get { return m_Length; } }
        public WrapMode wrapMode { get; set; }

        public void AddEvent(AnimationEvent evt)
        {
            m_Events.Add(evt);
            m_Events.Sort((a, b) => a.time.CompareTo(b.time));
            if (evt.time > m_Length) m_Length = evt.time;
        }
    }
}
