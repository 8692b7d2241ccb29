// Stand-in for Unity's UnityEngine.AnimationState: one clip's play state in an Animation.
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Serializable]
    public sealed class AnimationState
    {
        internal Animation m_Animation;
        internal float fadeTarget = -1f;
        internal float fadeSpeed;
        internal bool stopWhenFaded;
        internal bool fresh = true;
        internal readonly List<Transform> mixing = new List<Transform>();
        bool m_Enabled;

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value && !m_Enabled) fresh = true;
                m_Enabled = value;
            }
        }

        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : enabled && !fresh ? 1f : 0f; }
            set { time = value * length; }
        }

        public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }

        /// <summary>
        /// recursive is ignored in this stub, which records only mix; Unity with recursive true
        /// also mixes every child of mix.
        /// </summary>
        public void AddMixingTransform(Transform mix, bool recursive) { if (!mixing.Contains(mix)) mixing.Add(mix); }

        public void RemoveMixingTransform(Transform mix) { mixing.Remove(mix); }
    }
}
