using Android.App;
using MvvmCross.Platforms.Android.Views;

namespace Renvevik.App.Droid
{
    /// <summary>
    /// The launcher activity: runs the setup and the app start, then the first view model's view
    /// replaces it.
    /// </summary>
    [Activity(Label = "Renvevik", MainLauncher = true, NoHistory = true)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen() : base(Resource.Layout.SplashScreen)
        {
        }
    }
}
