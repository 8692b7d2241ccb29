// Stand-in for Unity's UnityEngine.Collider: world bounds for the physics queries.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public virtual Bounds bounds { get { return BoxBounds(Vector3.zero, Vector3.one); } }

        // Axis-aligned world bounds of a local box.
        internal Bounds BoxBounds(Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
            return b;
        }
    }
}
