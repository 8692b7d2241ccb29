using UnityEngine;

/// <summary>
/// Rotates the minimap marker to match the heading of rotateTarget.
/// </summary>
public class MapPlayer : MonoBehaviour
{
    public Transform rotateTarget;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (rotateTarget != null)
        {
            Vector3 angle = transform.eulerAngles;
            // Yaw is negated so a clockwise turn in the world shows as clockwise on the map; a
            // heading of 90 gives a z of -90.
            angle.z = -rotateTarget.eulerAngles.y;
            transform.eulerAngles = angle;
        }
    }
}
