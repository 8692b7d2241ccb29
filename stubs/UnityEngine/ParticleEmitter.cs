// Stand-in for Unity's legacy UnityEngine.ParticleEmitter: keeps its values and emit flag.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;

        public void Simulate(float deltaTime) { }
    }
}
