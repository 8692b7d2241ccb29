// Stand-in for Unity's UnityEngine.BoxCollider.
namespace UnityEngine
{
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds { get { return BoxBounds(center, size); } }
    }
}
