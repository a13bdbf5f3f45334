/*
 * Runs the screen for creating, cloning or editing one of the current artist's events. Prepare
 * stores the ids from navigation, and Initialize then fills the type and status lists and picks a
 * mode: edit when ID or ClientID is set, clone when a cloned-from id is set, otherwise a blank new
 * event typed as Gig. The picker commands write date and time parts separately and fill in end
 * values left unset. MainActionCommand sends the user to AddAsync or SaveAsync, which validate,
 * join each date with its time into a DateTimeOffset, call IEventService, publish an update, track
 * analytics and close the screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using MvvmValidation;

namespace Renvevik.App.Core.ViewModels
{
    public class AddEventViewModel : BaseViewModel, ISubscriptionRequired, IMvxViewModel<AddEventViewModelNavigation>
    {
        #region Service

        /// <summary>
        /// Creates and edits events and publishes update notifications after either succeeds.
        /// </summary>
        private readonly IEventService _EventService;

        #endregion
        #region Common Public

        /// <summary>
        /// Together with ClientID this picks out the event being edited via Event.Equals(ID,
        /// ClientID); if either is non-null, Initialize enters edit mode.
        /// </summary>
        public string ID { get => _ID; set => SetProperty(ref _ID, value); }
        public string ClientID { get => _ClientID; set => SetProperty(ref _ClientID, value); }
        /// <summary>
        /// Chooses which command MainActionCommand returns, and whether SetValidationRules adds the
        /// start-date-not-in-past rule.
        /// </summary>
        public bool NewEvent { get => _NewEvent; set => SetProperty(ref _NewEvent, value); }
        /// <summary>
        /// Set only by Prepare and raises no change notification; in create mode a non-null value
        /// here or in ClonedFromClientID names the event whose fields are copied.
        /// </summary>
        public string ClonedFromID { get; set; }
        public string ClonedFromClientID { get; set; }
        public string Title { get => _Title; set => SetProperty(ref _Title, value); }
        public string Name { get => _Name; set => SetProperty(ref _Name, value); }
        public string Description { get => _Description; set => SetProperty(ref _Description, value); }
        public string ActionTitle { get => _ActionTitle; set => SetProperty(ref _ActionTitle, value); }
        /// <summary>
        /// DateTime.MinValue means no start date has been chosen; both the picker and the
        /// validation rules test for that value.
        /// </summary>
        public DateTime StartDate { get => _StartDate; set => SetProperty(ref _StartDate, value); }
        /// <summary>
        /// Null until the user picks a time; AddAsync and SaveAsync add it to StartDate to form the
        /// start instant.
        /// </summary>
        public TimeSpan? StartTime { get => _StartTime; set => SetProperty(ref _StartTime, value); }
        public DateTime? EndDate { get => _EndDate; set => SetProperty(ref _EndDate, value); }
        public TimeSpan? EndTime { get => _EndTime; set => SetProperty(ref _EndTime, value); }
        public ObservableCollection<EventTypeViewModel> Types { get => _Types; set => SetProperty(ref _Types, value); }
        /// <summary>
        /// Every assignment runs the whole setter, so the selection flags, TypeSelected and
        /// IncomeVisible stay in step with the chosen type; Types must already be filled before
        /// this is set.
        /// </summary>
        public EventTypeViewModel Type
        {
            get => _Type;
            set
            {
                SetProperty(ref _Type, value);

                //Updates selected State
                foreach (var t in Types.Where(t => t != Type))
                    t.Selected = false;
                Type.Selected = true;

                // Callback for the view, raised after each type change once the selection flags
                // are updated.
                TypeSelected?.Invoke();

                // IncomeVisible is computed from Type and has no backing field, so its change has
                // to be raised here by hand.
                RaisePropertyChanged(nameof(IncomeVisible));
            }
        }

        public string Location { get => _Location; set => SetProperty(ref _Location, value); }
        public string Address { get => _Address; set => SetProperty(ref _Address, value); }
        public double? Longitude { get => _Longitude; set => SetProperty(ref _Longitude, value); }
        public double? Latitude { get => _Latitude; set => SetProperty(ref _Latitude, value); }
        public decimal Income { get => _Income; set => SetProperty(ref _Income, value); }
        public string Status { get => _Status; set => SetProperty(ref _Status, value); }
        public ObservableCollection<string> Statuses { get => _Statuses; set => SetProperty(ref _Statuses, value); }
        public string Notes { get => _Notes; set => SetProperty(ref _Notes, value); }

        //Business Logic
        public bool IncomeVisible => Type.Type == EventType.Gig ||
                                     Type.Type == EventType.Other;

        #endregion
        #region Public Methods

        /// <summary>
        /// Copies a stored event into the form, splitting each DateTimeOffset into a date at
        /// midnight and a time of day; a start of 19:30:45.600 becomes StartDate at 00:00 of that
        /// day and StartTime 19:30:45, losing the fraction of a second.
        /// </summary>
        private void PopulateFromExistingEvent(Event eventObj)
        {
            Name = eventObj.Name;
            // Types holds one entry per EventType value, so this finds a match for any defined
            // type and goes through the Type setter.
            Type = Types.First(t => t.Type == eventObj.Type);

            //No need to update status if its cancelled since this is a cloned event
            if (eventObj.Status != EventStatus.Cancelled ||
                (ClonedFromID == null && ClonedFromClientID == null))
            {
                // A cancelled source being cloned leaves Status null, because create mode removes
                // Cancelled from Statuses; the required rule then makes the user pick a status.
                Status = eventObj.Status.ToString();
            }

            Description = eventObj.Description;

            StartDate = eventObj.StartDate.Date;
            StartTime = new TimeSpan(eventObj.StartDate.Hour, eventObj.StartDate.Minute, eventObj.StartDate.Second);
            // An event with no end leaves EndDate and EndTime null, which also skips all end-date
            // validation rules.
            if (eventObj.EndDate != null)
            {
                EndDate = eventObj.EndDate.Value.Date;
                EndTime = new TimeSpan(eventObj.EndDate.Value.Hour, eventObj.EndDate.Value.Minute, eventObj.EndDate.Value.Second);
            }
            Location = eventObj.Location;
            Address = eventObj.Address;
            Longitude = eventObj.Longitude;
            Latitude = eventObj.Latitude;
            Income = eventObj.Income;
            // Only the first note's text is shown in the single Notes field.
            if(eventObj.Notes.Count > 0)
            {
                Notes = eventObj.Notes[0].Text;
            }
        }

        #endregion
        #region 2 - Command Handling

        /// <summary>
        /// Each read of this property builds a new command; the picker allows no earlier date than
        /// today and opens on today while StartDate is still unset.
        /// </summary>
        public ICommand LoadStartDatePickerCommand => new MvxAsyncCommand(async () =>
        {
            var dateResult = await UserDialogs.DatePromptAsync(new DatePromptConfig
            {
                MinimumDate = DateTime.Today,
                Title = "Select a date",
                OkText = "OK",
                CancelText = "Cancel",
                SelectedDate = StartDate == DateTime.MinValue ? DateTime.Today : StartDate
            });

            UpdateStartDate(dateResult);
        });
        /// <summary>
        /// Cancelling the dialog changes nothing; on OK, an unset end date is set to the same day
        /// so the end picker opens near the start.
        /// </summary>
        private void UpdateStartDate(DatePromptResult dateResult)
        {
            if (dateResult.Ok)
            {
                StartDate = dateResult.SelectedDate;

                //Update the selected end date to the new start date if end date is not already set
                if (EndDate == null)
                {
                    EndDate = StartDate;
                }
            }
        }

        public ICommand LoadStartTimePickerCommand => new MvxAsyncCommand(async () =>
        {
            var timeResult = await UserDialogs.TimePromptAsync(new TimePromptConfig
            {
                Title = "Select a time",
                OkText = "OK",
                CancelText = "Cancel",
                SelectedTime = StartTime,
                MinuteInterval = 5
            });

            UpdateStartTime(timeResult);
        });
        /// <summary>
        /// On OK, an unset end time defaults to two hours after the start: a start of 21:00 gives
        /// 23:00, while 23:00 gives a TimeSpan of 25 hours, which EndDate + EndTime turns into
        /// 01:00 on the following day.
        /// </summary>
        private void UpdateStartTime(TimePromptResult timeResult)
        {
            if (timeResult.Ok)
            {
                StartTime = timeResult.SelectedTime;

                //Update the selected end time to the new start time + 2 hours if end time not already set
                if (EndTime == null)
                {
                    EndTime = StartTime.Value.Add(new TimeSpan(2, 0, 0));
                }
            }
        }

        /// <summary>
        /// Opens on the chosen end date, or on today when none is set.
        /// </summary>
        public ICommand LoadEndDatePickerCommand => new MvxAsyncCommand(async () =>
        {
            var dateResult = await UserDialogs.DatePromptAsync(new DatePromptConfig
            {
                MinimumDate = DateTime.Today,
                Title = "Select a date",
                OkText = "OK",
                CancelText = "Cancel",
                SelectedDate = EndDate ?? DateTime.Today
            });

            UpdateEndDate(dateResult);
        });
        /// <summary>
        /// Cancelling leaves EndDate as it was.
        /// </summary>
        private void UpdateEndDate(DatePromptResult dateResult)
        {
            if (dateResult.Ok) EndDate = dateResult.SelectedDate;
        }

        public ICommand LoadEndTimePickerCommand => new MvxAsyncCommand(async () =>
        {
            var timeResult = await UserDialogs.TimePromptAsync(new TimePromptConfig
            {
                Title = "Select a time",
                OkText = "OK",
                CancelText = "Cancel",
                SelectedTime = EndTime,
                MinuteInterval = 5
            });

            UpdateEndTime(timeResult);
        });
        /// <summary>
        /// Cancelling leaves EndTime as it was.
        /// </summary>
        private void UpdateEndTime(TimePromptResult timeResult)
        {
            if (timeResult.Ok) EndTime = timeResult.SelectedTime;
        }

        /// <summary>
        /// Passes the tapped type through the Type setter so the selection flags and IncomeVisible
        /// update.
        /// </summary>
        public ICommand TypeUpdateCommand => new MvxCommand<EventTypeViewModel>(type =>
        {
            Type = type;
        });

        public ICommand AddCommand => new MvxAsyncCommand(AddAsync);
        /// <summary>
        /// Builds a new event from the form and creates it for the current artist; returns early
        /// without a message from this method if validation fails.
        /// </summary>
        private async Task AddAsync()
        {
            if (!Validate()) { return; }

            //Get the current user
            var user = UserProfile.Instance.User;

            //Get the event deets
            var startdate = Common.Utility.ConvertDateTimeToOffset(StartDate + StartTime.Value);

            DateTimeOffset? enddate = null;
            //If EndDate is not set, then an exception will occur if StartDate + EndTime
            //The logic mean that it will only store the EndTime if EndDate is set otherwise only the start date and time will be stored
            if (EndDate.HasValue)
            {
                // EndTime.Value is non-null here because a rule requires an end time whenever
                // EndDate is set.
                enddate = Common.Utility.ConvertDateTimeToOffset(EndDate.Value + EndTime.Value);
            }

            // Status always holds one of the names taken from Enum.GetNames, so parsing maps it
            // back to the same member.
            var status = (EventStatus)Enum.Parse(typeof(EventStatus), Status);

            List<EventNote> notes = new List<EventNote>();
            // A blank or whitespace-only note adds no entry, so the event is created with an empty
            // note list.
            if (!string.IsNullOrWhiteSpace(Notes))
            {
                notes.Add(new EventNote
                {
                    Text = Notes,
                    Timestamp = DateTimeOffset.Now.ToUniversalTime(),
                    UserID = UserProfile.Instance.User.ID
                });
            }

            //Create the event
            try
            {
                var eventObj = new Event
                {
                    Name = Name,
                    Description = Description,
                    Location = Location,
                    Address = Address,
                    Longitude = Longitude,
                    Latitude = Latitude,
                    Type = Type.Type.Value,
                    Status = status,
                    Income = IncomeVisible ? Income : 0,
                    StartDate = startdate,
                    EndDate = enddate,
                    Notes = notes
                };

                // The returned event is discarded; only success or an exception matters here.
                _ = await _EventService.CreateEvent(user.CurrentArtist.ID, eventObj)
                    .ConfigureAwait(false);

                // Called without ids, unlike SaveAsync, which passes the edited event's ID and
                // ClientID.
                _EventService.PublishEventUpdate();

                AnalyticsManager.TrackEvent("New Event Created",
                    new Dictionary<string, object> { { "Type", Type.Type.Value.ToString() } });

                await NavigationService.Close(this);
            }
            catch (Exception e)
            {
                // Any exception from building, creating, publishing, tracking or closing is logged
                // and the screen stays open; validation and date conversion run before the try
                // block.
                LogException(e);
                Toast("Sorry, something went wrong. Could you please try again?", null, true);
            }
        }

        public ICommand SaveCommand => new MvxAsyncCommand(SaveAsync);
        /// <summary>
        /// Finds the stored event by ID and ClientID and writes the form values onto that same
        /// object before EditEvent is called; Notes are not written back here.
        /// </summary>
        private async Task SaveAsync()
        {
            if (!Validate()) { return; }

            //Validation has been successful, commence calling the API to save event
            //Get the current user
            var user = UserProfile.Instance.User;

            //Get the event to be edited
            var eventObj = user.CurrentArtist.Events.FirstOrDefault(e => e.Equals(ID, ClientID));

            //Get the new event deets
            eventObj.Name = Name;
            eventObj.Description = Description;
            eventObj.Location = Location;
            eventObj.Address = Address;
            eventObj.Longitude = Longitude;
            eventObj.Latitude = Latitude;
            eventObj.Type = Type.Type.Value;
            // Parsed from the status name the same way as in AddAsync.
            eventObj.Status = (EventStatus)Enum.Parse(typeof(EventStatus), Status);
            eventObj.Income = IncomeVisible ? Income : 0;

            // Joined in the same way as in AddAsync; validation makes StartTime.Value safe to read
            // here.
            var startdate = Common.Utility.ConvertDateTimeToOffset(StartDate + StartTime.Value);

            DateTimeOffset? enddate = null;
            //If EndDate is not set, then an exception will occur if StartDate + EndTime
            //The logic mean that it will only store the EndTime if EndDate is set otherwise only the start date and time will be stored
            if (EndDate.HasValue)
            {
                enddate = Common.Utility.ConvertDateTimeToOffset(EndDate.Value + EndTime.Value);
            }

            eventObj.StartDate = startdate;
            eventObj.EndDate = enddate;

            //Edit the event
            try
            {
                //Edit the event
                eventObj = await _EventService.EditEvent(user.CurrentArtist.ID, eventObj).ConfigureAwait(false);

                _EventService.PublishEventUpdate(eventObj.ID, eventObj.ClientID);

                AnalyticsManager.TrackEvent("Event Updated",
                      new Dictionary<string, object> { { "Type", Type.Type.Value.ToString() } });

                await NavigationService.Close(this);
            }
            catch (Exception e)
            {
                // Same handling as in AddAsync: log the exception, show a toast, keep the screen
                // open.
                LogException(e);
                Toast("Sorry, something went wrong. Could you please try again?", null, true);
            }
        }

        /// <summary>
        /// Read each time it is bound, so the command follows whatever NewEvent holds at that
        /// moment.
        /// </summary>
        public ICommand MainActionCommand => NewEvent ? AddCommand : SaveCommand;

        #endregion
        #region 3 - Validation
        /// <summary>
        /// The if tests run when this method runs, not each time Validate is called, so NewEvent,
        /// EndDate, ID and ClientID must already hold their values by then.
        /// </summary>
        protected override void SetValidationRules()
        {
            Validator.AddRequiredRule(() => Name, "Looks like you forgot to enter the name");
            Validator.AddRequiredRule(() => Type, "Looks like you forgot to enter the event type");
            Validator.AddRequiredRule(() => Location, "Looks like you forgot to enter the location");

            Validator.AddRequiredRule(() => Status, "Looks like you forgot to enter the status");

            // MinValue is the unset marker; the required-rule helper is not used because a
            // DateTime is never null.
            Validator.AddRule(() => StartDate, () => RuleResult.Assert(StartDate != DateTime.MinValue, "Looks like you forgot to enter the start date"));
            // Only new events must start today or later, so editing an old event keeps its past
            // date valid.
            if (NewEvent)
                Validator.AddRule(() => StartDate, () => RuleResult.Assert(StartDate >= DateTime.Today, "The start date cannot be a date in the past"));

            Validator.AddRule(() => StartTime, () => RuleResult.Assert(StartTime != null, "Looks like you forgot to enter the start time"));

            if (EndDate != null)
            {
                // Applies only when both ID and ClientID are non-null; an edit known by just one
                // of them skips this rule.
                if(ID != null && ClientID != null)
                Validator.AddRule(() => EndDate, () => RuleResult.Assert(EndDate >= DateTime.Today, "The end date cannot be a date in the past"));

                Validator.AddRule(() => EndTime, () => RuleResult.Assert(EndTime != null, "Looks like you forgot to enter the end time"));

                // Compares full instants using lifted nullable arithmetic: if any part is null the
                // comparison is false and the rule fails. An end at 19:00 on the start day fails
                // against a start at 20:00; 01:00 on the next day passes.
                Validator.AddRule(() => EndDate, () => RuleResult.Assert(EndDate + EndTime > StartDate + StartTime, "The end date should be after the start date"));
            }
        }
        #endregion


        /// <summary>
        /// A null parameter leaves all four ids null, so Initialize opens a blank new event.
        /// </summary>
        public void Prepare(AddEventViewModelNavigation parameter)
        {
            ID = parameter?.ID;
            ClientID = parameter?.ClientID;
            ClonedFromID = parameter?.ClonedFromID;
            ClonedFromClientID = parameter?.ClonedFromClientID;
        }

        /// <summary>
        /// Public delegate field that the view assigns; invoked by the Type setter.
        /// </summary>
        public System.Action TypeSelected;

        private string _ID;
        private string _ClientID;
        private bool _NewEvent;
        private string _Title;
        private string _Name;
        private string _Description;
        private string _ActionTitle;
        private DateTime _StartDate;
        private TimeSpan? _StartTime;
        private DateTime? _EndDate;
        private TimeSpan? _EndTime;
        private ObservableCollection<EventTypeViewModel> _Types;
        private EventTypeViewModel _Type;
        private string _Location;
        private string _Address;
        private double? _Longitude;
        private double? _Latitude;
        private decimal _Income;
        private string _Status;
        private ObservableCollection<string> _Statuses;
        private string _Notes;

        /// <summary>
        /// Fills Types before any Type assignment, because the Type setter walks that collection;
        /// the mode branch then depends on the ids stored by Prepare.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            //Get all the types
            Types = new ObservableCollection<EventTypeViewModel>(((EventType[])Enum.GetValues(typeof(EventType))).Select(e =>
                new EventTypeViewModel
                {
                    Type = e,
                    Selected = false,
                    Filter = false
                }));

            //Get statuses
            Statuses = new ObservableCollection<string>(Enum.GetNames(typeof(EventStatus)));

            // Either id alone is enough to select edit mode, and the stored event is then looked
            // up by both.
            if (ID != null || ClientID != null)
            {
                //Edit Mode
                Title = "EDIT EVENT";
                NewEvent = false;
                ActionTitle = "SAVE";

                var eventObj = UserProfile.Instance.User.CurrentArtist.Events
                               .FirstOrDefault(e => e.Equals(ID, ClientID));

                PopulateFromExistingEvent(eventObj);
                AnalyticsManager.TrackEvent("Edit Event Launched");
            }
            else
            {
                //Create Mode
                Title = "NEW EVENT";
                NewEvent = true;
                ActionTitle = "ADD";
                // New events cannot start as cancelled, so that name is taken out of the choices
                // only in create mode.
                Statuses.Remove(EventStatus.Cancelled.ToString());

                if (ClonedFromID != null || ClonedFromClientID != null)
                {
                    var eventObj = UserProfile.Instance.User.CurrentArtist.Events
                        .FirstOrDefault(e => e.Equals(ClonedFromID, ClonedFromClientID));

                    PopulateFromExistingEvent(eventObj);
                    AnalyticsManager.TrackEvent("Add Event Launched - cloning");
                    Toast("This event has been cloned from your existing event", null, true);
                }
                else
                {
                    // Defaulting to Gig marks it selected and makes IncomeVisible true, with
                    // income starting at zero.
                    Type = Types.First(t => t.Type == Common.Enums.EventType.Gig);
                    Income = decimal.Zero;
                    AnalyticsManager.TrackEvent("Add Event Launched");
                }
            }
        }

        public AddEventViewModel(IEventService eventService)
        {
            // Kept for creating and editing events and for publishing updates once either call
            // succeeds.
            _EventService = eventService;
        }
    }
}
