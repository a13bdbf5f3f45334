/*
 * Builds the dashboard's state for the current artist of `UserProfile.Instance.User`. That state
 * covers a greeting and welcome text, a random quote, the first few pending tasks, upcoming events
 * and active goals with "N MORE" counters, and a compacted balance with its currency symbol.
 * `Initialize` fills everything once, then handles push registration and the store-review prompt.
 * Messenger subscriptions made in the constructor re-run only the matching `Populate*` method when
 * tasks, events, goals or finance items change. An artist change or a user refresh re-runs
 * `PopulateFieldsPostReload`, which is also where `ReloadCommand` ends after a successful server
 * fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Plugin.StoreReview;
using Utility = Renvevik.App.Core.Common.Utility;
using UserProfile = Renvevik.App.Core.Models.UserProfile;
using CrossStoreReview = Plugin.StoreReview.CrossStoreReview;
using UserSettings = Renvevik.App.Core.Common.Settings.UserSettings;
using Enums = Renvevik.App.Core.Common.Enums;
using NavigationModels = Renvevik.App.Core.NavigationModels;

namespace Renvevik.App.Core.ViewModels
{
    public class DashboardViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by the reload path, to fetch a fresh copy of the current artist by ID.
        /// </summary>
        private readonly Services.IArtistService _ArtistService;
        private readonly Services.ICurrencyService _CurrencyService;
        private readonly Services.IAppMessageService _AppMessageService;

        /// <summary>
        /// The messenger keeps subscriptions only while their tokens are referenced, so each token
        /// is stored in a field for the view model's lifetime even though none is read again.
        /// </summary>
        private readonly MvxSubscriptionToken _TasksToken;
        private readonly MvxSubscriptionToken _EventsToken;
        private readonly MvxSubscriptionToken _GoalsToken;
        private readonly MvxSubscriptionToken _IncomeToken;
        private readonly MvxSubscriptionToken _ExpenseToken;
        private readonly MvxSubscriptionToken _BalanceToken;
        private readonly MvxSubscriptionToken _DefaultArtistChangedToken;
        private readonly MvxSubscriptionToken _UserRefreshedToken;

        /// <summary>
        /// Subscribes to eight message types; no data is loaded here, because that waits until
        /// `Initialize` runs.
        /// </summary>
        public DashboardViewModel(
            Services.IArtistService artistService,
            Services.ICurrencyService currencyService,
            Services.IAppMessageService appMessageService,
            IMvxMessenger messenger
            )
        {
            _ArtistService = artistService;
            _CurrencyService = currencyService;
            _AppMessageService = appMessageService;

            _TasksToken = messenger.Subscribe<Models.TasksUpdatedMessage>(OnTasksUpdatedMessage);
            _EventsToken = messenger.Subscribe<Models.EventsUpdatedMessage>(OnEventsUpdatedMessage);
            _GoalsToken = messenger.Subscribe<Models.GoalsUpdatedMessage>(OnGoalsUpdatedMessage);
            _IncomeToken = messenger.Subscribe<Models.IncomeItemUpdatedMessage>(OnIncomeItemUpdatedMessage);
            _ExpenseToken = messenger.Subscribe<Models.ExpenseItemUpdatedMessage>(OnExpenseItemUpdatedMessage);
            _BalanceToken = messenger.Subscribe<Models.BalanceItemUpdatedMessage>(OnBalanceItemUpdatedMessage);
            _DefaultArtistChangedToken = messenger.Subscribe<Models.DefaultArtistChangedMessage>(OnDefaultArtistChangedMessage);
            _UserRefreshedToken = messenger.Subscribe<Models.UserRefreshedMessage>(OnUserRefreshedMessage);
        }
        private void OnTasksUpdatedMessage(Models.TasksUpdatedMessage obj)
        {
            PopulateTasks(UserProfile.Instance.User);
        }
        private void OnEventsUpdatedMessage(Models.EventsUpdatedMessage obj)
        {
            PopulateEvents(UserProfile.Instance.User);
        }
        private void OnGoalsUpdatedMessage(Models.GoalsUpdatedMessage obj)
        {
            PopulateGoals(UserProfile.Instance.User);
        }
        /// <summary>
        /// Income, expense and balance messages all refresh only the balance text; tasks, events
        /// and goals are left as they are.
        /// </summary>
        private void OnIncomeItemUpdatedMessage(Models.IncomeItemUpdatedMessage obj)
        {
            PopulateCurrentBalance(UserProfile.Instance.User);
        }
        private void OnExpenseItemUpdatedMessage(Models.ExpenseItemUpdatedMessage obj)
        {
            PopulateCurrentBalance(UserProfile.Instance.User);
        }
        private void OnBalanceItemUpdatedMessage(Models.BalanceItemUpdatedMessage obj)
        {
            PopulateCurrentBalance(UserProfile.Instance.User);
        }
        /// <summary>
        /// This handler is `async void` because the messenger callback returns nothing, so any
        /// exception from the reload escapes to the caller's synchronisation context instead of
        /// being awaited.
        /// </summary>
        private async void OnDefaultArtistChangedMessage(Models.DefaultArtistChangedMessage obj)
        {
            await PopulateFieldsPostReload();
        }

        private async void OnUserRefreshedMessage(Models.UserRefreshedMessage obj)
        {
            await PopulateFieldsPostReload();
        }

        /// <summary>
        /// Runs after the user or current artist object has been replaced. It reloads the user
        /// details and currency symbol, then asks each domain service to publish an update so views
        /// bound to that data refresh as well.
        /// </summary>
        private async Task PopulateFieldsPostReload()
        {
            var user = UserProfile.Instance.User;

            LoadUserDetails(user);

            // When there is no current artist, only the user details are reloaded and the currency
            // symbol keeps its previous value.
            if (user.CurrentArtist != null)
            {
                var currencies = await _CurrencyService.GetCurrencies();
                // `Find` returns null when no currency matches the artist's default, and the `?.`
                // then leaves `CurrencySymbol` null rather than throwing.
                CurrencySymbol = currencies.Find(w => w.ID == user.CurrentArtist.DefaultCurrencyID)?.Symbol;


                // Update things that might have changed
                var projectService = Mvx.IoCProvider.Resolve<Services.IProjectService>();
                projectService.PublishProjectUpdate(null, null);

                var taskService = Mvx.IoCProvider.Resolve<Services.ITaskService>();
                taskService.PublishTaskUpdate(null, null);

                var eventService = Mvx.IoCProvider.Resolve<Services.IEventService>();
                eventService.PublishEventUpdate(null, null);

                var goalService = Mvx.IoCProvider.Resolve<Services.IGoalService>();
                goalService.PublishGoalUpdate(null, null);

                var financeService = Mvx.IoCProvider.Resolve<Services.IFinanceService>();
                financeService.PublishBalanceItemUpdate();
                financeService.PublishBudgetItemUpdate(null, null);
            }
        }

        /// <summary>
        /// Called once by MvvmCross after construction; the user profile must already hold a user
        /// with a current artist, because `PopulateFields` reads it without a null check.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            // Writes the backing field directly. Going through the `EventsDisplayCount` setter
            // would call `PopulateEvents` before the rest of the dashboard is filled.
            _EventsDisplayCount = 3;

            Greeting = _AppMessageService.GetGreeting(UserProfile.Instance.User.FirstName);
            WelcomeMessage = await _AppMessageService.GetWelcomeMessage();

            await PopulateFields();

            var isActiveUser = Utility.IsActiveUser;

            var notificationService = Mvx.IoCProvider.Resolve<Services.INotificationService>();
            // Registers for push when the user counts as active, or when no permission prompt is
            // pending, and only if not already registered.
            if ((isActiveUser || !notificationService.ShowNotificationPermissionMessage) && !notificationService.RegisteredForPushNotifications)
            {
                notificationService.RegisterForPushNotifications();
            }

            // Counts every initialisation of the dashboard, not just app launches, and the count
            // persists through `UserSettings`.
            UserSettings.LaunchCount++;

            // Once the count passes 10, a review is requested on every later initialisation while
            // the user is active, for example on the 11th, 12th and so on.
            if (UserSettings.LaunchCount > 10 & isActiveUser)
            {
                await CrossStoreReview.Current.RequestReview(false);
            }
        }

        /// <summary>
        /// `LoadQuote` returns a task that is not awaited here. The quote therefore loads alongside
        /// the rest of this method, and its two-second delay does not hold up tasks, events, goals
        /// or balance.
        /// </summary>
        private async Task PopulateFields()
        {
            var user = UserProfile.Instance.User;

            LoadQuote();

            LoadUserDetails(user);

            PopulateTasks(user);

            PopulateEvents(user);

            PopulateGoals(user);

            var currencies = await _CurrencyService.GetCurrencies();
            CurrencySymbol = currencies.Find(w => w.ID == user.CurrentArtist.DefaultCurrencyID)?.Symbol;

            PopulateCurrentBalance(user);
        }
        /// <summary>
        /// Also bound to `LoadInspirationCommand`. It starts the quote request first and then waits
        /// two seconds, so the fetch runs during the delay and the loading state shows for at least
        /// that long.
        /// </summary>
        private async Task LoadQuote()
        {
            try
            {
                LoadingQuote = true;
                HaveQuoteError = false;
                var quoteTask = _AppMessageService.GetRandomQuote();

                await Task.Delay(2000);

                var quote = await quoteTask;

                // Null quote text becomes an empty string, which makes `HaveQuote` false.
                Quote = quote.Text ?? "";
                QuoteAuthor = "- " + quote.Author;

                // `HaveQuote` is computed from `Quote` and has no setter of its own, so its change
                // has to be announced by hand.
                await RaisePropertyChanged(nameof(HaveQuote));
            }
            catch (Exception ex)
            {
                HaveQuoteError = true;
            }
            finally
            {
                LoadingQuote = false;
            }
        }

        /// <summary>
        /// Compacts the balance by magnitude. For example, 9876.5 gives "9,876.50" (separators
        /// follow the current culture), 12345 gives "12.3k" and 2500000 gives "2.5m". Every
        /// negative balance falls into the first branch, so -50000 shows as "-50,000.00".
        /// </summary>
        private void PopulateCurrentBalance(Models.User user)
        {
            decimal balance = user.CurrentArtist.Finances.CurrentBalance;

            if (balance < 10000)
            {
                CurrentBalance = user.CurrentArtist.Finances.CurrentBalance.ToString("n2");
            }
            else if (balance < 1000000)
            {
                CurrentBalance = $"{Math.Round(balance / 1000, 1).ToString("G0")}k";
            }
            else
            {
                CurrentBalance = $"{Math.Round(balance / 1000000, 1).ToString("G0")}m";
            }
        }

        /// <summary>
        /// Shows only tasks that are pending and marked `Mine`, with the three earliest due dates
        /// first. `PendingTasks` counts all such tasks, not just the shown ones; for example, five
        /// matches give three items, `PendingTasks` 5 and "2 MORE".
        /// </summary>
        private void PopulateTasks(Models.User user)
        {
            var alltasks = user.CurrentArtist.Tasks.Where(t => t.Status == Enums.TaskStatus.Pending && t.Mine).ToList();

            int take = 3;
            DisplayTasks = alltasks.OrderBy(t => t.DueDate).Take(take).Select(t => new TaskViewModel(t, null, null)).ToList();

            NoTasks = (DisplayTasks.Count == 0);
            // The empty-list message is fetched only while none is set yet, so later refreshes
            // keep the first message.
            if (NoTasks && string.IsNullOrWhiteSpace(NoTasksMessage))
            {
                NoTasksMessage = _AppMessageService.GetAppMessage(Enums.AppMessageType.NoPendingTasks);
            }

            PendingTasks = alltasks.Count;

            if (alltasks.Count > take)
            {
                TasksMore = string.Format("{0} MORE", alltasks.Count - take);
                HasMoreTasks = true;
            }
            else
            {
                HasMoreTasks = false;
            }
        }

        /// <summary>
        /// Keeps events starting today or later that are not cancelled, and drops any for which
        /// this user has an attendance marked `NotAttending`. An event with no attendance record
        /// for the user is kept.
        /// </summary>
        private void PopulateEvents(Models.User user)
        {
            var allevents = user.CurrentArtist.Events.Where(e => (e.StartDate) >= DateTime.Today && e.Status != Enums.EventStatus.Cancelled && e.Attendances.FirstOrDefault(ea => ea.UserID == user.ID && ea.Status == Enums.EventAttendanceStatus.NotAttending) == null).ToList();

            // The number shown comes from `EventsDisplayCount` (3 after `Initialize`). Raising it
            // through the setter re-runs this method, which shrinks or removes the "MORE" count.
            int take = EventsDisplayCount;
            DisplayEvents = allevents.OrderBy(e => e.StartDate).Take(take).ToList().Select(e => new EventViewModel(e, null, null, EventViewModel.enmEventItemType.Data)).ToList();

            NoEvents = (DisplayEvents.Count == 0);
            if (NoEvents && string.IsNullOrWhiteSpace(NoEventsMessage))
            {
                NoEventsMessage = _AppMessageService.GetAppMessage(Enums.AppMessageType.NoUpcomingEvents);
            }

            UpcomingEvents = allevents.Count;

            if (allevents.Count > take)
            {
                EventsMore = string.Format("{0} MORE", allevents.Count - take);
                HasMoreEvents = true;
            }
            else
            {
                HasMoreEvents = false;
            }
        }

        /// <summary>
        /// Unlike tasks and events, goals have no empty-list message. The outstanding count is
        /// exposed as a string, and the "MORE" text is derived from the active goals only.
        /// </summary>
        private void PopulateGoals(Models.User user)
        {
            var allgoals = user.CurrentArtist.Goals.ToList();

            int take = 3;
            // Goals are wrapped before filtering because Status and TargetDate are read from
            // GoalViewModel. OutstandingGoals and GoalsMore are computed from the active subset.
            var activegoals = allgoals.Select(g => new GoalViewModel(g, null)).Where(g => g.Status == Enums.GoalStatus.Active).ToList();
            DisplayGoals = activegoals.OrderBy(g => g.TargetDate).Take(take).ToList();

            NoGoals = (DisplayGoals.Count == 0);
            OutstandingGoals = activegoals.Count.ToString();

            if (activegoals.Count > take)
            {
                GoalsMore = string.Format("{0} MORE", activegoals.Count - take);
                HasMoreGoals = true;
            }
            else
            {
                HasMoreGoals = false;
            }
        }

        public string Greeting
        {
            get => _Greeting;
            set => SetProperty(ref _Greeting, value);
        }

        public string WelcomeMessage
        {
            get => _WelcomeMessage;
            set => SetProperty(ref _WelcomeMessage, value);
        }

        public int PendingTasks
        {
            get => _PendingTasks;
            set => SetProperty(ref _PendingTasks, value);
        }

        public int UpcomingEvents
        {
            get => _UpcomingEvents;
            set => SetProperty(ref _UpcomingEvents, value);
        }

        public string OutstandingGoals
        {
            get => _OutstandingGoals;
            set => SetProperty(ref _OutstandingGoals, value);
        }

        /// <summary>
        /// `CurrencyBalance` combines this value with `CurrentBalance`, so its change is raised
        /// here too.
        /// </summary>
        public string CurrencySymbol
        {
            get => _CurrencySymbol;
            set
            {
                SetProperty(ref _CurrencySymbol, value);
                RaisePropertyChanged(nameof(CurrencyBalance));
            }
        }

        /// <summary>
        /// As with `CurrencySymbol`, raising `CurrencyBalance` here keeps the combined text in step
        /// when only the amount changes.
        /// </summary>
        public string CurrentBalance
        {
            get => _CurrentBalance;
            set
            {
                SetProperty(ref _CurrentBalance, value);
                RaisePropertyChanged(nameof(CurrencyBalance));
            }
        }

        /// <summary>
        /// Puts the currency symbol, wrapped in a small element, before the compacted balance; a
        /// null symbol adds nothing between the wrappers.
        /// </summary>
        public string CurrencyBalance => "<small>" + CurrencySymbol + "</small>" + CurrentBalance;

        public string TasksMore
        {
            get => _TasksMore;
            set => SetProperty(ref _TasksMore, value);
        }

        public bool HasMoreTasks
        {
            get => _HasMoreTasks;
            set => SetProperty(ref _HasMoreTasks, value);
        }

        public bool NoTasks
        {
            get => _NoTasks;
            set => SetProperty(ref _NoTasks, value);
        }

        public string NoTasksMessage
        {
            get => _NoTasksMessage;
            set => SetProperty(ref _NoTasksMessage, value);
        }

        public List<TaskViewModel> DisplayTasks
        {
            get => _DisplayTasks;
            set => SetProperty(ref _DisplayTasks, value);
        }

        public List<EventViewModel> DisplayEvents
        {
            get => _DisplayEvents;
            set => SetProperty(ref _DisplayEvents, value);
        }

        public bool NoEvents
        {
            get => _NoEvents;
            set => SetProperty(ref _NoEvents, value);
        }

        public string NoEventsMessage
        {
            get => _NoEventsMessage;
            set => SetProperty(ref _NoEventsMessage, value);
        }

        public string EventsMore
        {
            get => _EventsMore;
            set => SetProperty(ref _EventsMore, value);
        }

        public bool HasMoreEvents
        {
            get => _HasMoreEvents;
            set => SetProperty(ref _HasMoreEvents, value);
        }

        /// <summary>
        /// The setter writes the field directly and raises no property change for itself. Instead
        /// it rebuilds the event list from the current user, using the new count.
        /// </summary>
        public int EventsDisplayCount
        {
            get => _EventsDisplayCount;
            set
            {
                _EventsDisplayCount = value;
                PopulateEvents(UserProfile.Instance.User);
            }
        }

        public List<GoalViewModel> DisplayGoals
        {
            get => _DisplayGoals;
            set => SetProperty(ref _DisplayGoals, value);
        }

        public bool NoGoals
        {
            get => _NoGoals;
            set => SetProperty(ref _NoGoals, value);
        }

        public string GoalsMore
        {
            get => _GoalsMore;
            set => SetProperty(ref _GoalsMore, value);
        }

        public bool HasMoreGoals
        {
            get => _HasMoreGoals;
            set => SetProperty(ref _HasMoreGoals, value);
        }

        /// <summary>
        /// A new command is created on each get. Overlapping runs are skipped through `IsBusy`; it
        /// is always reset, because `ReloadDataAsync` catches every exception itself.
        /// </summary>
        public ICommand ReloadCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        await ReloadDataAsync();
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Fetches the current artist from the server and replaces the local copy, then refreshes
        /// the dashboard and notifications. The three flags decide the outcome: a toast is shown
        /// unless the reload succeeded, the server answered Unauthorized, or the user declined to
        /// reload.
        /// </summary>
        private async Task ReloadDataAsync()
        {
            var user = UserProfile.Instance.User;
            var reloaded = false;
            var unauthorized = false;
            var cancelled = false;

            try
            {
                var syncService = Mvx.IoCProvider.Resolve<Services.ISyncService>();
                // Unsynced local changes would be discarded by the reload, so the user is asked to
                // confirm only when the sync queue has items.
                var performRefresh = !syncService.HaveItemsToSync;

                if (!performRefresh)
                {
                    performRefresh = await UserDialogs.ConfirmAsync(new ConfirmConfig
                    {
                        Title = "Please confirm",
                        Message = "You have updates waiting to be synced to be server which will be lost! Do you really want to reload?"
                    });
                }

                if (performRefresh)
                {
                    var currentArtist = await _ArtistService.GetArtist(user.CurrentArtist.ID).ConfigureAwait(false);

                    // A null artist from the service leaves `reloaded` false, so the connection
                    // toast is shown.
                    if (currentArtist != null)
                    {
                        // The queue is cleared only after a replacement artist has arrived, so a
                        // failed fetch keeps pending changes.
                        await syncService.ClearSyncQueue();

                        user.RefreshCurrentArtist(currentArtist);

                        reloaded = true;

                        await PopulateFieldsPostReload();

                        var notificationService = Mvx.IoCProvider.Resolve<Services.INotificationService>();
                        await notificationService.UpdateLocalNotifications();

                        if (!notificationService.RegisteredForPushNotifications)
                        {
                            notificationService.RegisterForPushNotifications();
                        }
                    }
                }
                else
                {
                    cancelled = true;
                }

            }
            catch (Common.SimpleHttpResponseException ex)
            {
                // Unauthorized gets no toast here. Other HTTP status codes and all other
                // exceptions fall through to the toast below.
                if (ex.StatusCode == HttpStatusCode.Unauthorized)
                {
                    unauthorized = true;
                }
            }
            catch (Exception)
            {
            }

            if (!reloaded && !unauthorized && !cancelled)
            {
                Toast("Sorry, we can't connect to the server right now", null, true, 3);
            }
        }

        public bool IsBusy
        {
            get => _IsBusy;
            set => SetProperty(ref _IsBusy, value);
        }

        /// <summary>
        /// True only when `Quote` holds visible text, so a quote made only of whitespace counts as
        /// none.
        /// </summary>
        public bool HaveQuote => !String.IsNullOrWhiteSpace(Quote);

        public bool LoadingQuote
        {
            get => _LoadingQuote;
            set => SetProperty(ref _LoadingQuote, value);
        }
        public string Quote
        {
            get => _Quote;
            set => SetProperty(ref _Quote, value);
        }

        public string QuoteAuthor
        {
            get => _QuoteAuthor;
            set => SetProperty(ref _QuoteAuthor, value);
        }

        /// <summary>
        /// Each command getter here returns a new instance that navigates to a fixed view model;
        /// only `EditProfileCommand` passes an argument, the current artist's ID.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new MvxCommand(Add);
            }
        }
        public ICommand EditProfileCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<ProfileSetupViewModel, string>(UserProfile.Instance.User.CurrentArtist.ID));
            }
        }

        public ICommand AddTaskCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<AddTaskViewModel>());
            }
        }

        public ICommand AddEventCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<AddEventViewModel>());
            }
        }

        public ICommand AddGoalCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<AddGoalViewModel>());
            }
        }

        public ICommand ViewGoalsCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<GoalsViewModel>());
            }
        }

        public ICommand ViewTasksCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<TasksViewModel>());
            }
        }

        public ICommand ViewProjectsCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<ProjectsViewModel>());
            }
        }

        public ICommand ViewEventsCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<ScheduleViewModel>());
            }
        }

        public ICommand ViewFinancesCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<FinanceViewModel>());
            }
        }

        public ICommand ViewVaultCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<VaultViewModel>());
            }
        }

        public ICommand ViewSocialCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<SocialViewModel>());
            }
        }

        /// <summary>
        /// Passes both the server `ID` and the `ClientID` of the tapped task, so the task view
        /// receives both identifiers.
        /// </summary>
        public ICommand ViewTaskCommand
        {
            get
            {
                return new MvxCommand<TaskViewModel>((TaskViewModel task) =>
                {
                    NavigationService.Navigate<TaskViewModel, NavigationModels.TaskViewModelNavigation>(new NavigationModels.TaskViewModelNavigation(task.ID, task.ClientID));
                });
            }
        }

        public ICommand ViewEventCommand
        {
            get
            {
                return new MvxCommand<EventViewModel>((EventViewModel eventObj) =>
                {
                    NavigationService.Navigate<EventViewModel, NavigationModels.EventViewModelNavigation>(new NavigationModels.EventViewModelNavigation(eventObj.ID, eventObj.ClientID));
                });
            }
        }

        /// <summary>
        /// Goal navigation is delegated to the goal view model's own `DetailsCommand` rather than
        /// navigating from here.
        /// </summary>
        public ICommand ViewGoalCommand
        {
            get
            {
                return new MvxCommand<GoalViewModel>((GoalViewModel goal) =>
                {
                    goal.DetailsCommand.Execute(null);
                });
            }
        }

        private void Add()
        {
            NavigationService.Navigate<DashboardAddViewModel>();
        }

        /// <summary>
        /// Created once and cached, so bindings always get the same command instance, which runs
        /// `LoadQuote` again.
        /// </summary>
        public ICommand LoadInspirationCommand
        {
            get
            {
                if (_LoadInspirationCommand == null)
                    _LoadInspirationCommand = new MvxAsyncCommand(LoadQuote);

                return _LoadInspirationCommand;
            }
        }

        /// <summary>
        /// Set by `LoadQuote` on any failure and cleared when the next quote load starts.
        /// </summary>
        public bool HaveQuoteError
        {
            get => _HaveQuoteError;
            set => SetProperty(ref _HaveQuoteError, value);

        }


        #region Local fields
        private int _PendingTasks;
        private int _UpcomingEvents;
        private string _OutstandingGoals;

        private string _CurrencySymbol;
        private string _CurrentBalance;

        private string _TasksMore;
        private bool _HasMoreTasks;
        private bool _NoTasks;
        private string _NoTasksMessage;
        private List<TaskViewModel> _DisplayTasks;

        private List<EventViewModel> _DisplayEvents;
        private bool _NoEvents;
        private string _NoEventsMessage;
        private string _EventsMore;
        private bool _HasMoreEvents;
        /// <summary>
        /// Stays 0 until `Initialize` sets it to 3.
        /// </summary>
        private int _EventsDisplayCount;

        private List<GoalViewModel> _DisplayGoals;
        private bool _NoGoals;
        private string _GoalsMore;
        private bool _HasMoreGoals;

        private bool _IsBusy;

        private bool _LoadingQuote;
        private string _Quote;
        private string _QuoteAuthor;
        private string _Greeting;
        private string _WelcomeMessage;
        private IMvxAsyncCommand _LoadInspirationCommand;
        private bool _HaveQuoteError;
        #endregion
    }
}
