// Stand-in for the game's Java activity on the phone: ads and video ads are never ready and never show, a purchase never
// succeeds (nothing calls back), analytics are accepted, network and time come from this machine, device facts are plain values.
using System;
using System.Net.NetworkInformation;

namespace Phone
{
    public class GameActivity
    {
        public const string Receiver = "_UnityHandler";

        public string lastToast;

        // Ads: none is ever loaded, so none shows.
        public void showAds(bool small) { }
        public void hideAds() { }
        public void showExitAds() { }
        public void hideExitAds() { }
        public void showMainPageAds() { }
        public void flushMainPageAdTime() { }
        public void showFeatureviewRect(int type) { }
        public void hideFeatureview() { }
        public void setAdFree(bool adFree) { }
        public bool isFullScreenSmallIsShowing() { return false; }
        public bool isFullScreenShowing() { return false; }
        public bool isNextAdmobFB() { return false; }
        public bool isSupportVideoAd() { return true; }
        public bool isVideoAdsReady() { return false; }
        public void showVideoAds() { }
        public bool isUnityAdsReady() { return false; }
        public void showUnityAds() { }

        // Billing: the store is off here, so a purchase is never paid and never answered.
        public bool isPurchaseOn() { return false; }
        public void purchase(int id) { }

        // Analytics and notifications are accepted.
        public void logEvent(string eventId) { }
        public void logEvent(string eventId, HashMap parameters) { }
        public void flushNotify() { }
        public void claimDailyBonus() { }

        // Store pages, sharing and input are for the phone's own screens.
        public void rate(string packageName) { }
        public void moreGames() { }
        public void shareText(string text) { }
        public void enableInput(bool enable) { }

        // The phone shows a toast on screen: here it is printed.
        public void showToast(string text)
        {
            lastToast = text;
            Console.WriteLine("toast: " + text);
        }

        public bool isNetworkOk()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        // The server's time is this machine's clock, answered only while the network is up.
        public void getTime()
        {
            if (isNetworkOk())
            {
                UnityPlayer.UnitySendMessage(Receiver, "ServerTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            }
        }

        // Device facts.
        public string getUuid() { return "00000000-0000-0000-0000-000000000000"; }
        public string getModelid() { return "StandIn"; }
        public int getAndroidVersion() { return 19; }
        public bool isGoodPhone() { return true; }
        public float defaultSensitive(float sensitive) { return sensitive; }
        public bool isNewUserEveryStartup() { return false; }
        public bool isOpenPlayingTutor() { return true; }
    }
}
