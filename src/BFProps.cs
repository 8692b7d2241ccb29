/*
 * Keeps the player's consumable counts (med kits, grenades) and three purchase flags in
 * PlayerPrefs. Each getter reads storage directly, so the object caches nothing. Flag setters
 * store 1 or 0 and then fire onChange; the double-energy setter also refreshes the top bar when
 * one exists. The Change methods apply a signed delta and then notify both onChange and
 * playingOnChange.
 */
using UnityEngine;

public class BFProps {

	private static readonly string KEY_GRENADE = "KEY_GRENADE";
	private static readonly string KEY_MED_KIT = "KEY_MED_KIT";
	private static readonly string KEY_DOUBLE_ERNERGY = "KEY_DOUBLE_ERNERGY";
	private static readonly string KEY_DOUBLE_TRAIN = "KEY_DOUBLE_TRAIN";
	private static readonly string KEY_UNLOCK_ALLWEAPON = "KEY_UNLOCK_ALLWEAPON";

	public int NumMedKit { get { return PlayerPrefs.GetInt(KEY_MED_KIT); } set { PlayerPrefs.SetInt(KEY_MED_KIT, value); } }
	public int NumGrenade { get { return PlayerPrefs.GetInt(KEY_GRENADE); } set { PlayerPrefs.SetInt(KEY_GRENADE, value); } }
	/// <summary>
	/// Any stored value above zero reads as true, and a missing key reads as 0, which is false.
	/// </summary>
	public bool IsDoubleEnergy { get { return PlayerPrefs.GetInt(KEY_DOUBLE_ERNERGY) > 0; }
		set {
			PlayerPrefs.SetInt(KEY_DOUBLE_ERNERGY, value ? 1 : 0);
			if (onChange != null)
				onChange();
			if (WinTopBar.Instance != null)
				WinTopBar.Instance.Refresh();
		}
	}
	public bool IsDoubleTrain { get { return PlayerPrefs.GetInt(KEY_DOUBLE_TRAIN) > 0; }
		set {
			PlayerPrefs.SetInt(KEY_DOUBLE_TRAIN, value ? 1 : 0);
			if (onChange != null)
				onChange();
		}
    }
    public bool IsUnlockAllGun
    {
        get { return PlayerPrefs.GetInt(KEY_UNLOCK_ALLWEAPON) > 0; }
        set
        {
            PlayerPrefs.SetInt(KEY_UNLOCK_ALLWEAPON, value ? 1 : 0);
            if (onChange != null)
                onChange();
        }
    }

	public EventDelegate.Callback onChange;
	public EventDelegate.Callback playingOnChange;

	/// <summary>
	/// Sets the starting loadout of three of each consumable with all flags off. The flags are
	/// written straight to PlayerPrefs rather than through the setters, so no callbacks fire during
	/// the reset.
	/// </summary>
	public void NewUser() {
		NumGrenade = 3;
		NumMedKit = 3;
		PlayerPrefs.SetInt (KEY_DOUBLE_ERNERGY, 0);
		PlayerPrefs.SetInt (KEY_DOUBLE_TRAIN, 0);
		PlayerPrefs.SetInt (KEY_UNLOCK_ALLWEAPON, 0);
	}

	public void ChangeMedKit(int num) {
		// A delta that would make the count negative is dropped, but both callbacks still fire.
		// Example: with 2 kits, num -3 gives -1, so the count stays 2.
		if (NumMedKit + num >= 0) {
			NumMedKit += num;
		}
		if (onChange != null)
			onChange ();
		if (playingOnChange != null)
			playingOnChange ();
	}

	public void ChangeGrenade(int num) {
		if (NumGrenade + num >= 0) {
			NumGrenade += num;
		}
		if (onChange != null)
			onChange ();
		if (playingOnChange != null)
			playingOnChange ();
	}

	public int NumInGameProp(string type) {
		// Any type other than the grenade booster string falls through to the med kit count.
		if (type == "Booster_Grenade")
			return NumGrenade;
		else
			return NumMedKit;
	}

}
