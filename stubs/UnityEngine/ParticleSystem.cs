// Stand-in for Unity's UnityEngine.ParticleSystem: keeps its values and play state (no particles are simulated).
namespace UnityEngine
{
    /// <summary>
    /// No particles exist, so IsAlive only tracks the playing flag and turns false the moment Stop
    /// runs, where Unity's stays true until emitted particles die out.
    /// </summary>
    public class ParticleSystem : Component
    {
        bool m_Playing;

        public float time { get; set; }
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public bool enableEmission { get; set; } = true;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public float playbackSpeed { get; set; } = 1f;

        public bool isPlaying { get { return m_Playing; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            m_Playing = true;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Play(false);
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            time = 0f;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Stop(false);
        }

        public bool IsAlive(bool withChildren)
        {
            if (m_Playing) return true;
            if (withChildren) foreach (ParticleSystem ps in Children()) if (ps.IsAlive(false)) return true;
            return false;
        }

        ParticleSystem[] Children()
        {
            ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
            return System.Array.FindAll(all, ps => ps != this);
        }

        void OnEnable()
        {
            if (playOnAwake) Play(false);
        }

        void OnDisable() { Stop(false); }

        void Update()
        {
            if (!m_Playing) return;
            time += Time.deltaTime * playbackSpeed;
            if (!loop && time >= duration) Stop(false);
        }
    }
}
