// Stand-in for Unity's UnityEngine.Rigidbody: holds its values; forces change velocity, which moves the transform each physics step.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public Vector3 centerOfMass { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force, ForceMode.Force); }

        // Each physics step it moves by its velocity, slowed by its drag (no gravity or collisions: there is no ground).
        void FixedUpdate()
        {
            if (isKinematic) return;
            velocity *= Mathf.Clamp01(1f - drag * Time.fixedDeltaTime);
            transform.position += velocity * Time.fixedDeltaTime;
        }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }
}
