using System.Collections;
using UnityEngine;

/// <summary>
/// Camera height of the player: crouching lowers it, walking bobs it.
/// </summary>
public class PlayerMovementEffect : SingletonMonoBehaviour<PlayerMovementEffect>
{
    public float crouchDepth = 0.8f;
    public float crouchDuration = 0.3f;
    public float bobAmplitude = 0.04f;
    /// <summary>
    /// Radians per second of the walking bob.
    /// </summary>
    public float bobSpeed = 10f;

    /// <summary>
    /// Called when a crouch or stand has finished.
    /// </summary>
    public EventDelegate.Callback standOrCrouchFinished;

    private bool isCrouched = false;
    private bool isChanging = false;
    private bool isMoving = false;
    private float crouchOffset = 0;
    private float bobTime = 0;
    private float standY;
    private Transform cameraContainer;

    public bool IsCrouched
    {
        get { return isCrouched; }
    }

    void Start()
    {
        cameraContainer = transform.Find("SceneCameraContainer");
        standY = cameraContainer.localPosition.y;
    }

    /// <summary>
    /// Crouches when standing and stands when crouched; ignored while changing or jumping.
    /// </summary>
    public void Crouch()
    {
        if (isChanging || SingletonMonoBehaviour<PlayerMotor>.Instance.IsJumping)
        {
            return;
        }
        StartCoroutine(ChangeHeightC(!isCrouched));
    }

    IEnumerator ChangeHeightC(bool crouch)
    {
        isChanging = true;
        float from = crouchOffset;
        float to = crouch ? -crouchDepth : 0;
        float t = 0;
        while (t < crouchDuration)
        {
            t += Time.deltaTime;
            crouchOffset = Mathf.Lerp(from, to, t / crouchDuration);
            yield return null;
        }
        crouchOffset = to;
        isCrouched = crouch;
        isChanging = false;

        if (standOrCrouchFinished != null)
        {
            standOrCrouchFinished();
        }
    }

    public void Moving()
    {
        isMoving = true;
    }

    public void StopMoving()
    {
        isMoving = false;
        bobTime = 0;
    }

    void Update()
    {
        if (isMoving)
        {
            bobTime += Time.deltaTime;
        }
        Vector3 pos = cameraContainer.localPosition;
        pos.y = standY + crouchOffset + Mathf.Sin(bobTime * bobSpeed) * bobAmplitude;
        cameraContainer.localPosition = pos;
    }
}
