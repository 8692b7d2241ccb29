// Stand-in for Unity's UnityEngine.CharacterController: Move moves the transform; it always stands on ground.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }

        public override Bounds bounds
        {
            get
            {
                float d = radius * 2f;
                return BoxBounds(center, new Vector3(d, Mathf.Max(height, d), d));
            }
        }

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.Below;
        }
    }
}
