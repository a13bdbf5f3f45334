/*
 * Sets up and starts the MvvmCross app. Initialize registers services and repositories by their
 * name suffix as lazy singletons, then the REST, cache, sync and popup singletons and
 * CustomAppStart, and finally names and initialises the Akavache cache. When the app starts,
 * CustomAppStart records the app version and waits for the account service to initialise. It
 * deletes any stored token on the first recorded run. With a token it opens CheckAccountViewModel;
 * without one it resets the profile, tracks the launch and opens IntroViewModel. A BeforeNavigate
 * hook sends subscription-gated screens to PaymentViewModel.
 */
using System;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.ViewModels;
using MvvmCross;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;

namespace Renvevik.App.Core
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            CreatableTypes()
                .EndingWith("Repository")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            Mvx.IoCProvider.RegisterSingleton<IRestClient>(() => new RestClient());
            Mvx.IoCProvider.RegisterSingleton<ICacheManager>(() => new CacheManager());
            // This factory resolves IRestClient and ICacheManager when it runs, so both must be
            // registered before ISyncManager is first resolved.
            Mvx.IoCProvider.RegisterSingleton<ISyncManager>(() => new SyncManager(Mvx.IoCProvider.Resolve<IRestClient>(), Mvx.IoCProvider.Resolve<ICacheManager>()));

            try
            {
                var alertService = Mvx.IoCProvider.Resolve<IAlertService>();
                Mvx.IoCProvider.RegisterSingleton<IPopupService>(() => new PopupService());
                
                Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, CustomAppStart>();
                
                // The application name is set before EnsureInitialized so the cache is created
                // under this name.
                Akavache.BlobCache.ApplicationName = "Renvevik";
                Akavache.BlobCache.EnsureInitialized();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    internal class CustomAppStart : MvxAppStart
    {
        public CustomAppStart(IMvxApplication application, IMvxNavigationService navigationService)
            : base(application, navigationService)
        {
        }

        protected override async System.Threading.Tasks.Task NavigateToFirstViewModel(object hint = null)
        {
            try
            {
                var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                // A tapped push notification runs the app start again (SplashScreen), so the
                // handler is removed before it is added: it runs once per navigation.
                navigationService.BeforeNavigate -= NavigationService_BeforeNavigate;
                navigationService.BeforeNavigate += NavigationService_BeforeNavigate;
                
                var versionService = Mvx.IoCProvider.Resolve<IVersionService>();
                var versionNumber = versionService.GetVersionNumber();
                var oldVersionNumber = Settings.AppVersionNumber;
                // A missing or blank stored version marks a first run, for example on a fresh
                // install.
                var firstAppRun = string.IsNullOrWhiteSpace(oldVersionNumber);

                 
                // The version is saved before the token check, so the next launch is not treated
                // as a first run.
                Settings.AppVersionNumber = versionNumber;

                var accountService = Mvx.IoCProvider.Resolve<IAccountService>();
                // Awaiting initialisation makes HaveBearerToken reflect the loaded account state.
                await accountService.InitialiseTask.ConfigureAwait(false);
                
                if (firstAppRun && accountService.HaveBearerToken)
                {
                    // Forces user to login 
                    await accountService.DeleteAccessToken();
                }

                if (accountService.HaveBearerToken)
                {
                    // The hint is cast to string, so null passes but a hint of any other type
                    // throws an InvalidCastException.
                    await navigationService.Navigate<CheckAccountViewModel, string>((string) hint);
                }
                else
                {
                    // Without a token the stored profile is reset before the intro flow starts.
                    UserProfile.Reset();

                    var analyticsManager = Mvx.IoCProvider.Resolve<IAnalyticsManager>();

                    analyticsManager.TrackEvent("App launched");

                    await navigationService.Navigate<IntroViewModel>();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void NavigationService_BeforeNavigate(object sender, IMvxNavigateEventArgs e)
        {
            // Prevents navigation to viewmodels that
            // require a subscription. Note it will only cancel the screens
            // and sub screens but not modal dialogs    

            var viewModelType = e.ViewModel.GetType();

            // IsAssignableFrom matches every view model type that implements
            // ISubscriptionRequired.
            if (typeof(ISubscriptionRequired).IsAssignableFrom(viewModelType))
            {
                // This line needs UserProfile.Instance, User and CurrentArtist to be non-null; if
                // any is null it throws.
                var hasActiveSubscription = UserProfile.Instance.User.CurrentArtist.HasActiveSubscription;
                
                if (!hasActiveSubscription)
                {
                    // Cancelling stops the requested screen, and the payment screen is pushed
                    // instead without awaiting it.
                    e.Cancel = true;
                    var navService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                    navService.Navigate<PaymentViewModel>();
                }
            }
        }
    }
}
