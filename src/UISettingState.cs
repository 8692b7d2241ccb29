/*
 * Settings dialog. The constructor seeds the music, sound, notification and static-joystick
 * toggles and the touch-sensitivity slider from model.Setting, and routes every change to
 * SettingManager. The same panel also serves as a credits page: BtnCredit hides everything and
 * then reshows only the frame, close button, backdrop, title and credits scroll view. Reset puts
 * back the "SETTING" title and hides the credits view again.
 */
using System;
using UnityEngine;
using jalriNor.Devs;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.UI;

public class UISettingState : AbsDialogState {
    private UILabel lbTitle;
    private UIToggle sfx;
    private UIToggle music;
    private UIToggle notifications;
    private UIToggle staticJoystick;
    private GameObject frame;
    private GameObject close;
    private GameObject bg;

    private UIPanel panelCredit;

    public UISettingState(string key, bool hasTopBar)
        : base(key, hasTopBar) {
        InitCredits();
        frame = transform.Find("setting_fame").gameObject;
        close = transform.Find("setting_closepanel").gameObject;
        bg = transform.Find("setting_edit_ui_back").gameObject;
        lbTitle = transform.FindComponent<UILabel>("setting_title_setting");
        staticJoystick = transform.FindComponent<UIToggle>("setting_customize_hudpanel/setting_off");
        music = transform.FindComponent<UIToggle>("setting_music_checkbox/setting_off");
        notifications = transform.FindComponent<UIToggle>("setting_notification_checkbox/setting_off");
        sfx = transform.FindComponent<UIToggle>("setting_sfx_checkbox/setting_off");
        UISlider slTouchSensitivity = transform.FindComponent<UISlider>("setting_progressbar/setting_progressbar_back");

        // startsActive only gives each toggle its starting state, so these values are applied
        // once, at setup, from the model.
        music.startsActive = model.Setting.ToggleMusic;
        sfx.startsActive = model.Setting.ToggleSfx;
        staticJoystick.startsActive = model.Setting.ToggleStaticJoystick;
        notifications.startsActive = model.Setting.ToggleNotification;
        slTouchSensitivity.value = model.Setting.Sensitive;
        // AddWithClear replaces any existing onChange delegates, so each control ends up with
        // exactly one handler calling SettingManager.
        EventDelegate.AddWithClear(notifications.onChange, () => {
            SingletonScript<SettingManager>.Instance.OnNotificationChange();
        });
        EventDelegate.AddWithClear(music.onChange, () => {
            SingletonScript<SettingManager>.Instance.OnMusicChange();
        });
        EventDelegate.AddWithClear(sfx.onChange, () => {
            SingletonScript<SettingManager>.Instance.OnSfxChange();
        });
        EventDelegate.AddWithClear(staticJoystick.onChange, () => {
            SingletonScript<SettingManager>.Instance.OnJoystickChange();
        });
        EventDelegate.AddWithClear(slTouchSensitivity.onChange, () => {
            SingletonScript<SettingManager>.Instance.OnTouchSensitivityChange();
        });
        
        UIButton btnClose = InitButton("setting_closepanel/setting_closebutton", new EventDelegate.Callback(BtnClose), GameObjectHelper.BtnType.Back, null);
        // Copying defaultColor into the other color states keeps the close button's tint fixed.
        btnClose.disabledColor = btnClose.pressed = btnClose.hover = btnClose.defaultColor;
        InitButton("setting_creditspanel/setting_blue_setting", new EventDelegate.Callback(BtnCredit), GameObjectHelper.BtnType.Normal, null);
        InitButton("setting_customizehud/setting_blue_setting", new EventDelegate.Callback(BtnCustomizeHud), GameObjectHelper.BtnType.Normal, null);
    }

    private void InitCredits() {        
        panelCredit = transform.FindComponent<UIPanel>("Scroll View");
    }

    private void BtnCustomizeHud() {
        SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_CUSTOMIZE_HUD, new object[0]);
    }

    /// <summary>
    /// Order matters here. SetActiveRecursively(false) first switches off the whole tree, including
    /// the root. The root is then re-enabled on its own, and only the chosen parts are turned back
    /// on; reversing these steps would hide them again.
    /// </summary>
    private void BtnCredit() {
        lbTitle.text = "credit".ToUpper();
        gameObject.SetActiveRecursively(false);
        
        gameObject.active = true;
        frame.SetActiveRecursively(true);
        close.SetActiveRecursively(true);
        bg.active = true;
        lbTitle.gameObject.active = true;
        panelCredit.gameObject.SetActiveRecursively(true);
    }
    
    private void BtnClose() {
        SingletonScript<MainUIManager>.Instance.Last(null, new object[0]);
    }

    public override void Prepare() {
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Runs on each showing. It restores the title that BtnCredit replaced with "CREDIT" and hides
    /// the credits view, then shows the feature view at LAND_TOP and logs the open with "out".
    /// </summary>
    public override void Reset(jalriNor.UI.IUIState state, params object[] messages) {
        lbTitle.text = "SETTING";
        panelCredit.gameObject.SetActiveRecursively(false);
        DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_TOP);
        FlurryLogger.Instance.Setting_Open("out");
    }
}
