/*
 * Turns the object from mouse movement each frame: yaw, pitch, or both, chosen by axes and scaled
 * by the sensitivities. Pitch is clamped between minimumY and maximumY.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    public RotationAxes axes;
    private float rotationY;
    public float sensitivityX = 15.0F;
    public float sensitivityY = 15.0F;
    public float minimumX = -360.0F;
    public float maximumX = 360.0F;
    public float minimumY = -60.0F;
    public float maximumY = 60.0F;

    // Update is called once per frame
    void Update()
    {
        if (axes == RotationAxes.MouseXAndY)
        {
            float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;

            // Pitch is kept in rotationY instead of read back from localEulerAngles, whose x comes
            // back as 0..360, so the clamp to −60..60 works on signed values. It is negated so
            // that moving the mouse up tilts the view up.
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }
        else if (axes == RotationAxes.MouseX)
        {
            transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
        }
        else
        {
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Freezing rotation stops physics from turning the body, so only this script rotates it.
        if (rigidbody)
            rigidbody.freezeRotation = true;
    }
}
