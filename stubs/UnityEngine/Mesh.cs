// Stand-in for Unity's UnityEngine.Mesh: holds its arrays.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds();
                Bounds b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices) b.Encapsulate(v);
                return b;
            }
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            triangles = new int[0];
        }

        public void RecalculateBounds() { }
        public void RecalculateNormals() { }

        internal override Object CloneAsset()
        {
            Mesh m = (Mesh)base.CloneAsset();
            m.vertices = (Vector3[])vertices.Clone();
            m.normals = (Vector3[])normals.Clone();
            m.uv = (Vector2[])uv.Clone();
            m.colors = (Color[])colors.Clone();
            m.triangles = (int[])triangles.Clone();
            return m;
        }
    }
}
