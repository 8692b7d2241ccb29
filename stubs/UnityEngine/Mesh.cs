// Stand-in for Unity's UnityEngine.Mesh: holds its vertices.
namespace UnityEngine
{
    /// <summary>
    /// Keeps only vertices, unlike Unity's Mesh.
    /// </summary>
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        internal override Object CloneAsset()
        {
            Mesh m = (Mesh)base.CloneAsset();
            m.vertices = (Vector3[])vertices.Clone();
            return m;
        }
    }
}
