// Stand-in for Unity's UnityEngine.WheelHit.
namespace UnityEngine
{
    public struct WheelHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float sidewaysSlip { get; set; }
    }
}
