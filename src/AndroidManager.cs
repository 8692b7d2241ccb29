/*
 * Reports through one static property whether the running Unity player is on Android.
 */
using UnityEngine;

public class AndroidManager {
	public static bool IS_USE_ANDROID
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return true;
            }
            return false;
        }
    }
}
