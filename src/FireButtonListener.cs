/*
 * Turns fire-button presses, fire-button drags and the F and R keys into calls on the
 * FireButtonHandler on the same GameObject. isPressed holds the wanted hold state, set from button
 * or key. Update calls PressDown on every frame of a hold unless weapons are switching. pressing
 * makes sure a release sends exactly one PressUp.
 */
using UnityEngine;

public class FireButtonListener : SingletonMonoBehaviour<FireButtonListener> {
    private FireButtonHandler fireButtonHandler;

    private bool isPressed = false;
    /// <summary>
    /// True once PressDown has been sent and the matching PressUp has not yet been sent.
    /// </summary>
    private bool pressing = false;

    private UIEventListener bgl;
	public bool isShooted = false;

    /// <summary>
    /// Set true only around the Rotate call below. DragCamera skips its own rotation while this is
    /// true.
    /// </summary>
    public static bool isDragging = false;

    protected override void Awake() {
        base.Awake();

        SingletonMonoBehaviour<FireButtonListener>._instance = this;
        bgl = UIEventListener.Get(gameObject);

        bgl.onPress += OnPressDownBtnFire;
        fireButtonHandler = gameObject.GetComponent<FireButtonHandler>();
    }

    private void Start() {
         // Assigned with = rather than +=, so it replaces any onDrag handler already on the
         // listener.
         bgl.onDrag = OnButtonFireDrag;
    }

    void OnButtonFireDrag(GameObject go, Vector2 delta) {
        if (SingletonMonoBehaviour<PlayerMotor>.Instance != null) {
            isDragging = true;
            SingletonMonoBehaviour<PlayerMotor>.Instance.Rotate(delta);
            isDragging = false;
        }
    }


    public void Update() {
        if (SingletonMonoBehaviour<PlayerDecor>.Instance == null) {
            return;
        }

        if (Input.GetKeyDown(KeyCode.F) && !SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching) {
            isPressed = true;
        }

        if (Input.GetKeyUp(KeyCode.F)) {
            isPressed = false;
        }

        // R drops the hold, so this frame's else branch sends PressUp, and then starts a reload.
        if (Input.GetKeyDown(KeyCode.R)) {
            isPressed = false;

            if (!fireButtonHandler.isReload) {
                fireButtonHandler.Reload();
            }
        }

        if (isPressed) {
            if (!SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching) {
                pressing = true;
                fireButtonHandler.PressDown();
            }
        }
        else {
            if (pressing) {
                pressing = false;
                // idle is false for pistols, so releasing a pistol queues no idle animation.
                fireButtonHandler.PressUp(!SingletonMonoBehaviour<PlayerDecor>.Instance.IsPistol);
            }
        }
    }

    /// <summary>
    /// Sends any owed PressUp at once instead of waiting for the next Update.
    /// </summary>
    public void StopFire(bool smoke) {
        isPressed = false;

        if (pressing) {
            pressing = false;

			fireButtonHandler.PressUp(!SingletonMonoBehaviour<PlayerDecor>.Instance.IsPistol);
			}
    }

    /// <summary>
    /// A press during a weapon switch is ignored. A release always clears the hold and tells
    /// PlayerMotor.
    /// </summary>
    protected void OnPressDownBtnFire(GameObject go, bool isPressed) {
        if (isPressed) {
            isShooted = false;

            if (!SingletonMonoBehaviour<PlayerDecor>.Instance.IsSwitching) {
                this.isPressed = isPressed;
            }
        }
        else {
            this.isPressed = isPressed;

            SingletonMonoBehaviour<PlayerMotor>.Instance.OnPressUp();
        }
    }

    /// <summary>
    /// 将PressDown状态强制关闭
    /// </summary>
    public void StopPress() {
        isPressed = false;
    }

    public void AimZoomValueChange(float value) {
        fireButtonHandler.OnAimZoomChange(value);
    }
}
