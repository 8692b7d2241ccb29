// Stand-in for Unity's UnityEngine.AudioSource: keeps clip, volume, pitch, loop, play state and time.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        bool m_Paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            m_Playing = true;
            m_Paused = false;
            time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            time = 0f;
        }

        public void Pause() { m_Paused = true; }

        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

        void OnEnable()
        {
            if (playOnAwake && clip != null && !m_Playing) Play();
        }

        void OnDisable() { Stop(); }

        void Update()
        {
            if (!m_Playing || m_Paused || AudioListener.pause) return;
            float length = clip != null ? clip.length : 0f;
            time += Time.deltaTime * pitch;
            if (time < length) return;
            if (loop && length > 0f) time %= length;
            else if (!loop) Stop();
        }
    }
}
