/*
 * Bridges Unity to the Android activity: Init fetches UnityPlayer.currentActivity into jo, and
 * most methods call the Java method of the matching name on it. Each call is wrapped in try/catch,
 * so a Java or JNI failure is logged and turned into a fallback value instead of being thrown.
 * getVersionName and openFile call no Java: one returns a fixed string and the other only logs.
 */
using UnityEngine;
using jalriNor.Devs;
using System;

namespace galmetra.SDK
{
    public class SDKConnect : TUGlobalSingleton<SDKConnect>
    {
        /// <summary>
        /// Current Android activity. If it is null, the NullReferenceException from jo.Call is
        /// caught like any other failure.
        /// </summary>
        public AndroidJavaObject jo;
        public int LAND_BOTTOM = 1;
        public int LAND_BOTTOM_LEFT = 2;
        public int LAND_TOP_RIGHT = 3;
        public int LAND_TOP = 4;
        public int PORT_BOTTOM = 11;
        public int PORT_TOP = 12;
        void Awake()
        {
            Init();
        }

        public void Init()
        {
            // Init has no try/catch, so a failure to reach the activity propagates out of Awake.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }

        public void Quit()
        {
            // The log after the try runs whether or not Application.Quit threw.
            try
            {
                Application.Quit();
            }
            catch (Exception e)
            {
                Logger.D(e);
            }
            Debug.Log("Application quit!");
        }

        /// <summary>
        /// Only logs; filePath is never read, so no install starts from here.
        /// </summary>
        public void openFile(string filePath)
        {
            try
            {
                Debug.Log("install apk!");
            }
            catch (Exception e)
            {
                Logger.D(e);
            }
        }

        /// <summary>
        /// Always the literal "1.0.0", which UpdateApkVersion compares with the server's version
        /// string.
        /// </summary>
        public string getVersionName()
        {
            return "1.0.0";
        }

        /// <summary>
        /// These boolean queries return false when the Java call fails, so a failure looks the same
        /// as a real false.
        /// </summary>
        public bool IsFullScreenSmallIsReady()
        {
            try
            {
                return jo.Call<bool>("isFullScreenSmallIsReady");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            return false;
        }

        public bool IsFullScreenSmallIsShowing()
        {
            try
            {
                return jo.Call<bool>("isFullScreenSmallIsShowing");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            return false;
        }

        public bool IsFullScreenShowing()
        {
            try
            {
                return jo.Call<bool>("isFullScreenShowing");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            return false;
        }

        public void ShowExitAds()
        {
            try
            {
                jo.Call("showExitAds");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        public void HideExitAds()
        {
            try
            {
                jo.Call("hideExitAds");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }

        }

        public void ShowAds()
        {
            try
            {
                jo.Call("showAds");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        public void HideAds()
        {
            try
            {
                jo.Call("hideAds");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }

        }

        public void ShowFeatureview()
        {
            try
            {
                jo.Call("showFeatureview");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// type is forwarded to Java unchanged as an int.
        /// </summary>
        public void ShowFeatureviewRect(int type)
        {
            try
            {
                jo.Call("showFeatureviewRect", type);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        public void HideFeatureview()
        {
            try
            {
                jo.Call("hideFeatureview");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// id is forwarded to Java's purchase method; no result comes back to C#.
        /// </summary>
        public void Purchase(int id)
        {
            try
            {
                jo.Call("purchase", id);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Unlike the other boolean queries, a failure returns true, so a broken bridge reads as
        /// network available.
        /// </summary>
        public bool IsNetworkOk()
        {
            try
            {
                return jo.Call<bool>("isNetworkOk");
            }
            catch (Exception e)
            {
                Logger.D(e);
            }
            return true;
        }

        /// <summary>
        /// Returns "Test" on failure, as GetModelid does.
        /// </summary>
        public string GetUuid()
        {
            try
            {
                return jo.Call<string>("getUuid");
            }
            catch (Exception e)
            {
                Logger.D(e);
            }
            return "Test";
        }

        public string GetModelid()
        {
            try
            {
                return jo.Call<string>("getModelid");
            }
            catch (Exception e)
            {
                Logger.D(e);
            }
            return "Test";
        }

        /// <summary>
        /// Returns an empty string on failure.
        /// </summary>
        public string GetStorageRoot()
        {
            try
            {
                return jo.Call<string>("getStorageRoot");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            return string.Empty;
        }

        public void Rate(string packageName)
        {
            try
            {
                jo.Call("rate", packageName);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        public void MoreGames()
        {
            try
            {
                jo.Call("moreGames");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Calls getTime as a void method, so nothing is returned to C#.
        /// </summary>
        public void GetTime()
        {
            try
            {
                jo.Call("getTime");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        public void ClearNotification()
        {
            try
            {
                jo.Call("clearNotification");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        public void ShowQuests()
        {
            try
            {
                jo.Call("showQuests");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Arguments go to Java as a string and an int, in that order.
        /// </summary>
        public void UpdateQuest(string eventId, int incr)
        {
            try
            {
                jo.Call("updateQuest", eventId, incr);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Looks up the activity again into a local jo that hides the field, so this does not
        /// depend on Init. On failure it logs and returns 12.
        /// </summary>
        public int GetAndroidVersion()
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                return jo.Call<int>("getAndroidVersion");
            }
            catch (Exception e)
            {
                Logger.E(e);
                return 12;
            }
        }
    }
}
