using Android.App;
using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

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

        /// <summary>
        /// A tapped push notification starts this activity in a new task with the notification in
        /// "data" (NotificationService.CreatePushNotification): the app start runs again with it
        /// as its hint, which CustomAppStart hands to CheckAccountViewModel.
        /// </summary>
        protected override object GetAppStartHint(object hint = null)
        {
            var data = Intent?.GetStringExtra("data");
            if (data != null)
            {
                Mvx.IoCProvider.Resolve<IMvxAppStart>().ResetStart();
            }
            return data;
        }
    }
}
