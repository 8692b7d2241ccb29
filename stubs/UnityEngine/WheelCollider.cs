// Stand-in for Unity's UnityEngine.WheelCollider: holds its values, drives its body plainly; the ground is found with a ray down the suspension.
namespace UnityEngine
{
    public sealed class WheelCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm { get; private set; }

        public override Bounds bounds
        {
            get { float d = radius * 2f; return BoxBounds(center, new Vector3(d, d, d)); }
        }

        // A plain drive in place of the tyre physics: the motor torque pushes the body along the wheel's heading
        // (the body's forward turned by the steer angle), the brake torque slows it.
        void FixedUpdate()
        {
            Rigidbody body = attachedRigidbody;
            if (body == null || body.isKinematic) return;
            Vector3 heading = Quaternion.AngleAxis(steerAngle, body.transform.up) * body.transform.forward;
            Vector3 v = body.velocity + heading * (motorTorque / radius / body.mass * Time.fixedDeltaTime);
            float brake = brakeTorque / radius / body.mass * Time.fixedDeltaTime;
            body.velocity = v.magnitude > brake ? v - v.normalized * brake : Vector3.zero;
        }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            Vector3 origin = transform.TransformPoint(center);
            foreach (RaycastHit h in Physics.RaycastAll(new Ray(origin, -transform.up), radius + suspensionDistance, Physics.DefaultRaycastLayers))
            {
                if (h.collider == this || h.collider.transform.IsChildOf(transform.root) && h.collider.attachedRigidbody == attachedRigidbody && attachedRigidbody != null) continue;
                hit.collider = h.collider;
                hit.point = h.point;
                hit.normal = h.normal;
                return true;
            }
            return false;
        }
    }
}
