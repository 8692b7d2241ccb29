/*
 * Tracks tutorial progress as PlayerPrefs integer counters, one for each key in
 * MainUIManager.allKeys, and NewUser zeroes them.
 */
using UnityEngine;

public class BFTutorial {

	public void NewUser () {
		for (int i = 0; i < MainUIManager.allKeys.Length; i++) {
			PlayerPrefs.SetInt (MainUIManager.allKeys [i], 0);
		}
	}

	public void AddOne(string key) {
		// A missing key reads as 0, so the first call stores 1.
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
	}

	public int GetValue(string key) {
		return PlayerPrefs.GetInt(key, 0);
	}

}
