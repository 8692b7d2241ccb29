// Stand-in for Unity's UnityEngine.ParticleSystemRenderer: holds its values.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }
}
