// Stand-in for Unity's UnityEngine.AudioSource: keeps clip, volume, pitch, loop, play state and time.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }

        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            m_Playing = true;
            time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            time = 0f;
        }

        /// <summary>
        /// Empty in this stub, so nothing plays and isPlaying stays unchanged; Unity plays the clip
        /// once.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }

        void OnEnable()
        {
            if (playOnAwake && clip != null && !m_Playing) Play();
        }

        void OnDisable() { Stop(); }

        void Update()
        {
            if (!m_Playing || AudioListener.pause) return;
            float length = clip != null ? clip.length : 0f;
            time += Time.deltaTime * pitch;
            if (time < length) return;
            if (loop && length > 0f) time %= length;
            else if (!loop) Stop();
        }
    }
}
