/*
 * Configures MvvmCross for the Android app: creates the shared core App, fills the IoC container
 * with platform services in two phases, and installs CustomPresenter as the view presenter.
 * InitializeFirstChance registers connectivity, analytics, dialogs and notifications, while
 * InitializeLastChance registers the network, auth, version, notification, purchase and speech
 * services later. CreateViewPresenter registers the presenter under both of its interfaces so
 * other code can resolve it.
 */
using System;
using Renvevik.App.Core;
using Android.Content;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;
using Xamarin.Forms;
using Application = Android.App.Application;
using Renvevik.App.Core.ViewModels;
using MvvmCross;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.Common;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Renvevik.App.Core.Pages;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views;
using Renvevik.App.Droid.Views;
using MvvmCross.Core.Parse.StringDictionary;
using Plugin.Notifications;
using MvvmCross.Platforms.Android.Presenters;
using Acr.UserDialogs;
using Xamarin.Forms.Platform.Android;

namespace Renvevik.App.Droid
{
    public class Setup : MvxAndroidSetup
    {
        /// <summary>
        /// Static, so it is set only by the context-taking constructor; the parameterless one
        /// leaves any earlier value in place.
        /// </summary>
        public static Context AppContext;

        public Setup()
        {
        }

        public Setup(Context applicationContext)
        {
            AppContext = applicationContext;
        }

        protected override IMvxApplication CreateApp()
        {
            return new App.Core.App();
        }

        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();

            Mvx.IoCProvider.RegisterSingleton<IConnectivity>(CrossConnectivity.Current);
            Mvx.IoCProvider.RegisterSingleton<IAppCenterManager>(new AppCenterManager());
            Mvx.IoCProvider.RegisterSingleton<IAnalyticsManager>(new AnalyticsManager());
            // Initialised here, at the app's start, before anything can log in, register or log out.
            Mvx.IoCProvider.Resolve<IAnalyticsManager>().Initialise(Application.Context);

            // The delegate looks up the top activity on each call instead of capturing one, so
            // dialogs follow whichever activity is current.
            Mvx.IoCProvider.RegisterSingleton<ICustomUserDialogs>(new CustomUserDialogs(() => MvvmCross.Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity));

            var notifications = new CustomNotifications();
            // The same instance serves as the plugin's static service and the IoC registration, so
            // both lookups share one object.
            Plugin.Notifications.Services.Notifications = notifications;
            Mvx.IoCProvider.RegisterSingleton<INotifications>(notifications);
        }

        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();
            Mvx.IoCProvider.RegisterSingleton<IRestClient>(new RestClient());
            Mvx.IoCProvider.RegisterSingleton<IOAuthService>(new OAuthService());
            Mvx.IoCProvider.RegisterSingleton<IVersionService>(new VersionService());
            Mvx.IoCProvider.RegisterSingleton<INotificationService>(new NotificationService());
            Mvx.IoCProvider.RegisterSingleton<IPurchaseService>(new GooglePlayPurchaseService());
            Mvx.IoCProvider.RegisterSingleton<ISpeechToTextService>(new SpeechToTextService());
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // One presenter answers both interfaces, so its tab set, page map and view model cache
            // are shared by every resolver.
            var presenter = new CustomPresenter(AndroidViewAssemblies);
            Mvx.IoCProvider.RegisterSingleton<ICustomPresenter>(presenter);
            Mvx.IoCProvider.RegisterSingleton<IFormsViewPresenter>(presenter);

            return presenter;
        }
    }
}
