// Stand-in for Xamarin.Essentials.Platform, the Android-side part of the Xamarin.Essentials package (the rest is
// stubs/Xamarin.Essentials): Init, called by the activity at start-up, and the activity in front, which is the host's.
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity => Android.AndroidHost.CurrentActivity;

        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
