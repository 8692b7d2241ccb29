// Stand-in for the phone's com.flurry.android.FlurryAgent: every analytics call is accepted and goes nowhere.
namespace Phone
{
    public class FlurrySdk
    {
        public static void onStartSession(object context, string apiKey) { }
        public static void onEndSession(object context) { }
        public static void setContinueSessionMillis(long milliseconds) { }
        public static void onError(string errorId, string message, string errorClass) { }
        public static void onPageView() { }
        public static void setLogEnabled(bool enabled) { }
        public static void setUserID(string userId) { }
        public static void setAge(int age) { }
        public static void setReportLocation(bool reportLocation) { }
    }
}
