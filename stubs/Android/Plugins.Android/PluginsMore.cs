// Stands in for the Android parts of Xamarin.Essentials (the web sign-in callback activity, permission results), Plugin.Permissions and Plugin.FacebookClient (Android is not on this machine): results are taken and dropped, as nothing waits for them here.
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public class WebAuthenticatorCallbackActivity : Activity
    {
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}

namespace Plugin.FacebookClient
{
    public static class FacebookClientManager
    {
        public static Activity CurrentActivity { get; set; }

        public static void OnActivityResult(int requestCode, Result resultCode, Intent intent)
        {
        }
    }
}
