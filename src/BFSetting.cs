/*
 * Reads and writes the player's on/off settings and touch sensitivity directly in PlayerPrefs on
 * every access, with no cached copy; NewUser puts each one back to its first-launch value.
 */
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs.
/// </summary>
public class BFSetting
{
    public const string KEY_MUSIC = "KEY_SETTING_MUSIC";
    public const string KEY_SFX = "KEY_SETTING_SFX";
    public const string KEY_STATIC_JOYSTICK = "KEY_SETTING_STATIC_JOYSTICK";
    public const string KEY_NOTIFICATION = "KEY_SETTING_NOTIFICATION";
    public const string KEY_SENSITIVE = "KEY_SETTING_SENSITIVE";

    public bool ToggleMusic
    {
        // Stored as 1 or 0. Music, sound effects and notifications default to on; the static
        // joystick defaults to off.
        get { return PlayerPrefs.GetInt(KEY_MUSIC, 1) > 0; }
        set { PlayerPrefs.SetInt(KEY_MUSIC, value ? 1 : 0); }
    }

    public bool ToggleSfx
    {
        get { return PlayerPrefs.GetInt(KEY_SFX, 1) > 0; }
        set { PlayerPrefs.SetInt(KEY_SFX, value ? 1 : 0); }
    }

    public bool ToggleStaticJoystick
    {
        get { return PlayerPrefs.GetInt(KEY_STATIC_JOYSTICK, 0) > 0; }
        set { PlayerPrefs.SetInt(KEY_STATIC_JOYSTICK, value ? 1 : 0); }
    }

    public bool ToggleNotification
    {
        get { return PlayerPrefs.GetInt(KEY_NOTIFICATION, 1) > 0; }
        set { PlayerPrefs.SetInt(KEY_NOTIFICATION, value ? 1 : 0); }
    }

    /// <summary>
    /// The touch sensitivity slider value, 0 to 1. Until the player moves the slider it is the
    /// version's default, PlayerMotor.defaultSensitive.
    /// </summary>
    public float Sensitive
    {
        get
        {
            // -1 marks a value that was never set: any negative stored value falls back to the
            // default.
            float value = PlayerPrefs.GetFloat(KEY_SENSITIVE, -1f);
            return value < 0 ? PlayerMotor.defaultSensitive : value;
        }
        set { PlayerPrefs.SetFloat(KEY_SENSITIVE, value); }
    }

    public void NewUser()
    {
        ToggleMusic = true;
        ToggleSfx = true;
        ToggleStaticJoystick = false;
        ToggleNotification = true;
        // Writing -1 instead of a number makes the getter return PlayerMotor.defaultSensitive
        // again.
        PlayerPrefs.SetFloat(KEY_SENSITIVE, -1f);
    }
}
