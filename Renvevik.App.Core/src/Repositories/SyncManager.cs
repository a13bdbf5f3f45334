/*
 * Keeps a per-user, cache-persisted queue of pending changes and passes them in order to a sync
 * provider chosen by each item's model type. AddNewSyncItem raises an event whose subscription
 * enqueues and saves the item, then raises a process event. That event, the REST client's
 * connected event and a ten-minute timer are merged and throttled into TriggerSync, which runs
 * Sync under a lock. A failure sets Error, whose setter raises an event that is throttled into
 * HandleError to show an alert or toast. Initialise must run before items are added; it also loads
 * the cached created-ID map and version numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renvevik.App.Core.Repositories
{
    class SyncManager : ISyncManager
    {
        private readonly IRestClient _RestClient;
        private readonly ICacheManager _CacheManager;
        /// <summary>
        /// Held around every sync run, HandleError and the initial loads, so a sync never overlaps
        /// error handling or a reload. Where both locks are taken, this one is acquired first.
        /// </summary>
        private readonly Akavache.Sqlite3.Internal.AsyncLock _mutexSync = new Akavache.Sqlite3.Internal.AsyncLock();
        /// <summary>
        /// Held around each enqueue or dequeue of _SyncItems together with the cache write that
        /// follows it.
        /// </summary>
        private readonly Akavache.Sqlite3.Internal.AsyncLock _mutexAddToSyncQueue = new Akavache.Sqlite3.Internal.AsyncLock();
        /// <summary>
        /// Pending items in the order they were added. The head stays in place until it syncs or is
        /// skipped, so a failing item holds back the rest. Null until Initialise runs.
        /// </summary>
        private Queue<SyncItem> _SyncItems;
        /// <summary>
        /// Built from the user ID, so each user's pending items are stored under their own key.
        /// </summary>
        private string _SyncCacheKey;
        /// <summary>
        /// Maps a model type to the repository that syncs it. Several types share one repository,
        /// and each is resolved only when the first item of that type is processed.
        /// </summary>
        private Dictionary<Type, Lazy<ISyncProvider>> _SyncProviders;
        private string _UserID;
        /// <summary>
        /// Unlike the queue key, these two keys do not include the user ID.
        /// </summary>
        private string _CreatedIDsKey = "CreatedIDs";
        private string _VersionNumbersKey = "VersionNumbers";
        private IObservable<SyncItem> _NewSyncItemObservable;
        private IDisposable _NewSyncItemSubscription;
        private IObservable<object> _ProcessItemsObservable;
        private IDisposable _ProcessItemsSubscription;
        private IObservable<SyncError> _HandleErrorObservable;
        private IDisposable _HandleErrorSubscription;
        private SyncError _Error;
        /// <summary>
        /// Set to 1 by Initialise and increased after each shown error. Once it is above 1, the
        /// error throttle stretches to a minute after the last shown error.
        /// </summary>
        private int _ErrorCount;
        /// <summary>
        /// Time the last error was shown. DateTime.MinValue means none has been shown yet.
        /// </summary>
        private DateTime _ErrorLastShownTimestamp;
        /// <summary>
        /// Kept across Initialise calls when none is passed. Null means the default scheduler is
        /// used.
        /// </summary>
        private IScheduler _Scheduler;

        /// <summary>
        /// Maps client-generated IDs to the IDs the server assigned. Persisted under
        /// _CreatedIDsKey.
        /// </summary>
        public Dictionary<string, string> CreatedIDs { get; private set; }
        public List<VersionNumber> VersionNumbers { get; private set; }
        /// <summary>
        /// Setting this raises the error event that feeds the throttled HandleError pipeline, even
        /// when the value is null. Sync clears it through the field instead, so a successful item
        /// raises no event.
        /// </summary>
        public SyncError Error
        {
            get { return _Error; }
            private set
            {
                _Error = value;
                _HandleErrorEvent?.Invoke(this, _Error);
            }
        }
        /// <summary>
        /// False before Initialise, while the queue is still null.
        /// </summary>
        public bool HaveItems => _SyncItems != null ? _SyncItems.Any() : false;

        private event EventHandler<SyncItem> _NewSyncItemEvent;
        private event EventHandler _ProcessItemsEvent;
        private event EventHandler<SyncError> _HandleErrorEvent;
        
        /// <summary>
        /// Invoked with true once Initialise finishes. It is invoked with false on Logout, or when
        /// a server rejection stops automatic syncing.
        /// </summary>
        public Action<bool> InitialisedAction { get; set; }

        public SyncManager(IRestClient restClient, ICacheManager cacheManager)
        {
            _SyncProviders = new Dictionary<Type, Lazy<ISyncProvider>>();
            // Each entry is lazy, so no repository is resolved while this manager is being
            // constructed.
            _SyncProviders.Add(typeof(Models.Task), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<ITaskRepository>()));
            _SyncProviders.Add(typeof(Event), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IEventRepository>()));
            _SyncProviders.Add(typeof(EventNote), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IEventRepository>()));
            _SyncProviders.Add(typeof(EventAttendance), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IEventRepository>()));
            _SyncProviders.Add(typeof(Goal), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IGoalRepository>()));
            _SyncProviders.Add(typeof(BalanceItem), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IFinanceRepository>()));
            _SyncProviders.Add(typeof(Budget), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IFinanceRepository>()));
            _SyncProviders.Add(typeof(BudgetExpenseItem), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IFinanceRepository>()));
            _SyncProviders.Add(typeof(BudgetIncomeItem), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IFinanceRepository>()));
            _SyncProviders.Add(typeof(Expense), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IFinanceRepository>()));
            _SyncProviders.Add(typeof(ExpenseItem), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IFinanceRepository>()));
            _SyncProviders.Add(typeof(Models.Finances), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IFinanceRepository>()));
            _SyncProviders.Add(typeof(IncomeItem), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IFinanceRepository>()));
            _SyncProviders.Add(typeof(Models.File), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IFinanceRepository>()));
            _SyncProviders.Add(typeof(Resource), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IResourceRepository>()));
            _SyncProviders.Add(typeof(ResourceRequest), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IResourceRepository>()));
            _SyncProviders.Add(typeof(Project), new Lazy<ISyncProvider>(() => Mvx.IoCProvider.Resolve<IProjectRepository>()));
            _RestClient = restClient;
            _CacheManager = cacheManager;
        }

        /// <summary>
        /// Starts a session for userID. It ends any previous session, builds the pipelines, then
        /// loads the cached created IDs, version numbers and queue before reporting true.
        /// </summary>
        public async Task Initialise(string userID, IScheduler scheduler = null)
        {
            // Resets the error throttle so the first error after login waits only five seconds.
            _ErrorCount = 1;
            _ErrorLastShownTimestamp = DateTime.MinValue;

            //logout if user has changed
            if (_NewSyncItemSubscription != null || _UserID != null)
            {
                // Cached data is cleared only when a different, non-null user ID arrives.
                // Re-initialising for the same user, or with a null ID, keeps the cached queue,
                // which is reloaded below.
                bool userChanged = userID != null && userID != _UserID;
                await Logout(userChanged);
            }

            //login
            _UserID = userID;

            // A null argument keeps any scheduler given earlier.
            if (scheduler != null)
            {
                _Scheduler = scheduler;
            }

            SetupReactiveObservables();
            // Created IDs and version numbers are loaded before the queue because LoadSyncQueue
            // clears both when it finds no cached items.
            CreatedIDs = new Dictionary<string, string>();
            await LoadCreatedItems();
            VersionNumbers = new List<VersionNumber>();
            await LoadVersionNumbers();
            // For a user ID of "abc" the key is "SyncItems_abc".
            _SyncCacheKey = $"SyncItems_{_UserID}";
            _SyncItems = new Queue<SyncItem>();
            await LoadSyncQueue();
            InitialisedAction?.Invoke(true);
        }

        /// <summary>
        /// Stops all three subscriptions and forgets the user. With clearCache, the queue, created
        /// IDs and version numbers are emptied and saved. The queue key is dropped only afterwards,
        /// because ClearSyncQueue writes under that key.
        /// </summary>
        public async Task Logout(bool clearCache = true)
        {
            DisposeReactiveObservables();
            _UserID = null;
            if (clearCache)
            {
                await ClearSyncQueue();
                await ClearCreatedIDs();
                await ClearVersionNumbers();
                _SyncCacheKey = null;
            }
            InitialisedAction?.Invoke(false);
        }

        /// <summary>
        /// Builds three pipelines. New items flow into Queue, sync triggers are merged and
        /// throttled into TriggerSync, and errors are throttled with a variable window into
        /// HandleError.
        /// </summary>
        void SetupReactiveObservables()
        {
            try
            {
                //make sure we have access to the scheduler to avoid threading issues running on tests
                var scheduler = _Scheduler ?? Scheduler.Default;

                //setup event processing for adding new SyncItems
                _NewSyncItemObservable = Observable.FromEventPattern<SyncItem>(h => _NewSyncItemEvent += h, h => _NewSyncItemEvent -= h).Select(x => x.EventArgs);
                // The async lambda is not awaited by the event, so AddNewSyncItem returns before
                // the item is queued and saved.
                _NewSyncItemSubscription = _NewSyncItemObservable.Subscribe(async i => await Queue(i));

                //setup event processing for processing SyncItems
                var observable1 = Observable.FromEventPattern(h => _ProcessItemsEvent += h, h => _ProcessItemsEvent -= h);
                var observable2 = Observable.FromEventPattern(h => _RestClient.ConnectedEvent += h, h => _RestClient.ConnectedEvent -= h);
                // Periodic trigger, so queued items are retried every ten minutes even when no
                // other event arrives.
                var observable3 = Observable.Interval(TimeSpan.FromMinutes(10), scheduler).Select(r => (object)r);
                // Throttle passes a value only after two seconds with no further trigger, so a
                // burst leads to one sync. For example, triggers at 0s, 0.5s and 1s produce a
                // single sync at about 3s.
                _ProcessItemsObservable = observable1.Merge(observable2).Merge(observable3).Throttle(TimeSpan.FromSeconds(2), scheduler).SubscribeOn(TaskPoolScheduler.Default);
                // Errors from the merged stream are dropped by the empty handler.
                _ProcessItemsSubscription = _ProcessItemsObservable.Subscribe(async o => await TriggerSync(), ex => { });

                //setup event processing for handling SyncError's 
                Func<SyncError, IObservable<long>> func = (SyncError error) =>
                {
                    // Chooses how long an error must go unreplaced before it is handled. With
                    // _ErrorCount at 2 and the last error shown 20 seconds ago, the wait is 60 -
                    // 20 = 40 seconds. On the first error, or more than 60 seconds after the last
                    // one, it is 5 seconds.
                    TimeSpan timeToWait = TimeSpan.FromSeconds(5);
                    TimeSpan timePassed = DateTime.Now - _ErrorLastShownTimestamp;
                    if (_ErrorCount > 1 && timePassed.TotalSeconds < 60)
                    {
                        timeToWait = TimeSpan.FromSeconds(60 - timePassed.TotalSeconds);
                    }
                    return Observable.Timer(timeToWait, scheduler);
                };
                // Throttle with a per-value duration drops an error if another arrives before its
                // timer ends, so only the last error of a burst reaches HandleError.
                _HandleErrorObservable = Observable.FromEventPattern<SyncError>(h => _HandleErrorEvent += h, h => _HandleErrorEvent -= h).Select(x => x.EventArgs).Throttle(func).SubscribeOn(TaskPoolScheduler.Default);
                _HandleErrorSubscription = _HandleErrorObservable.Subscribe(async error => await HandleError(error), ex => { });
            } 
            catch (Exception)
            { }
        }

        /// <summary>
        /// The fields are left set, so after Logout the check in Initialise still sees a previous
        /// session.
        /// </summary>
        void DisposeReactiveObservables()
        {
            _NewSyncItemSubscription?.Dispose();
            _ProcessItemsSubscription?.Dispose();
            _HandleErrorSubscription?.Dispose();
        }

        /// <summary>
        /// Allows external code to tell the SyncManager to attempt a Sync
        /// </summary>
        public async Task StartSync()
        {
            await TriggerSync();
        }

        /// <summary>
        /// Runs a sync while holding the sync lock. The reactive setup throttles the events that call this,
        /// so the sync will only occur when there's a break in the events. For example, if 10 events are triggered within 
        /// the space of a second, the sync will only trigger once.
        /// </summary>
        private async Task TriggerSync()
        {
            // Waits for any running sync or error handling to finish, so two runs never walk the
            // queue at once.
            using (await _mutexSync.LockAsync())
            {
                await Sync();
            }
        }

        /// <summary>
        /// Adds a new sync item. In practicality, the newly created sync item will be added onto a queue on another thread so this method returns immediately
        /// </summary>
        /// <param name="syncItem">Contains the artist ID, timestamp, objecttype and sync object</param>
        public void AddNewSyncItem(SyncItem syncItem)
        {
            // The event is raised without a null check. Initialise must have attached the handler,
            // otherwise the event field is null and this call throws.
            _NewSyncItemEvent(null, syncItem);
        }

        /// <summary>
        /// Adds the SyncItem to the end of the SyncQueue, and then saves the SyncQueue 
        /// </summary>
        private async Task Queue(SyncItem syncItem)
        {
            // Replaces the model with a JSON copy taken now, so later edits to the model object do
            // not change the queued item.
            syncItem.SyncObject = JObject.FromObject(syncItem.SyncObject);

            using (await _mutexAddToSyncQueue.LockAsync())
            {
                _SyncItems.Enqueue(syncItem);
                // The whole queue is rewritten to the cache on each add.
                await SaveSyncQueue();
            }

            // Fires the throttled trigger, so a sync starts about two seconds after the last added
            // item.
            _ProcessItemsEvent?.Invoke(null, new EventArgs());
        }

        private async Task SaveSyncQueue()
        {
            await _CacheManager.Add(_SyncCacheKey, _SyncItems).ConfigureAwait(false);
        }

        private async Task SaveCreatedIDs()
        {
            await _CacheManager.Add(_CreatedIDsKey, CreatedIDs).ConfigureAwait(false);
        }

        private async Task SaveVersionNumbers()
        {
            await _CacheManager.Add(_VersionNumbersKey, VersionNumbers).ConfigureAwait(false);
        }

        private async Task LoadCreatedItems()
        {
            // Both locks are held so no sync or queue change runs while the map is loaded.
            using (await _mutexSync.LockAsync())
            using (await _mutexAddToSyncQueue.LockAsync())
            {
                Dictionary<string, string> createdIDs = null;
                try
                {
                    // A read that throws is treated the same as an empty map.
                    createdIDs = await _CacheManager.Get<Dictionary<string, string>>(_CreatedIDsKey);
                }
                catch (Exception) { }

                if (createdIDs?.Count > 0)
                {
                    foreach (var entry in createdIDs)
                    {
                        this.CreatedIDs.Add(entry.Key, entry.Value);
                    }
                }
            }
        }
        private async Task LoadVersionNumbers()
        {
            using (await _mutexSync.LockAsync())
            {
                List<VersionNumber> versionNumbers = null;
                try
                {
                    versionNumbers = await _CacheManager.Get<List<VersionNumber>>(_VersionNumbersKey);
                }
                catch (Exception) { }

                if (versionNumbers?.Count > 0)
                {
                    foreach (var versionNumber in versionNumbers)
                    {
                        this.VersionNumbers.Add(versionNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the current SyncQueue from the cache
        /// If there are items, they are added one-by-one to the SyncQueue
        /// otherwise, it clears the existing list of CreatedIDs if there are any, and the version numbers
        /// </summary>
        private async Task LoadSyncQueue()
        {
            using (await _mutexAddToSyncQueue.LockAsync())
            {
                Queue<SyncItem> items = null;
                try
                {
                    // If the read throws, the queue counts as empty and the else branch below
                    // runs.
                    items = await _CacheManager.Get<Queue<SyncItem>>(_SyncCacheKey);
                }
                catch (Exception) { }

                if (items?.Count > 0)
                {
                    foreach (var item in items)
                    {
                        // Appended in cached order into the empty queue that Initialise creates
                        // just before this call.
                        _SyncItems.Enqueue(item);
                    }
                }
                else 
                {
                    if (CreatedIDs.Count > 0)
                    {
                        await ClearCreatedIDs();
                    }
                    if (VersionNumbers.Count >= 0)
                    {
                        await ClearVersionNumbers();
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the ability for external code to clear the SyncQueue
        /// usually occurs on logout
        /// </summary>
        public async Task ClearSyncQueue()
        {
            // Does nothing before Initialise, when there is neither a queue nor a key to save
            // under.
            if (_SyncItems != null)
            {
                _SyncItems.Clear();
                await SaveSyncQueue();
            }
        }

        /// <summary>
        /// Clears the dictionary of created IDs and saves it
        /// </summary>
        private async Task ClearCreatedIDs()
        {
            if (CreatedIDs != null)
            {
                // The emptied map is saved so the cleared state also replaces the cached copy.
                CreatedIDs.Clear();
                await SaveCreatedIDs();
            }
        }

        private async Task ClearVersionNumbers()
        {
            if (VersionNumbers != null)
            {
                VersionNumbers.Clear();
                await SaveVersionNumbers();
            }
        }

        /// <summary>
        /// Allows external code to add a server ID for a created ClientID 
        /// </summary>
        public async Task AddCreatedID(string clientID, string serverID)
        {
            // The first server ID recorded for a client ID wins. A repeat call is ignored and
            // nothing is saved.
            if (!CreatedIDs.ContainsKey(clientID))
            {
                CreatedIDs.Add(clientID, serverID);
                await SaveCreatedIDs();
            }
        }

        public async Task AddVersionNumber(Type type, string clientID, int versionNumber)
        {
            // Entries match on both type and client ID, so the same client ID under two types is
            // tracked separately.
            VersionNumber existingVersionNumber = VersionNumbers.Find(v => v.Type == type && v.ClientID == clientID);
            if (existingVersionNumber != null)
            {
                // Keeps the highest version seen. With 3 stored, 2 is ignored and 5 replaces it.
                if (existingVersionNumber.Version < versionNumber)
                {
                    existingVersionNumber.Version = versionNumber;
                }
            }
            else
            {
                VersionNumbers.Add(new VersionNumber(type, clientID, versionNumber));
            }
            // Saved on every call, even when nothing changed.
            await SaveVersionNumbers();
        }

        /// <summary>
        /// Handles processing the Sync Queue, loops through each item in the queue, asks the item's sync provider
        /// whether it should be processed and syncs it; afterwards the item is removed from the queue and the queue is cached.
        /// 
        /// We then track which failure type we encountered and handle accordingly, (better error UI usability)
        /// </summary>
        private async Task Sync()
        {
            // Runs only through TriggerSync under _mutexSync. The head is peeked rather than
            // dequeued, so an item that throws stays first and is retried on the next trigger.
            while (_SyncItems.Count > 0)
            {
                // Checked before each item, so losing the connection mid-run ends the loop with an
                // Offline error.
                if (_RestClient.IsConnected)
                {
                    var syncItem = _SyncItems.Peek();
                    try
                    {
                        // An item type missing from the map throws here and is caught below as a
                        // server error.
                        var syncProvider = _SyncProviders[syncItem.ItemType].Value;
                        // A snapshot of every item queued behind the head, taken when this item is
                        // reached.
                        var remainingItems = _SyncItems.ToList().Skip(1);
                        bool shouldProcess = syncProvider.ShouldProcess(syncItem, remainingItems);
                        if (shouldProcess)
                        {
                            await syncProvider.DoSync(syncItem).ConfigureAwait(false);
                        }

                        // The head is removed whether or not ShouldProcess chose to send it, once
                        // both calls finish without throwing.
                        using (await _mutexAddToSyncQueue.LockAsync())
                        {
                            _SyncItems.Dequeue();
                            await SaveSyncQueue();
                        }
                        // Assigned through the field, so success clears any pending error without
                        // raising the error event.
                        _Error = null;
                    }
                    catch (SimpleHttpResponseException httpException)
                    {
                        // Reports the failed item with the user, artist, type and serialized
                        // object before choosing how to react.
                        var appCenterManager = Mvx.IoCProvider.Resolve<IAppCenterManager>();
                        var props = new Dictionary<string, string>();
                        props.Add("UserID", _UserID);
                        props.Add("ArtistID", syncItem.ArtistID);
                        props.Add("Type", syncItem.ItemType.Name);
                        props.Add("SyncObject", JsonConvert.SerializeObject(syncItem.SyncObject));
                        appCenterManager.TrackEvent($"Sync failed - {httpException.StatusCode}", props);

                        // 401, 400, 403 and 402 stop the automatic trigger pipeline and report
                        // false through InitialisedAction. The rejected item then stays at the
                        // head until StartSync is called or Initialise runs again.
                        if (httpException.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            Error = new SyncError(SyncErrorType.TokenExpired);
                            DisposeProcessItems();
                            break;
                        }
                        else if (httpException.StatusCode == HttpStatusCode.BadRequest)
                        {
                            Error = new SyncError(SyncErrorType.BadRequest);
                            DisposeProcessItems();
                            break;
                        }
                        else if (httpException.StatusCode == HttpStatusCode.Forbidden)
                        {
                            Error = new SyncError(SyncErrorType.Forbidden);
                            DisposeProcessItems();
                            break;
                        }
                        else if (httpException.StatusCode == HttpStatusCode.PaymentRequired)
                        {
                            Error = new SyncError(SyncErrorType.SubscriptionRequired);
                            DisposeProcessItems();
                            break;
                        }
                        else
                        {
                            // Any other status, such as 500, leaves the pipeline running, so a
                            // reconnect or the ten-minute timer retries the item.
                            Error = new SyncError(SyncErrorType.ServerError);
                            break;
                        }
                    }
                    catch (HostUnreachableException)
                    {
                        Error = new SyncError(SyncErrorType.HostUnreachable);
                        break;
                    }
                    catch (OfflineException)
                    {
                        Error = new SyncError(SyncErrorType.Offline);
                        break;
                    }
                    catch (Exception)
                    {
                        Error = new SyncError(SyncErrorType.ServerError);
                        break;
                    }
                }
                else
                {
                    // With no connection nothing is sent, and the head item stays queued.
                    Error = new SyncError(SyncErrorType.Offline);
                    break;
                }
            }
        }

        /// <summary>
        /// Only the trigger subscription is disposed. New items still queue and errors still reach
        /// HandleError, but nothing syncs until StartSync or Initialise.
        /// </summary>
        private void DisposeProcessItems()
        {
            _ProcessItemsSubscription?.Dispose();
            InitialisedAction?.Invoke(false);
        }

        /// <summary>
        /// Runs under _mutexSync, so no sync can replace the error while it is being shown. It acts
        /// on the current Error property, not the argument, so an error already cleared by a later
        /// success does nothing.
        /// </summary>
        private async Task HandleError(SyncError error)
        {
            using (await _mutexSync.LockAsync())
            {
                if (Error != null)
                {
                    var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    var userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
                    var dispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
                    switch (Error.Type)
                    {
                        case SyncErrorType.TokenExpired:
                            // Blocking problems are published as alert messages for subscribers to
                            // show. The transient ones below appear as five-second toasts on the
                            // main thread.
                            messenger.Publish<AlertMessage>(
                            new AlertMessage(new object())
                            {
                                Type = RequestErrorType.TokenExpired,
                                Title = "Unable to sync changes",
                                Message = "Sorry, we can't sync your changes to the server as your session has expired. Please click the button below to login."
                            });
                            break;
                        case SyncErrorType.BadRequest:
                            messenger.Publish<AlertMessage>(
                            new AlertMessage(new object())
                            {
                                Type = RequestErrorType.Other,
                                Title = "Unable to sync changes",
                                Message = "Sorry, we can't currently sync your changes to the server due to some validation errors. Please contact us to investigate."
                            });
                            break;
                        case SyncErrorType.SubscriptionRequired:
                            messenger.Publish<AlertMessage>(
                            new AlertMessage(new object())
                            {
                                Type = RequestErrorType.SubscriptionRequired,
                                Title = "Unable to sync changes",
                                Message = "Sorry, we can't currently sync your changes to the server as it looks like you don't have an active subscription. Please contact us to investigate."
                            });
                            break;
                        case SyncErrorType.Forbidden:
                            messenger.Publish<AlertMessage>(
                            new AlertMessage(new object())
                            {
                                Type = RequestErrorType.Other,
                                Title = "Unable to sync changes",
                                Message = "Sorry, we can't currently sync your changes to the server due to some permission errors. Please contact us to investigate."
                            });
                            break;
                        case SyncErrorType.Offline:
                            await dispatcher.ExecuteOnMainThreadAsync(() => userDialogs.Toast("Sorry, we can't sync your changes to the server, it looks like you might be offline, we'll try again later", TimeSpan.FromSeconds(5)), true);
                            break;
                        case SyncErrorType.HostUnreachable:
                            await dispatcher.ExecuteOnMainThreadAsync(() => userDialogs.Toast("Sorry, we can't sync your changes as we can't connect to the server. Please check your connection, and we'll try again later.", TimeSpan.FromSeconds(5)), true);
                            break;
                        case SyncErrorType.ServerError:
                            await dispatcher.ExecuteOnMainThreadAsync(() => userDialogs.Toast("Sorry, we can't sync your changes to the server, it looks like the server is down, we'll try again later", TimeSpan.FromSeconds(5)), true);
                            break;
                        // Conflict shows nothing, but it still counts as a shown error below.
                        case SyncErrorType.Conflict:
                            break;
                        default:
                            break;
                    }
                    // Setting null raises the error event again. When that event reaches this
                    // method, it acts on whatever Error holds then, which is null unless a newer
                    // failure has set it.
                    Error = null;

                    // Counting and stamping here makes the next error wait until a minute after
                    // this one was shown.
                    _ErrorCount++;
                    _ErrorLastShownTimestamp = DateTime.Now;
                }
            }
        }

    }
}
