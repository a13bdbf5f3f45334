using Android.Content; using Android.Content.PM; using Xamarin.Essentials; using Android.App;

namespace Renvevik.App.Droid
{
    /// <summary>
    /// Receives the renvevik-oauth redirect from the browser for web sign-in; NoHistory keeps it
    /// off the back stack and Exported lets the browser start it.
    /// </summary>
    [Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView },
                  Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
                  DataScheme = "renvevik-oauth")]
    public class WebAuthenticationCallbackActivity : WebAuthenticatorCallbackActivity
    {
    }
}
