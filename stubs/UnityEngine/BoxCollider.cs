// Stand-in for Unity's UnityEngine.BoxCollider.
namespace UnityEngine
{
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }

        public override Bounds bounds { get { return BoxBounds(center, size); } }
    }
}
