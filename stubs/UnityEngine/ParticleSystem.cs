// Stand-in for Unity's UnityEngine.ParticleSystem: keeps its values and play state (no particles are simulated).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_Playing;
        bool m_Paused;
        bool m_AwakeDone;

        public float time { get; set; }
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public int maxParticles { get; set; } = 1000;
        public int particleCount { get; private set; }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            m_Playing = true;
            m_Paused = false;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Play(false);
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            m_Paused = false;
            time = 0f;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Stop(false);
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            m_Paused = true;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Pause(false);
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            particleCount = 0;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Clear(false);
        }

        public void Emit(int count) { particleCount = Mathf.Min(maxParticles, particleCount + count); }

        public void Simulate(float t) { time += t; }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            if (m_Playing || particleCount > 0) return true;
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
            if (playOnAwake && (!m_AwakeDone || !m_Playing)) Play(false);
            m_AwakeDone = true;
        }

        void OnDisable() { Stop(false); Clear(false); }

        void Update()
        {
            if (!m_Playing || m_Paused) return;
            time += Time.deltaTime * playbackSpeed;
            if (!loop && time >= duration) Stop(false);
        }
    }
}
