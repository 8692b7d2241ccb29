/*
 * Each physics step, this measures how far each wheel's suspension hangs below its collider and
 * pushes the body up on the more compressed side and down on the other. The push is proportional
 * to the difference, so the car leans less in turns.
 */
using UnityEngine;

public class AntirollBar : MonoBehaviour
{
    public WheelCollider leftWheel;
    public WheelCollider rightWheel;
    public float antiRoll = 5000.0F;

    // Use this for initialization
    void Start()
    {

    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        WheelHit hit;
        float travelL = 1.0F;
        float travelR = 1.0F;

        bool groundedL = leftWheel.GetGroundHit(out hit);
        if (groundedL)
            travelL = (-leftWheel.transform.InverseTransformPoint(hit.point).y - leftWheel.radius) / leftWheel.suspensionDistance;

        bool groundedR = rightWheel.GetGroundHit(out hit);
        
        if (groundedR)
            travelR = (-rightWheel.transform.InverseTransformPoint(hit.point).y - rightWheel.radius) / rightWheel.suspensionDistance;

        // Travel is the wheel's drop as a fraction of suspensionDistance, and an airborne wheel
        // counts as 1. With left 0.3 and right 0.7 the force is (0.3 − 0.7) × 5000 = −2000, which
        // lifts the left corner by 2000 and pushes the right down by 2000.
        float antiRollForce = (travelL - travelR) * antiRoll;

        if (groundedL)//apply force to left wheel
        {
            rigidbody.AddForceAtPosition(leftWheel.transform.up * -antiRollForce,
               leftWheel.transform.position);
        }
        if (groundedR)//apply force to right wheel
        {
            rigidbody.AddForceAtPosition(rightWheel.transform.up * antiRollForce,
               rightWheel.transform.position);
        }
    }
}
