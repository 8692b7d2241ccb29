using UnityEngine;

/// <summary>
/// Turns the player by drags (yaw on the player, pitch on its camera container), walks it through
/// its CharacterController by the joystick and jumps.
/// </summary>
public class PlayerMotor : SingletonMonoBehaviour<PlayerMotor>
{
    /// <summary>
    /// The sensitivity a new player starts with, set at boot per release.
    /// </summary>
    public static float defaultSensitive = 0.82f;

    /// <summary>
    /// Degrees turned by a drag over the screen's height, at sensitivity factor 1.
    /// </summary>
    public float rotateSpeed = 120f;
    public float minPitch = -60f;
    public float maxPitch = 60f;
    /// <summary>
    /// Share of the pending turn done per second while a finger holds the view.
    /// </summary>
    public float rotateSmooth = 15f;

    /// <summary>
    /// Metres per second with the stick fully out (input of length GlobalConfig.maxMoveSpeed).
    /// </summary>
    public float moveSpeed = 4f;
    public float jumpSpeed = 4f;
    public float gravity = 9.8f;

    private bool canMove = true;
    private bool isJumping = false;
    private float jumpVelocity;
    private float jumpHeight;
    private Vector2 moveInput;

    private bool isPressing = false;
    private float pitch;
    private float pendingYaw;
    private float pendingPitch;
    private float initFov;

    private Transform cameraContainer;
    private CharacterController characterController;

    public CharacterController CharacterController
    {
        get
        {
            if (characterController == null)
            {
                characterController = GetComponent<CharacterController>();
            }
            return characterController;
        }
    }

    public bool CanMove
    {
        get { return canMove; }
        set
        {
            canMove = value;
            if (!canMove)
            {
                ResetMove();
            }
        }
    }

    public bool IsJumping
    {
        get { return isJumping; }
    }

    private Transform CameraContainer
    {
        get
        {
            if (cameraContainer == null)
            {
                cameraContainer = transform.Find("SceneCameraContainer");
            }
            return cameraContainer;
        }
    }

    public void LoadFinished()
    {
        initFov = SingletonMonoBehaviour<GlobalReference>.Instance.camScene.fov;
        // Made now so that its sensitivity is read before the first drag.
        SettingManager sm = SettingManager.Instance;
    }

    /// <summary>
    /// Faces the player along euler: yaw on the player, pitch on the camera, no roll.
    /// </summary>
    public void ResetRotation(Vector3 euler)
    {
        pendingYaw = pendingPitch = 0;
        transform.eulerAngles = new Vector3(0, euler.y, 0);
        pitch = Mathf.Clamp(-Mathf.DeltaAngle(0, euler.x), minPitch, maxPitch);
        ApplyPitch();
    }

    /// <summary>
    /// A drag of delta pixels: right turns right, up looks up. Zoomed in, it turns less.
    /// </summary>
    public void Rotate(Vector2 delta)
    {
        float factor = rotateSpeed / Screen.height * SettingManager.Instance.sentiveFactor;
        if (initFov > 0)
        {
            factor *= SingletonMonoBehaviour<GlobalReference>.Instance.camScene.fov / initFov;
        }
        pendingYaw += delta.x * factor;
        pendingPitch += delta.y * factor;
    }

    /// <summary>
    /// A finger on the view stops what is left of the last turn.
    /// </summary>
    public void OnPressDown()
    {
        isPressing = true;
        pendingYaw = pendingPitch = 0;
    }

    /// <summary>
    /// Once the finger leaves, the rest of the turn is done at once.
    /// </summary>
    public void OnPressUp()
    {
        isPressing = false;
    }

    /// <summary>
    /// Drops the turn not done yet.
    /// </summary>
    public void CloseRotate()
    {
        isPressing = false;
        pendingYaw = pendingPitch = 0;
    }

    /// <summary>
    /// Joystick input for this frame, x sideways and y forward; calls in one frame add up.
    /// </summary>
    public void Move(float x, float y)
    {
        if (!canMove)
        {
            return;
        }
        moveInput.x += x;
        moveInput.y += y;
    }

    public void ResetMove()
    {
        moveInput = Vector2.zero;
    }

    public void Jump()
    {
        if (!canMove || isJumping)
        {
            return;
        }
        isJumping = true;
        jumpVelocity = jumpSpeed;
        jumpHeight = 0;
    }

    void Update()
    {
        UpdateRotation();
        UpdateMove();
    }

    private void UpdateRotation()
    {
        if (pendingYaw == 0 && pendingPitch == 0)
        {
            return;
        }

        float share = isPressing ? Mathf.Min(1f, rotateSmooth * Time.deltaTime) : 1f;
        float yaw = pendingYaw * share;
        float dPitch = pendingPitch * share;
        pendingYaw -= yaw;
        pendingPitch -= dPitch;

        transform.Rotate(0, yaw, 0);
        pitch = Mathf.Clamp(pitch + dPitch, minPitch, maxPitch);
        ApplyPitch();
    }

    private void ApplyPitch()
    {
        if (CameraContainer != null)
        {
            Vector3 euler = CameraContainer.localEulerAngles;
            CameraContainer.localEulerAngles = new Vector3(-pitch, euler.y, euler.z);
        }
    }

    private void UpdateMove()
    {
        float speed = moveSpeed / PrefabSingleton<GlobalConfig>.Instance.maxMoveSpeed;
        Vector3 motion = (transform.right * moveInput.x + transform.forward * moveInput.y) * speed;
        motion.y = 0;
        motion *= Time.deltaTime;
        moveInput = Vector2.zero;

        if (isJumping)
        {
            jumpVelocity -= gravity * Time.deltaTime;
            float rise = jumpVelocity * Time.deltaTime;
            // Lands back at the height it left from.
            if (jumpHeight + rise <= 0)
            {
                rise = -jumpHeight;
                isJumping = false;
            }
            jumpHeight += rise;
            motion.y = rise;
        }

        if (motion != Vector3.zero && CharacterController != null && CharacterController.enabled)
        {
            CharacterController.Move(motion);
        }
    }
}
