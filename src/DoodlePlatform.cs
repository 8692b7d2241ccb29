using System;
using UnityEngine;
using galmetra.SDK;

/// <summary>
/// The game's calls to the phone: ads, purchases, video ads, toasts, sharing, server time and device facts. The answers
/// that come back later (purchase, video, server time) arrive at UnityHandler.
/// </summary>
public static class DoodlePlatform
{
    public const int LAND_BOTTOM_LEFT = 2;
    public const int LAND_TOP = 4;

    private static void Send(string method, params object[] args)
    {
        try
        {
            SDKConnect.Singleton.jo.Call(method, args);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    private static T Ask<T>(string method, T fallback, params object[] args)
    {
        try
        {
            return SDKConnect.Singleton.jo.Call<T>(method, args);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        return fallback;
    }

    // Ads
    public static void ShowAds(bool small)
    {
        Send("showAds", small);
    }

    public static void HideAds()
    {
        SDKConnect.Singleton.HideAds();
    }

    public static void ShowExitAds()
    {
        // The phone tells UnityHandler when the full-screen ad closes.
        SDKConnect.Singleton.ShowExitAds();
    }

    public static void HideExitAds()
    {
        SDKConnect.Singleton.HideExitAds();
    }

    public static void ShowMainPageAds()
    {
        Send("showMainPageAds");
    }

    public static void FlushMainPageAdTime()
    {
        Send("flushMainPageAdTime");
    }

    public static void ShowFeatureviewRect(int type)
    {
        SDKConnect.Singleton.ShowFeatureviewRect(type);
    }

    public static void HideFeatureview()
    {
        SDKConnect.Singleton.HideFeatureview();
    }

    public static bool IsFullScreenShowing()
    {
        return SDKConnect.Singleton.IsFullScreenShowing();
    }

    public static bool IsFullScreenSmallIsShowing()
    {
        return SDKConnect.Singleton.IsFullScreenSmallIsShowing();
    }

    public static bool IsNextAdmobFB()
    {
        return Ask("isNextAdmobFB", false);
    }

    public static void SetAdFree(bool adFree)
    {
        Send("setAdFree", adFree);
    }

    // Video ads
    public static bool isSupportVideoAd()
    {
        return Ask("isSupportVideoAd", false);
    }

    public static bool IsVideoAdsReady()
    {
        return Ask("isVideoAdsReady", false);
    }

    public static void ShowVideoAds()
    {
        // The phone tells UnityHandler when the video is ready or watched to its end.
        Send("showVideoAds");
    }

    // Purchases
    public static bool IsPurchaseOn()
    {
        return Ask("isPurchaseOn", false);
    }

    public static void Purchase(int id)
    {
        // A paid purchase comes back to UnityHandler.PurchaseSuccess.
        SDKConnect.Singleton.Purchase(id);
    }

    // Server time
    public static void GetTime()
    {
        // The phone's answer comes back to UnityHandler.ServerTime.
        SDKConnect.Singleton.GetTime();
    }

    public static bool IsSynServerTime()
    {
        return UnityHandler.Instance.IsSynServerTime;
    }

    /// <summary>
    /// UTC seconds: the server's time once the phone has answered, else this phone's clock.
    /// </summary>
    public static long GetSynServerTimeSec()
    {
        if (IsSynServerTime())
            return UnityHandler.Instance.SynServerTimeSec;
        return TimeHelper.DateTimeNow2JavaUtcSecond();
    }

    // Notifications
    public static void FlushNotify()
    {
        Send("flushNotify");
    }

    public static void ClaimDailyBonus()
    {
        Send("claimDailyBonus");
    }

    // Phone screens
    public static void ShowToast(string text)
    {
        Send("showToast", text);
    }

    public static void ShareText(string text)
    {
        Send("shareText", text);
    }

    public static void Rate(string packageName)
    {
        SDKConnect.Singleton.Rate(packageName);
    }

    public static void MoreGames()
    {
        SDKConnect.Singleton.MoreGames();
    }

    public static void EnableInput(bool enable)
    {
        Send("enableInput", enable);
    }

    // Network and device
    public static bool IsNetworkOk()
    {
        return SDKConnect.Singleton.IsNetworkOk();
    }

    public static int getAndroidVersion()
    {
        return SDKConnect.Singleton.GetAndroidVersion();
    }

    public static bool IsGoodPhone()
    {
        return Ask("isGoodPhone", true);
    }

    public static float DefaultSensitive(float sensitive)
    {
        return Ask("defaultSensitive", sensitive, sensitive);
    }

    public static bool isNewUserEveryStartup()
    {
        return Ask("isNewUserEveryStartup", false);
    }

    public static bool isOpenPlayingTutor()
    {
        return Ask("isOpenPlayingTutor", true);
    }

    public static void LogSystemInfo()
    {
        Debug.Log("Phone: " + SDKConnect.Singleton.GetModelid() + ", Android " + getAndroidVersion()
            + ", " + Screen.width + "x" + Screen.height + ", uuid " + SDKConnect.Singleton.GetUuid());
    }
}
