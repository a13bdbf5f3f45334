/*
 * Android Application for the app. On creation it registers itself for activity lifecycle
 * callbacks, starts Branch and App Center, and reads a string resource and two Xamarin.Essentials
 * properties. The lifecycle callbacks keep the CurrentActivity plugin pointing at the latest
 * created, started or resumed activity and count started minus stopped activities.
 * ApplicationRunning exposes that count, and the Firebase service uses it to decide whether to run
 * MvvmCross setup itself.
 */
using Android.App;
using Android.Runtime;
using Android.OS;
using Xamarin.Essentials;

using Akavache;

using Renvevik.App.Core;

using Plugin.CurrentActivity;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Views;
using System;


using BranchXamarinSDK;

namespace Renvevik.App.Droid
{
    [Application]
    [MetaData("io.branch.sdk.auto_link_disable", Value = "false")]
    [MetaData("io.branch.sdk.BranchKey", Value = "<BRANCH_KEY>")]
    public class MainApplication : MvxAndroidApplication, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Raised in OnActivityStarted and lowered in OnActivityStopped; for example two starts and
        /// one stop leave 1, so ApplicationRunning is true.
        /// </summary>
        private static int ActivityCount = 0;

        public const string APPCENTER_APPID = "<APPCENTER_APP_ID>";

        public static bool ApplicationRunning
        {
            get { return ActivityCount > 0; }
        }

        public MainApplication(IntPtr handle, JniHandleOwnership transer)
                  : base(handle, transer)
        {
        }
        public override void OnCreate()
        {
            base.OnCreate();

            // From here on, every activity's lifecycle events reach the callback methods below,
            // which maintain ActivityCount.
            RegisterActivityLifecycleCallbacks(this);

            BranchAndroid.GetAutoInstance(ApplicationContext);

            // App Center for Visual Studio:   https://docs.microsoft.com/en-gb/appcenter/analytics/

            AppCenter.Start(APPCENTER_APPID, typeof(Analytics), typeof(Crashes));

            // Below statement forces the prefetching of the costs, which are used to calculate the sale
            // value of a vehicle. This speeds up the displaying of the sale vehicle screen, so it doesn't
            // seem as sluggish.
            GetString(Resource.String.InventoryCostPresenter_AllFreight);
            
            // Reading and discarding these properties makes Xamarin.Essentials' Platform members
            // evaluate during startup.
            _ = Xamarin.Essentials.Platform.AppContext;
            _ = Xamarin.Essentials.Platform.CurrentActivity;
        }

        public override void OnTerminate()
        {
            // Blocks until Akavache has shut down its caches, before the base termination and
            // before the callbacks are unregistered.
            BlobCache.Shutdown().Wait();
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
        }

        #region Android application lifestyle

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
            // Counting on start and stop rather than create and destroy makes ApplicationRunning
            // reflect activities that are currently started.
            ActivityCount++;
        }

        public void OnActivityStopped(Activity activity)
        {
            ActivityCount--;
        }

        #endregion
    }

}
