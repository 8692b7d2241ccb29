/*
 * Holds per-install flags, counters and stamps as static PlayerPrefs-backed properties, such as
 * the release version the user started on, the last game entry time, and tutorial and offer flags.
 * Every access reads or writes storage, with a default for a missing key. NewUser is an instance
 * method that writes the starting values through the static setters.
 */
using UnityEngine;

namespace Database{
	public class BFOneShot {

		public static string KEY_IS_OPEN_BONUS199_LTO = "KEY_IS_OPEN_BONUS199_LTO";
		public static string KEY_IS_CLICK_MORE_GAME = "KEY_IS_CLICK_MORE_GAME";
		public static string KEY_RED_BLOOD_COUNT = "KEY_RED_BLOOD_COUNT";
		public static string KEY_SPIN_TOT_NUM = "KEY_SPIN_TOT_NUM";
		public static string KEY_FIRST_DOLLAR_CONSUME = "KEY_FIRST_DOLLAR_CONSUME";
		public static string KEY_FREE_TRAIN_TUTOR = "KEY_FREE_TRAIN_TUTOR";
		public static string KEY_LAST_ENTRY_GAME_TIME = "KEY_LAST_ENTRY_GAME_TIME";
		public static string KEY_RELEASE_VERION = "KEY_RELEASE_VERION";

		public static string UserBirthReleaseVersion {
			get {
				// An install with no stored value reports "1.0.0", and NewUser overwrites it with
				// Release.current_version.
				return PlayerPrefs.GetString (KEY_RELEASE_VERION, "1.0.0");
			}

			set {
				PlayerPrefs.SetString (KEY_RELEASE_VERION, value);
			}
		}

		public static long LastEntryGameTimeUtcSec {
			get {
				// The value is stored as a decimal string because PlayerPrefs has no long setter.
				// long.Parse throws if the stored text is not a whole number.
				return long.Parse (PlayerPrefs.GetString (KEY_LAST_ENTRY_GAME_TIME, "0"));
			}

			set {
				PlayerPrefs.SetString (KEY_LAST_ENTRY_GAME_TIME, value.ToString ());
			}
		}

		public static bool IsShowFreeTrainHPTutor {
			get {
				return PlayerPrefs.GetInt (KEY_FREE_TRAIN_TUTOR, 0) != 0;
			}

			set {
				PlayerPrefs.SetInt (KEY_FREE_TRAIN_TUTOR, value ? 1 : 0);
			}
		}

		public static bool FirstDollarConsume {
			get {
				// Unlike the other flags, this one defaults to true when the key is missing, and
				// NewUser also sets it to true.
				return PlayerPrefs.GetInt (KEY_FIRST_DOLLAR_CONSUME, 1) > 0;
			}

			set {
				PlayerPrefs.SetInt (KEY_FIRST_DOLLAR_CONSUME, value ? 1 : 0);
			}
		}

		public static int SpinTotNum {
			get {
				return PlayerPrefs.GetInt (KEY_SPIN_TOT_NUM, 0);
			}

			set {
				PlayerPrefs.SetInt (KEY_SPIN_TOT_NUM, value);
			}
		}

		public static bool IsOpenBonus199Lto {
			get {
				return PlayerPrefs.GetInt (KEY_IS_OPEN_BONUS199_LTO, 0) != 0;
			}

			set {
				PlayerPrefs.SetInt (KEY_IS_OPEN_BONUS199_LTO, value ? 1 : 0);
			}
		}

		public static bool IsClickMoreGame {
			get {
				// There is no explicit default here, but PlayerPrefs.GetInt returns 0 for a
				// missing key, so it still reads false.
				return PlayerPrefs.GetInt (KEY_IS_CLICK_MORE_GAME) != 0;
			}

			set {
				PlayerPrefs.SetInt (KEY_IS_CLICK_MORE_GAME, value ? 1 : 0);
			}
		}

		public static int TutorUseHealthKitCount {
			get {
				// The count is stored under KEY_RED_BLOOD_COUNT.
				return PlayerPrefs.GetInt (KEY_RED_BLOOD_COUNT, 0);
			}
			set {
				PlayerPrefs.SetInt (KEY_RED_BLOOD_COUNT, value);
			}
		}

		public void NewUser(){
			IsOpenBonus199Lto = false;
			IsClickMoreGame = false;
			TutorUseHealthKitCount = 0;
			SpinTotNum = 0;
			FirstDollarConsume = true;
			IsShowFreeTrainHPTutor = false;
			LastEntryGameTimeUtcSec = 0;
			UserBirthReleaseVersion = Release.current_version;
		}

	}
}
