/*
 * Decides where the app goes at launch. When a bearer token is held, it may refresh a near-expiry
 * token, then runs the sync service's outbound and inbound passes while LoadingText reports
 * progress. It then loads the user and navigates to the post-login screen or the notification
 * handler; when no user is found, it logs out and shows the intro. Prepare runs first so the
 * optional notification is known. Initialize starts the work without awaiting it, and ViewAppeared
 * awaits that task and falls back to the intro if it throws.
 */
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.ViewModels;
using MvvmCross;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace Renvevik.App.Core
{
    public class CheckAccountViewModel : BaseViewModel<string>
    {
        readonly IAccountService _AccountService;
        /// <summary>
        /// Set only by Prepare, and stays null when no notification data arrives, which picks the
        /// normal post-login route.
        /// </summary>
        Notification _Notification;

        bool _Loading;
        public bool Loading
        {
            get => _Loading;
            set => SetProperty(ref _Loading, value);
        }

        string _LoadingText;
        public string LoadingText
        {
            get => _LoadingText;
            set => SetProperty(ref _LoadingText, value);
        }

        public CheckAccountViewModel(IAccountService accountService)
        {
            _AccountService = accountService;

            // Starts true so the view shows its loading state from construction; nothing in this
            // class sets it back to false.
            Loading = true;
        }

        public override void Prepare(string notificationData = null)
        {
            if (!string.IsNullOrWhiteSpace(notificationData))
            {
                _Notification = JsonConvert.DeserializeObject<Notification>(notificationData);
            }
        }

        System.Threading.Tasks.Task _InitialiseTask;

        public async override Task Initialize()
        {
            await base.Initialize();

            // The task is stored rather than awaited so Initialize returns at once; ViewAppeared
            // awaits it and handles its failure.
            _InitialiseTask = InitiliseSyncAndRouteUser();
        }

        async Task InitiliseSyncAndRouteUser()
        {
            var _SyncService = Mvx.IoCProvider.Resolve<ISyncService>();

            string syncFailureMessage = null;

            if (_AccountService.HaveBearerToken)
            {
                var saved = await _AccountService.GetAccessToken().ConfigureAwait(false);
                // Refreshes only a token with a real expiry falling before seven days from now,
                // already expired ones included, and only when an email and refresh token are
                // saved; for example, an expiry three days ahead triggers a refresh, ten days
                // ahead does not.
                if (saved.TokenExpiry != DateTime.MinValue &&
                    saved.TokenExpiry < DateTime.Now.AddDays(7) &&
                      !string.IsNullOrWhiteSpace(saved.Email) &&
                      !string.IsNullOrWhiteSpace(saved.RefreshToken))
                {
                    try
                    {
                        var newToken = await _AccountService.RefreshToken(saved.Email, saved.RefreshToken).ConfigureAwait(false);
                        await _AccountService.SaveAccessToken(newToken).ConfigureAwait(false);
                    }
                    catch (Exception) // Generic catch as we can't create any successful login events if this aspect fails
                    {
                    }
                }

                // Perform user db initialise / sync - no big loading required but we don't want to show the previous users data
                LoadingText = "Syncing changes...";
                await _SyncService.Initialise().ConfigureAwait(false);
                var syncOutbondSuccess = await _SyncService.SyncOutbound().ConfigureAwait(false);
                // The inbound refresh runs only after outbound changes succeed; its failure
                // message is held until after navigation, while an outbound failure is toasted at
                // once.
                if (syncOutbondSuccess)
                {
                    LoadingText = "Refreshing data...";
                    var syncDataSuccess = await _SyncService.SyncInbound().ConfigureAwait(false);
                    if (!syncDataSuccess)
                    {
                        syncFailureMessage = "Refresh failed, you may be offline or your log in session may have expired";
                    }
                }
                else
                {
                    Toast("Sync failed, you may be offline or your log in session may have expired", null, true, 3);
                }
            }

            LoadingText = _Notification == null ? "Loading Account..." : "Loading...";

            User user = null;

            try
            {
                // Any error here leaves user null, which sends the app down the logout branch
                // below.
                user = await _AccountService.GetUser(DataFetchType.ClientOrServer).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            if (user != null)
            {
                AnalyticsManager.Login(user);

                // If we don't have notification go where we need to go based on content and role. 
                // If we have notification go to the notification page
                if (_Notification == null || user.Artists.Count == 0)
                {
                    Type nextScreen = Common.Utility.GetPostLoginRedirect();
                    await NavigationService.Navigate(nextScreen);
                }
                else
                {
                    // Reached only when a notification was supplied and the user has at least one
                    // entry in Artists.
                    var notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
                    await notificationService.StartFromNotification(_Notification);
                }
            }
            else
            {
                LoadingText = "Initialising...";

                // Without a user, logout, profile reset and the intro screen follow in that order.
                await _AccountService.Logout(true);

                UserProfile.Reset();

                await NavigationService.Navigate<IntroViewModel>();
            }

            AnalyticsManager.TrackEvent("App launched");
            if (syncFailureMessage != null)
            {
                Toast(syncFailureMessage, null, true, 3);
            }
        }

        public async override void ViewAppeared()
        {
            base.ViewAppeared();
            
            try
            {
                // A fault from the launch task surfaces here, and the profile is reset and the
                // intro shown instead of leaving the loading screen up.
                await _InitialiseTask;
            }
            catch
            {
                UserProfile.Reset();

                await NavigationService.Navigate<IntroViewModel>();
            }
        }
    }
}
