// Stand-in for the phone's com.flurry.android.FlurryAgent: the game looks the class up and calls none of its methods.
namespace Phone
{
    public class FlurrySdk
    {
    }
}
