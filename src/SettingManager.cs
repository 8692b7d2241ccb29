/*
 * Connects settings UI controls to the player's saved settings. Start reads the stored sensitivity
 * and joystick mode. Each On...Change handler copies the current value of the control that fired
 * it into the model and applies it to the live sound manager or joystick when one exists. It then
 * logs the action name.
 */
using UnityEngine;
using jalriNor;
using jalriNor.Cs;
using jalriNor.Unity;

public class SettingManager : SingletonScript<SettingManager> {

    public float sentiveFactor;
    public bool  isStaticJoystick;
	void Start () {
        // sentiveFactor holds the stored sensitivity mapped through the configured curve, not the
        // raw value.
        sentiveFactor = PrefabSingleton<GlobalConfig>.Instance.sensitiveCurve.Evaluate(BFController.Instance.model.Setting.Sensitive);
        isStaticJoystick = BFController.Instance.model.Setting.ToggleStaticJoystick;
	}
	
    public void OnTouchSensitivityChange()
    {
        // The raw slider value is saved in the model, while the curve output updates
        // sentiveFactor.
        BFController.Instance.model.Setting.Sensitive = UIProgressBar.current.value;
        sentiveFactor = PrefabSingleton<GlobalConfig>.Instance.sensitiveCurve.Evaluate(UIProgressBar.current.value);
        Singleton<FlurryLogger>.Instance.Setting_Action("Sensitivity");
    }

    public void OnMusicChange()
    {
        // If no SoundManager exists, only the model changes.
        if (SingletonMonoBehaviour<SoundManager>.Instance != null)
            SingletonMonoBehaviour<SoundManager>.Instance.SettingBgm(UIToggle.current.value);
        BFController.Instance.model.Setting.ToggleMusic = UIToggle.current.value;
        Singleton<FlurryLogger>.Instance.Setting_Action("Music");
    }

    public void OnSfxChange()
    {
        if (SingletonMonoBehaviour<SoundManager>.Instance != null)
            SingletonMonoBehaviour<SoundManager>.Instance.SettingSfx(UIToggle.current.value);
        BFController.Instance.model.Setting.ToggleSfx = UIToggle.current.value;
        Singleton<FlurryLogger>.Instance.Setting_Action("Sfx");
    }

    public void OnJoystickChange()
    {
        // A toggle that is on means a static joystick, so isDynamic gets the inverse. The value is
        // also cached in isStaticJoystick.
        if (SingletonMonoBehaviour<JoyStick>.Instance != null)
            SingletonMonoBehaviour<JoyStick>.Instance.isDynamic = !UIToggle.current.value;
        BFController.Instance.model.Setting.ToggleStaticJoystick = isStaticJoystick = UIToggle.current.value;
        Singleton<FlurryLogger>.Instance.Setting_Action("Joystick");
    }

    public void OnNotificationChange()
    {
        // There is no live object to update here, so only the model changes.
        BFController.Instance.model.Setting.ToggleNotification = UIToggle.current.value;
        Singleton<FlurryLogger>.Instance.Setting_Action("Notification");
    }
}
