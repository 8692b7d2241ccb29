/*
 * Poses the visual wheel from its collider, combining accumulated spin with the steer angle, and
 * spawns slipPrefab at the contact point when sideways slip exceeds 1.5.
 */
using UnityEngine;

public class WheelAlign : MonoBehaviour
{
    public WheelCollider wheelCollider;
    public GameObject slipPrefab;
    public float rotationValue;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = wheelCollider.transform.rotation *
        Quaternion.Euler(rotationValue, wheelCollider.steerAngle, 0);
        // rpm × 6 is degrees per second (360 / 60); for example, 100 rpm adds 600 degrees each
        // second.
        rotationValue += wheelCollider.rpm * 6 * Time.deltaTime;

        WheelHit CorrespondingCollisionHit;
        wheelCollider.GetGroundHit(out CorrespondingCollisionHit);
        if (Mathf.Abs(CorrespondingCollisionHit.sidewaysSlip) > 1.5 && slipPrefab)
            Instantiate(slipPrefab, CorrespondingCollisionHit.point, Quaternion.identity);
    }
}
