/*
 * Lists the current artist's events for either upcoming or past dates, grouped under month header
 * rows. Setting DateStatus, normally from the "Status" bundle value, rebuilds the filter list;
 * selecting a filter or an event type then reruns PopulateEvents over
 * UserProfile.Instance.User.CurrentArtist.Events and refreshes the empty-list and header texts.
 * Messenger notifications and the reload command also rerun PopulateEvents, the reload after
 * fetching fresh events from IEventService. Row commands open the edit, view or clone screens,
 * change an event's status through the service, or delete it after a three-second undo window
 * during which the row stays hidden through _DeletingEvents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using Acr.UserDialogs;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.NavigationModels;
using System.Threading;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common.Enums;
namespace Renvevik.App.Core.ViewModels
{
    public class ScheduleTabViewModel : BaseViewModel
    {
        /// <summary>
        /// The tokens are kept in fields because an MvvmCross messenger subscription lasts only as
        /// long as its token is referenced; dropping them would stop the event and user-refresh
        /// updates.
        /// </summary>
        private readonly MvxSubscriptionToken _EventsUpdatedToken;
        private readonly MvxSubscriptionToken _UserRefreshedToken;
        private IEventService _EventService;
        private IAppMessageService _AppMessageService;
        /// <summary>
        /// Callbacks the view can hook; they are raised from the Filter and Type setters after the
        /// selection flags have been updated.
        /// </summary>
        public Action FilterSelected;
        public Action TypeSelected;
        #region Properties
        private ObservableCollection<EventViewModel> _Events;
        public ObservableCollection<EventViewModel> Events
        {
            get { return _Events; }
            set { SetProperty(ref _Events, value); }
        }
        private EventDateStatus _DateStatus;
        public EventDateStatus DateStatus
        {
            get { return _DateStatus; }
            set
            {
                // Order matters: PopulateFilters assigns Filter, whose setter fills Events, and
                // SetHeaderText reads Events, so the header must come after the filters are
                // rebuilt.
                SetProperty(ref _DateStatus, value);
                PopulateFilters();
                SetEmptyText();
                SetHeaderText();
            }
        }
        private bool _FilterVisible;
        public bool FilterVisible
        {
            get { return _FilterVisible; }
            set { SetProperty(ref _FilterVisible, value); }
        }
        /// <summary>
        /// Only opens the filter panel; it is closed again by the Filter setter once a choice is
        /// made.
        /// </summary>
        public ICommand ShowFilterCommand => new MvxCommand(() => FilterVisible = true);
        private ObservableCollection<FilterViewModel<Event>> _Filters;
        public ObservableCollection<FilterViewModel<Event>> Filters
        {
            get { return _Filters; }
            set { SetProperty(ref _Filters, value); }
        }
        private FilterViewModel<Event> _Filter;
        public FilterViewModel<Event> Filter
        {
            get { return _Filter; }
            set
            {
                SetProperty(ref _Filter, value);
                // Keeps exactly one filter marked Selected, comparing by reference, so the list UI
                // shows a single tick.
                foreach (var filter in Filters.Where(f => f != Filter))
                {
                    filter.Selected = false;
                }
                Filter.Selected = true;
                FilterVisible = false;
                FilterSelected?.Invoke();
                PopulateEvents();
                SetEmptyText();
            }
        }
        /// <summary>
        /// The first entry in Filters ("All Events") counts as the default; EmptyText depends on
        /// this.
        /// </summary>
        public bool DefaultFilterSelected => Filter == Filters.FirstOrDefault();
        private ObservableCollection<EventTypeViewModel> _Types;
        public ObservableCollection<EventTypeViewModel> Types
        {
            get { return _Types; }
            set { SetProperty(ref _Types, value); }
        }
        private EventTypeViewModel _Type;
        public EventTypeViewModel Type
        {
            get { return _Type; }
            set
            {
                SetProperty(ref _Type, value);
                // Same single-selection rule as Filter. In the constructor this setter runs while
                // Filter is still null, so the events are not built until filters exist.
                foreach (var type in Types.Where(t => t != Type))
                {
                    type.Selected = false;
                }
                Type.Selected = true;
                TypeSelected?.Invoke();
                // re populate events using types (only if filters have been populated)
                if (Filter != null)
                {
                    PopulateEvents();
                    SetEmptyText();
                }
            }
        }
        /// <summary>
        /// The default type is the inserted entry at index 0 whose Type is null, meaning no type
        /// restriction.
        /// </summary>
        public bool DefaultTypeSelected => Type == Types.FirstOrDefault();
        private string _EmptyText;
        public string EmptyText
        {
            get { return _EmptyText; }
            set { SetProperty(ref _EmptyText, value); }
        }
        private string _TitleText;
        public string TitleText
        {
            get { return _TitleText; }
            set { SetProperty(ref _TitleText, value); }
        }
        private string _HeaderText;
        public string HeaderText
        {
            get { return _HeaderText; }
            set { SetProperty(ref _HeaderText, value); }
        }
        private bool _NoEvents;
        public bool NoEvents
        {
            get { return _NoEvents; }
            set { SetProperty(ref _NoEvents, value); }
        }
        #endregion
        /// <summary>
        /// Events with a pending delete; PopulateEvents skips them so a rebuild during the undo
        /// window does not bring the row back.
        /// </summary>
        private List<EventViewModel> _DeletingEvents;
        #region Constructors
        public ScheduleTabViewModel()
        {
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _EventsUpdatedToken = messenger.Subscribe<EventsUpdatedMessage>(OnEventsUpdatedMessage);
            _UserRefreshedToken = messenger.Subscribe<UserRefreshedMessage>(OnUserRefreshedMessage);
            _EventService = Mvx.IoCProvider.Resolve<IEventService>();
            _AppMessageService = Mvx.IoCProvider.Resolve<IAppMessageService>();
            // One entry per EventType value, in the enum's declared order, plus the null "all
            // types" entry inserted at the front on the next line.
            Types = new ObservableCollection<EventTypeViewModel>(((EventType[])System.Enum.GetValues(typeof(EventType))).Select(e => new EventTypeViewModel() { Type = e }));
            Types.Insert(0, new EventTypeViewModel() { Type = null });
            Type = Types[0];
            FilterVisible = false;
            _DeletingEvents = new List<EventViewModel>();
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            // Enum.Parse throws if the value is not an EventDateStatus name. Without this key
            // DateStatus keeps its default, no filters are built, Filter stays null and
            // PopulateEvents does nothing.
            if (parameters.Data.ContainsKey("Status"))
            {
                DateStatus = (EventDateStatus)Enum.Parse(typeof(EventDateStatus), parameters.Data["Status"]);
            }
            base.InitFromBundle(parameters);
        }
        #endregion
        #region Event View Models
        // set empty text based on filters
        private void SetEmptyText()
        {
            // Taken when a non-default filter is chosen, or on the past tab when a type is chosen;
            // the message then reads as a generic "matching" notice. For example past, "Last 7
            // days", all types gives this branch because the filter is not the default.
            if (!DefaultFilterSelected || (DateStatus == EventDateStatus.Past && !DefaultTypeSelected))
            {
                EmptyText = $"You don't have any {(DefaultTypeSelected && DefaultFilterSelected ? DateStatus.ToString().ToLower() : "matching")} events";
            }
            else
            {
                // From here the default filter is selected, and either both defaults are in use or
                // the tab is upcoming with a type chosen.
                if (DefaultTypeSelected)
                {
                    EmptyText = DateStatus == EventDateStatus.Upcoming ? _AppMessageService.GetAppMessage(AppMessageType.NoUpcomingEvents) : _AppMessageService.GetAppMessage(AppMessageType.NoPastEvents);
                }
                else
                {
                    // Upcoming tab with one type chosen: Gig, Rehearsal and Meeting have their own
                    // messages, and any other type falls back to the other-events message.
                    EmptyText = Type.Type == EventType.Gig ? _AppMessageService.GetAppMessage(AppMessageType.NoUpcomingGigs) : (Type.Type == EventType.Rehearsal ? _AppMessageService.GetAppMessage(AppMessageType.NoUpcomingRehearsals) : (Type.Type == EventType.Meeting ? _AppMessageService.GetAppMessage(AppMessageType.NoUpcomingMeetings) : _AppMessageService.GetAppMessage(AppMessageType.NoUpcomingOherEvents)));
                }
            }
        }

        private void SetHeaderText()
        {
            HeaderText = $"Hey {UserProfile.Instance.User.FirstName}, {(DateStatus == EventDateStatus.Upcoming ? _AppMessageService.GetAppHeaderText(AppPageHeaderTypes.EventsUpcoming) : _AppMessageService.GetAppHeaderText(AppPageHeaderTypes.EventsPast))}";
            // Any row in Events counts, including header rows. TrimEnd removes every trailing ':'
            // from the configured header before the praise is appended.
            if (DateStatus == EventDateStatus.Upcoming && Events.Any(e => e.DateStatus == EventDateStatus.Upcoming))
            {
                HeaderText = HeaderText.TrimEnd(':') + ", great job staying busy!";
            }
        }

        // populate the filters
        private void PopulateFilters()
        {
            // A new collection is created each time DateStatus changes, so the upcoming and past
            // tabs never share filter objects; the first entry is always "All Events".
            Filters = new ObservableCollection<FilterViewModel<Event>>();
            Filters.Add(new FilterViewModel<Event>()
            {
                Text = "All Events",
                Action = (events) =>
                {
                    // Every filter repeats the DateStatus check, so Events only ever holds events
                    // of the tab's own status, whatever else the filter tests.
                    return events.Where(e => e.DateStatus == DateStatus);
                }
            });
            if (DateStatus == EventDateStatus.Upcoming)
            {
                Filters.Add(new FilterViewModel<Event>()
                {
                    Text = "This week only",
                    Action = (events) =>
                    {
                        var endOfWeek = Utility.GetEndOfWeek();
                        // An event matches if it starts by the end of the week, or if it has an
                        // end date that is no later than the end of the week.
                        return events.Where(e => e.DateStatus == DateStatus && (e.StartDate <= endOfWeek || (e.EndDate.HasValue && e.EndDate.Value <= endOfWeek)));
                    }
                });
                Filters.Add(new FilterViewModel<Event>()
                {
                    Text = "This month only",
                    Action = (events) =>
                    {
                        var now = DateTime.Today;
                        // This is the last moment of the last calendar day of the current month. In a
                        // 30-day month it falls on day 30, so with the <= test an event starting later
                        // that day still matches.
                        var endOfMonth = new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month)).AddDays(1).AddTicks(-1);
                        return events.Where(e => e.DateStatus == DateStatus && (e.StartDate <= endOfMonth || (e.EndDate.HasValue && e.EndDate.Value <= endOfMonth)));
                    }
                });
                // The tentative and confirmed filters are offered only when the current artist's
                // type is Band.
                if (UserProfile.Instance.User.CurrentArtist.ArtistType == ArtistType.Band)
                {
                    Filters.Add(new FilterViewModel<Event>()
                    {
                        Text = "Tentative events only",
                        Action = (events) =>
                        {
                            return events.Where(e => e.DateStatus == DateStatus && e.Status == EventStatus.Tentative);
                        }
                    });
                    Filters.Add(new FilterViewModel<Event>()
                    {
                        Text = "Confirmed events only",
                        Action = (events) =>
                        {
                            return events.Where(e => e.DateStatus == DateStatus && e.Status == EventStatus.Confirmed);
                        }
                    });
                }
            }
            else // past
            {
                Filters.Add(new FilterViewModel<Event>()
                {
                    Text = "Last 7 days",
                    Action = (events) =>
                    {
                        var earliestDate = DateTime.Today.AddDays(-7);
                        // An event matches if it starts on or after midnight seven days ago, or
                        // ends on or after it; today being the 10th gives a cutoff of 00:00 on the
                        // 3rd.
                        return events.Where(e => e.DateStatus == DateStatus && ((e.StartDate >= earliestDate) || (e.EndDate.HasValue && e.EndDate.Value >= earliestDate)));
                    }
                });
                Filters.Add(new FilterViewModel<Event>()
                {
                    Text = "Last 30 days",
                    Action = (events) =>
                    {
                        var earliestDate = DateTime.Today.AddDays(-30);
                        return events.Where(e => e.DateStatus == DateStatus && ((e.StartDate >= earliestDate) || (e.EndDate.HasValue && e.EndDate.Value >= earliestDate)));
                    }
                });
                Filters.Add(new FilterViewModel<Event>()
                {
                    Text = "Last 60 days",
                    Action = (events) =>
                    {
                        var earliestDate = DateTime.Today.AddDays(-60);
                        return events.Where(e => e.DateStatus == DateStatus && ((e.StartDate >= earliestDate) || (e.EndDate.HasValue && e.EndDate.Value >= earliestDate)));
                    }
                });
                Filters.Add(new FilterViewModel<Event>()
                {
                    Text = "Last 90 days",
                    Action = (events) =>
                    {
                        var earliestDate = DateTime.Today.AddDays(-90);
                        return events.Where(e => e.DateStatus == DateStatus && ((e.StartDate >= earliestDate) || (e.EndDate.HasValue && e.EndDate.Value >= earliestDate)));
                    }
                });
            }
            // Assigning through the property, not the field, runs the Filter setter, which fills
            // Events and sets EmptyText.
            Filter = Filters[0];
        }

        // poplulate the event view models
        private void PopulateEvents()
        {
            if (Filter != null)
            {
                // Filter.Action receives the full event list for the current artist and applies
                // both the status check and its own date or status test.
                var events = Filter.Action(UserProfile.Instance.User.CurrentArtist.Events);
                if (Type.Type.HasValue)
                {
                    events = events.Where(e => e.Type == Type.Type.Value);
                }
                if (DateStatus == EventDateStatus.Upcoming)
                {
                    events = events.OrderBy(e => e.StartDate);
                }
                else
                {
                    events = events.OrderByDescending(e => e.StartDate);
                }
                string monthYear = null;
                Events = new ObservableCollection<EventViewModel>();
                foreach (var eventObj in events)
                {
                    // Events with a delete pending are matched by ID and ClientID through the
                    // model's Equals overload and left out.
                    if (!_DeletingEvents.Any(eventViewModel => eventObj.Equals(eventViewModel.ID, eventViewModel.ClientID)))
                    {
                        // Key built from month and year numbers, for example "3 2025". Because the
                        // list is sorted by start date, each month forms one contiguous run, so
                        // events on 5 Mar, 20 Mar and 2 Apr produce a March header, two rows, an
                        // April header and one row.
                        var newMonthYear = $"{eventObj.StartDate.Month} {eventObj.StartDate.Year}";
                        if (monthYear != newMonthYear)
                        {
                            // Header rows carry only the first day of the month and the Header
                            // item type; the edit and view commands ignore them.
                            Events.Add(new EventViewModel()
                            {
                                StartDate = new DateTime(eventObj.StartDate.Year, eventObj.StartDate.Month, 1),
                                ItemType = EventViewModel.enmEventItemType.Header
                            });
                        }
                        monthYear = newMonthYear;
                        Events.Add(new EventViewModel(eventObj, DeleteCommand, StatusUpdatedCommand, EventViewModel.enmEventItemType.Data));
                    }
                }
                // Headers are only added in front of a data row, so a rebuilt list with zero rows
                // means no events matched.
                NoEvents = Events.Count == 0;
            }
        }

        #endregion
        #region Event View Model Commands
        // filter update command
        public ICommand FilterCommand
        {
            get
            {
                // A new command instance is built on every get, unlike the cached row commands
                // below; each one just assigns Filter and so runs the whole setter.
                return new MvxCommand<FilterViewModel<Event>>((filter) =>
                {
                    Filter = filter;
                });
            }
        }
        // type update command
        public ICommand TypeUpdateCommand
        {
            get
            {
                return new MvxCommand<EventTypeViewModel>((type) =>
                {
                    Type = type;
                });
            }
        }
        // edit event command
        private MvxCommand<EventViewModel> _EditEventCommand;
        public ICommand EditEventCommand
        {
            get
            {
                // Built once and cached so bindings keep the same instance. Only data rows
                // navigate; a tap on a month header does nothing.
                _EditEventCommand = _EditEventCommand ?? new MvxCommand<EventViewModel>(eventObj =>
                {
                    if (eventObj.ItemType == EventViewModel.enmEventItemType.Data)
                    {
                        NavigationService.Navigate<AddEventViewModel, AddEventViewModelNavigation>(new AddEventViewModelNavigation(eventObj.ID, eventObj.ClientID, null, null));
                    }
                });
                return _EditEventCommand;
            }
        }
        // view event command
        private MvxCommand<EventViewModel> _ViewEventCommand;
        public ICommand ViewEventCommand
        {
            get
            {
                _ViewEventCommand = _ViewEventCommand ?? new MvxCommand<EventViewModel>(eventObj =>
                {
                    if (eventObj.ItemType == EventViewModel.enmEventItemType.Data)
                    {
                        NavigationService.Navigate<EventViewModel, EventViewModelNavigation>(new EventViewModelNavigation(eventObj.ID, eventObj.ClientID));
                    }
                });
                return _ViewEventCommand;
            }
        }
        // clone event command
        private MvxCommand<EventViewModel> _CloneEventCommand;
        public ICommand CloneEventCommand
        {
            get
            {
                _CloneEventCommand = _CloneEventCommand ?? new MvxCommand<EventViewModel>(eventObj =>
                {
                    // Passes the row's ID and ClientID in the last two arguments and null in the
                    // first two, the reverse of the edit command.
                    NavigationService.Navigate<AddEventViewModel, AddEventViewModelNavigation>(new AddEventViewModelNavigation(null, null, eventObj.ID, eventObj.ClientID));
                });
                return _CloneEventCommand;
            }
        }
        // on events update message
        private void OnEventsUpdatedMessage(EventsUpdatedMessage obj)
        {
            // Rebuilds from the in-memory event list only; filters and selections are kept.
            PopulateEvents();
        }
        // on user refreshed
        private void OnUserRefreshedMessage(UserRefreshedMessage obj)
        {
            PopulateEvents();
        }
        #endregion
        #region Reload Command
        public ICommand ReloadCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    // The finally block clears IsBusy even if the fetch throws, so the refresh
                    // indicator cannot stay on.
                    IsBusy = true;
                    try
                    {
                        await ReloadDataAsync();
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                });
            }
        }

        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { SetProperty(ref _IsBusy, value); }
        }

        private async Task ReloadDataAsync()
        {
            var user = UserProfile.Instance.User;
            // The await resumes on the calling context, so the update of Events below stays on the UI thread.
            var events = await _EventService.GetEvents(user.CurrentArtist.ID);
            // Replaces the artist's event list wholesale, then rebuilds the rows with the current
            // filter and type.
            user.CurrentArtist.Events = events;
            PopulateEvents();
        }
        #endregion
        #region Accept/Decline/Confirm Commands
        private MvxCommand<EventViewModel> _StatusUpdatedCommand;
        public MvxCommand<EventViewModel> StatusUpdatedCommand
        {
            get
            {
                _StatusUpdatedCommand = _StatusUpdatedCommand ?? new MvxCommand<EventViewModel>(async eventViewModel =>
                {
                    // The status change runs through CheckSubscription with StatusUpdated as the
                    // action to perform.
                    await CheckSubscription(() => StatusUpdated(eventViewModel));
                });
                return _StatusUpdatedCommand;
            }
        }


        private async Task StatusUpdated(EventViewModel eventViewModel)
        {
            // Looks up the stored model event for the row by ID and ClientID, and copies the row's
            // new status onto it before sending it to the service.
            var eventObj = UserProfile.Instance.User.CurrentArtist.Events.FirstOrDefault(e => e.Equals(eventViewModel.ID, eventViewModel.ClientID));
            eventObj.Status = eventViewModel.Status;
            var newEvent = await _EventService.EditEvent(UserProfile.Instance.User.CurrentArtist.ID, eventObj);
            // Publishes the update using the IDs returned by the service, and the toast text
            // follows the status the service returned, not the one requested.
            _EventService.PublishEventUpdate(newEvent.ID, newEvent.ClientID);
            if (newEvent.Status == EventStatus.Confirmed)
            {
                Toast("Event has been confirmed!");
            }
            else if (newEvent.Status == EventStatus.Cancelled)
            {
                Toast("Event has been cancelled!");
            }
            else
            {
                Toast("Event is now tentative");
            }
            // Tells the row that the update has finished, after the toast has been shown.
            eventViewModel.StatusUpdateCompleteAction?.Invoke();
        }
        #endregion
        #region Delete Command
        private MvxCommand<EventViewModel> _DeleteCommand;
        public MvxCommand<EventViewModel> DeleteCommand
        {
            get
            {
                _DeleteCommand = _DeleteCommand ?? new MvxCommand<EventViewModel>(
                    eventViewModel => CheckSubscription(() => DeleteEvent(eventViewModel)));
                return _DeleteCommand;
            }
        }
        private void DeleteEvent(EventViewModel eventViewModel)
        {
            // Each delete gets its own token source; the Undo action in the toast cancels it.
            var tokenSource = new CancellationTokenSource();
            var cancellationToken = tokenSource.Token;
            Func<Task> task = async () =>
            {
                // The delay is not tied to the token, so Undo does not end the wait early; the
                // token is only checked after the full three seconds.
                await Task.Delay(3000);
                // Removed before the check on either path, so a later PopulateEvents will show the
                // event again unless it has been deleted on the service.
                _DeletingEvents.Remove(eventViewModel);
                if (!cancellationToken.IsCancellationRequested)
                {
                    // Uses the server ID when present, otherwise the ClientID.
                    await _EventService.DeleteEvent(UserProfile.Instance.User.CurrentArtist.ID, eventViewModel.ID ?? eventViewModel.ClientID);
                    _EventService.PublishEventUpdate();
                }
                else
                {
                    // Undo path: the event is no longer in _DeletingEvents, so rebuilding the rows
                    // puts it back in place.
                    PopulateEvents();
                    Toast("Phew...the event has been resurrected!");
                }
            };
            // Added to the pending list before the row is removed, so any rebuild during the wait
            // also keeps it hidden.
            _DeletingEvents.Add(eventViewModel);
            Events.Remove(eventViewModel);
            // Started without awaiting, so the toast with Undo appears at once while the
            // three-second wait runs.
            task();
            Toast("Event has been deleted", new ToastAction()
            {
                Text = "Undo",
                TextColor = System.Drawing.Color.CornflowerBlue,
                Action = () =>
                {
                    // Has an effect only if pressed before the delay ends and the token is
                    // checked; after that the delete has already been sent.
                    tokenSource.Cancel();
                }
            });
            // Only data rows are removed here, so a month header left with no events still counts
            // toward Events.Count.
            NoEvents = Events.Count == 0;
        }
        #endregion
        #region Refresh Maintenance Command
        public MvxCommand RefreshEvents
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Publishes an update without IDs; this command does not rebuild the rows
                    // itself.
                    _EventService.PublishEventUpdate();
                });
            }
        }
        #endregion
        #region Add Event Command
        public ICommand AddEventCommand
        {
            get
            {
                // Built anew on each get; navigates to the add screen with no navigation model.
                return new MvxCommand(() => NavigationService.Navigate<AddEventViewModel>());
            }
        }
        #endregion
    }
}
