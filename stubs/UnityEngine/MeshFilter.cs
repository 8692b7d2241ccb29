// Stand-in for Unity's UnityEngine.MeshFilter.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = sharedMesh != null ? (Mesh)sharedMesh.CloneAsset() : new Mesh();
                return m_Mesh;
            }
            set { m_Mesh = value; sharedMesh = value; }
        }
    }
}
