/*
 * Sends drags and presses on this object's UI to the player's PlayerMotor. Drags rotate the view
 * unless FireButtonListener.isDragging is set, and press state goes to OnPressDown or OnPressUp.
 */
using UnityEngine;

public class DragCamera : MonoBehaviour {
    private PlayerMotor motor;

    private void Start() {
        UIEventListener uiEventListener = UIEventListener.Get(gameObject);

        uiEventListener.onDrag += OnDragBackground;
        uiEventListener.onPress += OnPressBackground;
    }

    private void Update() {

    }

    /// <summary>
    /// Finds the motor on GlobalReference's player the first time and keeps it. If the player has
    /// no PlayerMotor, it returns null and tries again on the next call.
    /// </summary>
    private PlayerMotor GetMotor() {
        if (motor == null) {
            motor = SingletonMonoBehaviour<GlobalReference>.Instance.player.GetComponent<PlayerMotor>();
        }

        return motor;
    }

    void OnDragBackground(GameObject go, Vector2 delta) {
        if (GetMotor() != null && !FireButtonListener.isDragging) {
            GetMotor().Rotate(delta);
        }
    }

    public void OnPressBackground(GameObject go, bool state) {
        if (GetMotor() == null) {
            return;
        }

        if (!state) {
            GetMotor().OnPressUp();
        }
        else {
            GetMotor().OnPressDown();
        }
    }
}
