// Stand-in for Unity's legacy UnityEngine.ParticleEmitter: keeps its values and emit flag.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public Vector3 worldVelocity { get; set; }
        public Vector3 localVelocity { get; set; }
        public int particleCount { get; private set; }

        public void Emit() { particleCount++; }
        public void Emit(int count) { particleCount += count; }
        public void ClearParticles() { particleCount = 0; }
        public void Simulate(float deltaTime) { }
    }
}
