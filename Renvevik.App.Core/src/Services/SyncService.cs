/*
 * Coordinates sync between the app and the server. Inbound sync refreshes the user from the server
 * and updates notifications, while outbound sync drives the sync manager's queue. SyncOutbound
 * does nothing unless Initialised is true. That flag is set by the sync manager through the
 * callback registered in the constructor, not by Initialise directly.
 */
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.Services
{
    public class SyncService : ISyncService
    {
        IAccountService _AccountService;
        /// <summary>
        /// Set from the user found in Initialise. Cleared on logout, when no user is found, or when
        /// initialisation throws.
        /// </summary>
        string _UserID;
        ISyncManager _SyncManager;

        public SyncService(IAccountService accountService, ISyncManager syncManager)
        {
            _AccountService = accountService;
            _SyncManager = syncManager;
            Initialised = false;

            // The sync manager reports its own initialisation state through this callback, which
            // keeps Initialised in step with it.
            _SyncManager.InitialisedAction = (bool initialised) =>
            {
                Initialised = initialised;
            };
        }

        #region ISyncService Members

        public bool Initialised { get; set; }

        public bool HaveItemsToSync
        {
            get { return _SyncManager.HaveItems; }
        }

        /// <summary>
        /// Skipped while already initialised. Otherwise it loads the user from local client data
        /// and starts the sync manager with that user's ID. Errors are swallowed and only clear
        /// _UserID.
        /// </summary>
        public async Task Initialise()
        {
            try
            {
                if (!Initialised)
                {
                    User user = await _AccountService.GetUser(Common.Enums.DataFetchType.Client).ConfigureAwait(false);

                    if (user != null)
                    {
                        _UserID = user.ID;

                        await _SyncManager.Initialise(_UserID, null);
                    }
                    else
                    {
                        _UserID = null;
                    }
                }
            }
            catch (Exception)
            {
                _UserID = null;
            }
        }

        public async Task Logout()
        {
            await _SyncManager.Logout(true);
            
            _UserID = null;
        }
        
        public async Task ClearSyncQueue()
        {
            await _SyncManager.ClearSyncQueue();
        }

        /// <summary>
        /// Returns true only when the server fetch returns a user. It then publishes
        /// UserRefreshedMessage, refreshes local notifications, and registers for push if the user
        /// is active and not yet registered. Any exception yields false.
        /// </summary>
        public async Task<bool> SyncInbound()
        {
            bool synced = false;

            try
            {
                User user = await _AccountService.GetUser(Common.Enums.DataFetchType.Server);

                if (user != null)
                {
                    synced = true;

                    IMvxMessenger messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    messenger.Publish(new UserRefreshedMessage(this));

                    INotificationService notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
                    notificationService.UpdateLocalNotifications();

                    if (Common.Utility.IsActiveUser && !notificationService.RegisteredForPushNotifications)
                    {
                        notificationService.RegisterForPushNotifications();
                    }
                }
            }
            catch (Exception)
            {
                // Not stopping on error for now
            }

            return synced;
        }

        /// <summary>
        /// Returns false when not initialised or on error. Otherwise it returns true only if the
        /// queue is empty after StartSync, so a run that leaves items behind reports false.
        /// </summary>
        public async Task<bool> SyncOutbound()
        {
            bool synced = false;
            bool errorDisplayed = false;

            if (Initialised)
            {
                try
                {
                    await _SyncManager.StartSync();

                    synced = !_SyncManager.HaveItems;
                }
                catch (Exception)
                {
                    // Not stopping on error for now
                }
            }

            return synced;
        }

        #endregion
    }
}
