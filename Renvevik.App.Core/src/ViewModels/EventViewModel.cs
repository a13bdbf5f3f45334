/*
 * Shows one event of the current artist from the cached user profile and lets the user change it:
 * attendance, notes, linked vault items, and navigation to edit. There are two ways to build it.
 * The parameterless constructor is for navigation: Prepare loads the event by ID or ClientID,
 * Initialize then loads linked items, and a messenger subscription reloads it on
 * EventsUpdatedMessage. The other constructor is for lists: it takes an Event plus commands from
 * its owner. LoadEvent copies the model into bindable properties whose setters also raise their
 * derived properties. Server changes go through IEventService, after which local collections are
 * rebuilt and updates are published.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Acr.UserDialogs;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Renvevik.App.Core.ViewModels
{
    public class EventViewModel : BaseViewModel, IMvxViewModel<EventViewModelNavigation>
    {
        /// <summary>
        /// Server and client identifiers of the shown event; service calls pass ID ?? ClientID, so
        /// the client ID is used while ID is null.
        /// </summary>
        public string ID { get; set; }
        public string ClientID { get; set; }
        /// <summary>
        /// Set only by the list constructor, from its argument.
        /// </summary>
        public enmEventItemType ItemType { get; set; }

        /// <summary>
        /// Held for the life of the view model so the EventsUpdatedMessage subscription made in the
        /// parameterless constructor stays tied to it.
        /// </summary>
        private readonly MvxSubscriptionToken _Token;
        private readonly IResourceService _ResourceService;
        /// <summary>
        /// Read once, when the instance is created; later subscription changes are not seen. The
        /// Status setter uses it as a gate.
        /// </summary>
        private bool _HaveSubscription =
            UserProfile.Instance.User.CurrentArtist.HasActiveSubscription;

        public EventViewModel()
        {
            IMvxMessenger messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // Only the navigation path subscribes; instances built by the list constructor do not
            // reload on this message.
            _Token = messenger.Subscribe<EventsUpdatedMessage>(OnEventsUpdatedMessage);
            _ResourceService = Mvx.IoCProvider.Resolve<IResourceService>();
        }

        private void OnEventsUpdatedMessage(EventsUpdatedMessage obj)
        {
            // Reloads when the message names this event by either identifier, so an event known
            // here only by ClientID still matches.
            if (obj.ID.IsNotNullAndEquals(ID) || obj.ClientID.IsNotNullAndEquals(ClientID))
            {
                LoadEvent(obj.ID, obj.ClientID);
            }
        }

        /// <summary>
        /// List-item constructor. LoadEvent runs before the commands are assigned, so
        /// StatusUpdatedCommand is still null when Status is set. The Status setter therefore
        /// always stores the value, and StatusUpdated has no command to execute yet.
        /// </summary>
        public EventViewModel(
            Event eventObj,
            MvxCommand<EventViewModel> deleteCommand,
            MvxCommand<EventViewModel> statusUpdatedCommand,
            enmEventItemType itemType)
        {
            _ResourceService = Mvx.IoCProvider.Resolve<IResourceService>();
            LoadEvent(eventObj);
            DeleteCommand = deleteCommand;
            StatusUpdatedCommand = statusUpdatedCommand;
            ItemType = itemType;
        }

        public void Prepare(EventViewModelNavigation parameter)
        {
            // A null parameter or two blank identifiers leave the view model empty; either
            // identifier alone is enough to look up the event.
            if (!string.IsNullOrWhiteSpace(parameter?.ID) ||
                !string.IsNullOrWhiteSpace(parameter?.ClientID))
            {
                LoadEvent(parameter.ID, parameter.ClientID);
            }
        }

        private void LoadEvent(string id, string clientID)
        {
            // Looks only in the profile's in-memory events; if nothing matches, the current state
            // is left unchanged.
            Event eventObj = UserProfile.Instance.User.CurrentArtist.Events
                .FirstOrDefault(e => e.Equals(id, clientID));
            if (eventObj != null)
            {
                LoadEvent(eventObj);
            }
        }

        private void LoadEvent(Event eventObj)
        {
            ID = eventObj.ID;
            ClientID = eventObj.ClientID;
            Name = eventObj.Name;
            // A null description is shown as "-".
            Description = eventObj.Description ?? "-";
            // StartDate and EndDate hold the UTC DateTime of the model's offsets, not local time.
            StartDate = eventObj.StartDate.UtcDateTime;
            // With no end date the previous EndDate is kept, so a reload of an event whose end
            // date was removed keeps the old value.
            if (eventObj.EndDate != null)
            {
                EndDate = eventObj.EndDate.Value.UtcDateTime;
            }
            Contact = eventObj.Contact;
            // Copied into a new collection, and the setter raises Going, NotGoing and their text
            // properties. Local edits in UpdateAttendance change this copy, not the model's list.
            Attendances = new System.Collections.ObjectModel.ObservableCollection<EventAttendance>
                (eventObj.Attendances);
            Income = eventObj.Income;
            Location = eventObj.Location;
            Address = eventObj.Address;
            Longitude = eventObj.Longitude;
            Latitude = eventObj.Latitude;
            // Assigning Status recomputes all four colours through StatusUpdated.
            Status = eventObj.Status;
            DateStatus = eventObj.DateStatus;
            Type = eventObj.Type;
            // Runs last because LoadNotes passes ID and ClientID to each note view model.
            LoadNotes(eventObj);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Expects ID or ClientID to have been set by Prepare, because LoadLinkedItems looks
            // the event up again by those identifiers.
            LoadLinkedItems();
        }

        private void LoadNotes(Event eventObj)
        {
            // Notes are ordered newest first by Timestamp, so NoteText (Notes[0]) shows the latest
            // note. Each note gets the shared cached DeleteNoteCommand.
            Notes = new System.Collections.ObjectModel.ObservableCollection<EventNoteViewModel>(eventObj.Notes
                .Select(n => new EventNoteViewModel(ID, ClientID, n, DeleteNoteCommand))
                .OrderByDescending(n => n.Note.Timestamp));
        }

        private void LoadLinkedItems()
        {
            User user = UserProfile.Instance.User;
            Event eventObj = user.CurrentArtist.Events.FirstOrDefault(e => e.Equals(ID, ClientID));
            // Keeps only artist resources whose ID is listed on the event and that the resource
            // service allows the current user to access.
            IEnumerable<Resource> resources =
                user.CurrentArtist.Resources.Where(
                    r => eventObj.ResourceIDs.Contains(r.ID) && _ResourceService.CanAccessResource(r, user.ID));
            LinkedItems = new System.Collections.ObjectModel.ObservableCollection<VaultItemViewModel>(
                resources.Select(r => Utility.GetVaultItemViewModel(r, DeleteItemCommand)));
            HaveLinkedItems = LinkedItems.Any();
            // HaveLinkedItems is a plain auto-property, so its change has to be raised by hand
            // after the assignment.
            RaisePropertyChanged(nameof(HaveLinkedItems));
        }

        public enum enmEventItemType
        {
            Header,
            Data
        }

        public ICommand ViewItemCommand
        {
            // A new command is built on each get. Text, File, Audio and Image items open their own
            // view models; any other type falls back to the generic VaultItemViewModel.
            get => new MvxCommand<VaultItemViewModel>(item =>
            {
                if (item.Type == VaultItemViewModel.enmType.Text)
                {
                    NavigationService.Navigate<VaultItemNoteViewModel, VaultItemViewModelNavigation>(
                        new VaultItemViewModelNavigation(item.ID, item.ClientID));
                }
                else if (item.Type == VaultItemViewModel.enmType.File)
                {
                    NavigationService.Navigate<VaultItemFileViewModel, VaultItemViewModelNavigation>(
                        new VaultItemViewModelNavigation(item.ID, item.ClientID));
                }
                else if (item.Type == VaultItemViewModel.enmType.Audio)
                {
                    NavigationService.Navigate<VaultItemAudioViewModel, VaultItemViewModelNavigation>(
                        new VaultItemViewModelNavigation(item.ID, item.ClientID));
                }
                else if (item.Type == VaultItemViewModel.enmType.Image)
                {
                    NavigationService.Navigate<VaultItemPhotoViewModel, VaultItemViewModelNavigation>(
                        new VaultItemViewModelNavigation(item.ID, item.ClientID));
                }
                else
                {
                    NavigationService.Navigate<VaultItemViewModel, VaultItemViewModelNavigation>(
                        new VaultItemViewModelNavigation(item.ID, item.ClientID));
                }
            });
        }

        public ICommand DeleteItemCommand
        {
            get => new MvxAsyncCommand<VaultItemViewModel>(async item =>
            {
                // Nothing happens unless the user confirms.
                if (await UserDialogs.ConfirmAsync(new ConfirmConfig
                    { Title = "Delete item link?", OkText = "Yes" }))
                {
                    await CheckSubscription(async () =>
                    {
                        try
                        {
                            ICustomUserDialogs userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
                            // The loading dialog is disposed when the using block ends, on success
                            // or when an exception leaves it.
                            using (userDialogs.Loading("Removing link..."))
                            {
                                IEventService eventService = Mvx.IoCProvider.Resolve<IEventService>();
                                // Removes the link on the server first. Only after it succeeds are
                                // the event update published, the linked items rebuilt from the
                                // profile, and the resource update published.
                                await eventService.DeleteResourceLink(
                                    UserProfile.Instance.User.CurrentArtist.ID,
                                    ID,
                                    item.ID);
                                eventService.PublishEventUpdate(ID, ClientID);
                                LoadLinkedItems();
                                _ResourceService.PublishResourceUpdate(item.ID);
                                Toast("The link has been deleted successfully");
                            }
                        }
                        catch (OfflineException)
                        {
                            ReportError("It looks like you're currently offline, please connect to the internet to be able to remove this link");
                        }
                        catch (HostUnreachableException)
                        {
                            ReportError("It looks like we can't connect to the server, please check your connection and try again");
                        }
                        catch(SimpleHttpResponseException ex)
                        {
                            if (ex.StatusCode == System.Net.HttpStatusCode.BadRequest)
                            {
                                ReportError("Sorry, the data you entered wasn't valid");
                            }
                            else
                            {
                                ReportError("Sorry, something went wrong!");
                            }
                        }
                        catch(Exception ex)
                        {
                            LogException(ex);
                            ReportError("Sorry, something went wrong!");
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Supplied by the owning list; StatusUpdated executes StatusUpdatedCommand with this
        /// instance after the colours are recomputed.
        /// </summary>
        public MvxCommand<EventViewModel> DeleteCommand { get; set; }
        public MvxCommand<EventViewModel> StatusUpdatedCommand { get; set; }
        public Action StatusUpdateCompleteAction { get; set; }

        /// <summary>
        /// Called by every Status assignment, even when the setter keeps the old value, so colours
        /// and the owner's command always run.
        /// </summary>
        private void StatusUpdated()
        {
            UpdateBackgroundColor();
            UpdateDateBackgroundColor();
            UpdateTextColor();
            UpdateDateTextColor();

            StatusUpdatedCommand?.Execute(this);
        }

        public Action AttendanceUpdatedAction { get; set; }

        /// <summary>
        /// True only when exactly one attendance entry for the current user has Attending. With no
        /// entry, or with two such entries, the count is not 1 and the result is false.
        /// </summary>
        public bool Going =>
            Attendances.Count(a =>
                a.UserID == UserProfile.Instance.User.ID &&
                a.Status == EventAttendanceStatus.Attending) == 1;

        public bool NotGoing =>
            Attendances.Count(a =>
                a.UserID == UserProfile.Instance.User.ID &&
                a.Status == EventAttendanceStatus.NotAttending) == 1;


        public ICommand GoingCommand
        {
            // Toggles: if the user is not marked going, it sends Attending; if they already are,
            // it sends Pending. Only events whose DateStatus is Upcoming can be changed.
            get => new MvxAsyncCommand(async () =>
            {
                if (DateStatus == EventDateStatus.Upcoming)
                {
                    if (!Going)
                    {
                        await UpdateAttendance(EventAttendanceStatus.Attending);
                    }
                    else
                    {
                        await UpdateAttendance(EventAttendanceStatus.Pending);
                    }
                }
                else
                {
                    Toast("It looks like this event has already been and gone!");
                }
            });
        }

        public ICommand NotGoingCommand
        {
            // Mirror of GoingCommand for NotAttending, again resetting to Pending when the user is
            // already marked not going.
            get => new MvxAsyncCommand(async () =>
            {
                if (DateStatus == EventDateStatus.Upcoming)
                {
                    if (!NotGoing)
                    {
                        await UpdateAttendance(EventAttendanceStatus.NotAttending);
                    }
                    else
                    {
                        await UpdateAttendance(EventAttendanceStatus.Pending);
                    }
                }
                else
                {
                    Toast("It looks like this event has already been and gone!");
                }
            });
        }

        private async Task UpdateAttendance(EventAttendanceStatus attendanceStatus)
        {
            await CheckSubscription(async () =>
            {
                IEventService eventService = Mvx.IoCProvider.Resolve<IEventService>();
                User user = UserProfile.Instance.User;
                // First is used here rather than FirstOrDefault, so the event must exist in the
                // profile.
                var attendances = user.CurrentArtist.Events
                    .First(e => e.Equals(ID, ClientID)).Attendances;
                var attendee = attendances.Where(a => a.UserID == UserProfile.Instance.User.ID)
                    .FirstOrDefault();
                // A new entry is built for the user's first response. Otherwise the existing entry
                // on the profile's event gets the new status in place, before the request is sent.
                if (attendee == null)
                {
                    attendee = new EventAttendance
                    {
                        UserID = user.ID,
                        Status = attendanceStatus
                    };
                }
                else
                {
                    attendee.Status = attendanceStatus;
                }
                var myAttendee = await eventService.SetAttendance(
                    user.CurrentArtist.ID,
                    ID ?? ClientID,
                    attendee);
                // The entry returned by the server replaces the user's entry at the same index in
                // the bound collection, or is added if the user had none.
                var existingAttendee = Attendances.Where(a =>
                    a.UserID == UserProfile.Instance.User.ID).FirstOrDefault();
                if (existingAttendee != null)
                {
                    Attendances[Attendances.IndexOf(existingAttendee)] = myAttendee;
                }
                else
                {
                    Attendances.Add(myAttendee);
                }
                eventService.PublishEventUpdate(ID);
                // Lets the owner refresh after a change. The toast wording follows the requested
                // status and adds a line about telling the others when Band is true.
                AttendanceUpdatedAction?.Invoke();
                if (attendanceStatus == EventAttendanceStatus.Attending)
                {
                    Toast("Thanks for confirming your attendance" + (Band ? ", I'll let the others know" : string.Empty) + "!");
                }
                else if (attendanceStatus == EventAttendanceStatus.NotAttending)
                {
                    Toast("Ahh...shame you can't make it" + (Band ? ", I'll let the others know" : string.Empty));
                }
                else
                {
                    Toast("So I guess you're still deciding...");
                }
            });
        }

        public ICommand AddNoteCommand
        {
            get => new MvxAsyncCommand(async () =>
            {
                await CheckSubscription(async () =>
                {
                    PromptResult promptResult = await UserDialogs.PromptAsync(new PromptConfig
                    {
                        InputType = InputType.Name,
                        Title = "Note",
                        OkText = "Save"
                    });
                    await AddNote(promptResult);
                });
            });
        }

        private async Task AddNote(PromptResult promptResult)
        {
            // A cancelled prompt does nothing.
            if (promptResult.Ok)
            {
                IEventService eventService = Mvx.IoCProvider.Resolve<IEventService>();
                EventNote note = new EventNote
                {
                    UserID = UserProfile.Instance.User.ID,
                    Timestamp = DateTime.UtcNow,
                    Text = promptResult.Text
                };
                // The returned note is assigned, but the list is rebuilt from the profile's copy
                // of the event, not from the returned note.
                note = await eventService.CreateNote(UserProfile.Instance.User.CurrentArtist.ID, ID ?? ClientID, note);
                Event eventObj = UserProfile.Instance.User.CurrentArtist.Events.FirstOrDefault(e => e.Equals(ID, ClientID));
                LoadNotes(eventObj);
            }
        }

        private MvxCommand<EventNoteViewModel> _DeleteNoteCommand;
        public MvxCommand<EventNoteViewModel> DeleteNoteCommand
        {
            get
            {
                // Created once and cached, unlike the other commands, so every EventNoteViewModel
                // built by LoadNotes holds the same instance.
                _DeleteNoteCommand = _DeleteNoteCommand ?? new MvxCommand<EventNoteViewModel>(note =>
                {
                    CheckSubscription(() => DeleteNote(note));
                });
                return _DeleteNoteCommand;
            }
        }

        /// <summary>
        /// Delete with undo: the note leaves the visible list at once, and the server delete is
        /// sent only after a 3000 ms wait. Tapping Undo cancels the token and rebuilds Notes from
        /// the event. For example, with Undo at 1 s the note reappears at once, and at 3 s the task
        /// sees the cancellation, shows the resurrected toast and sends nothing.
        /// </summary>
        private void DeleteNote(EventNoteViewModel eventNote)
        {
            var tokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = tokenSource.Token;

            // Taken before the delay; both the undo action and the post-delete reload rebuild
            // Notes from this same event object.
            Event eventObj =
                UserProfile.Instance.User.CurrentArtist.Events.FirstOrDefault(e => e.Equals(ID, ClientID));
            var undoCancel = new Task(async () =>
            {
                try
                {
                    await Task.Delay(3000);
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        IEventService eventService = Mvx.IoCProvider.Resolve<IEventService>();
                        await eventService.DeleteNote(
                            UserProfile.Instance.User.CurrentArtist.ID,
                            ID ?? ClientID,
                            eventNote.Note.ID ?? eventNote.Note.ClientID);
                        LoadNotes(eventObj);
                    }
                    else
                    {
                        Toast("Phew...the note has been resurrected!");
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    ReportError("Sorry, something went wrong!");
                }
            }, cancellationToken);
            // Removed before the task starts, so the note disappears from the UI while the delete
            // is still pending.
            Notes.Remove(eventNote);
            undoCancel.Start();
            Toast("Note has been deleted", new ToastAction
            {
                Text = "Undo",
                TextColor = Color.CornflowerBlue,
                Action = () =>
                {
                    tokenSource.Cancel();
                    LoadNotes(eventObj);
                }
            });
        }

        /// <summary>
        /// Only Cancelled gets the second text colour; every other status uses white.
        /// </summary>
        private void UpdateTextColor()
        {
            if (Status != EventStatus.Cancelled)
            {
                TextColor = Color.White;
            }
            else
            {
                TextColor = Color.FromArgb(142, 142, 150);
            }
        }

        /// <summary>
        /// Only Tentative gets a distinct date text colour.
        /// </summary>
        private void UpdateDateTextColor()
        {
            if (Status == EventStatus.Tentative)
            {
                DateTextColor = Color.FromArgb(230, 101, 43);
            }
            else
            {
                DateTextColor = Color.White;
            }
        }

        private void UpdateBackgroundColor()
        {
            if (Status != EventStatus.Cancelled)
            {
                BackgroundColor = Color.FromArgb(37, 37, 47);
            }
            else
            {
                BackgroundColor = Color.FromArgb(50, 49, 63);
            }
        }

        private void UpdateDateBackgroundColor()
        {
            // Only Tentative, Cancelled and Confirmed set a value; any other status keeps the
            // previous DateBackgroundColor.
            if (Status == EventStatus.Tentative)
            {
                DateBackgroundColor = Color.FromArgb(44, 44, 56);
            }
            else if (Status == EventStatus.Cancelled)
            {
                DateBackgroundColor = Color.FromArgb(88, 52, 62);
            }
            else if (Status == EventStatus.Confirmed)
            {
                DateBackgroundColor = Color.FromArgb(66, 76, 52);
            }
        }

        public string Name
        {
            get => _Name;
            set => SetProperty(ref _Name, value);
        }

        public string Description
        {
            get => _Description;
            set => SetProperty(ref _Description, value);
        }

        public DateTime StartDate
        {
            get => _StartDate;
            set => SetProperty(ref _StartDate, value);
        }

        public DateTime? EndDate
        {
            get => _EndDate;
            set => SetProperty(ref _EndDate, value);
        }

        public string Location
        {
            get => _Location;
            set
            {
                // Location and Address both raise FullAddress, which depends on both.
                SetProperty(ref _Location, value);
                RaisePropertyChanged(nameof(FullAddress));
            }
        }

        public string Address
        {
            get => _Address;
            set
            {
                SetProperty(ref _Address, value);
                RaisePropertyChanged(nameof(FullAddress));
            }
        }

        /// <summary>
        /// Location, followed by " - " and Address when Address is not blank. For example, "A" with
        /// "B" gives "A - B", and "A" with blank gives "A".
        /// </summary>
        public string FullAddress => $"{Location}{(string.IsNullOrWhiteSpace(Address) ? string.Empty : " - " + Address)}";

        public double? Longitude
        {
            get => _Longitude;
            set => SetProperty(ref _Longitude, value);
        }

        public double? Latitude
        {
            get => _Latitude;
            set => SetProperty(ref _Latitude, value);
        }

        public Contact Contact
        {
            get => _Contact;
            set => SetProperty(ref _Contact, value);
        }

        public decimal Income
        {
            get => _Income;
            set => SetProperty(ref _Income, value);
        }

        /// <summary>
        /// Income is shown only for Gig or Other events; the Type setter raises this property.
        /// </summary>
        public bool IncomeVisible =>
            Type == EventType.Gig || Type == EventType.Other;

        public EventDateStatus DateStatus
        {
            get => _DateStatus;
            set => SetProperty(ref _DateStatus, value);
        }

        public ObservableCollection<EventNoteViewModel> Notes
        {
            get => _Notes;
            set
            {
                SetProperty(ref _Notes, value);
                // NoteText depends on the first note, so a new collection raises it. Later Remove
                // calls on the same collection do not raise it.
                RaisePropertyChanged(nameof(NoteText));
            }
        }

        /// <summary>
        /// Shows "-" when Notes is null or empty.
        /// </summary>
        public string NoteText => Notes?.Count > 0 ? Notes[0].Note.Text : "-";

        /// <summary>
        /// Going, NotGoing and their text properties are computed from this collection, so a new
        /// collection raises them all.
        /// </summary>
        public ObservableCollection<EventAttendance> Attendances
        {
            get => _Attendances;
            set
            {
                SetProperty(ref _Attendances, value);
                RaisePropertyChanged(nameof(Going));
                RaisePropertyChanged(nameof(NotGoing));
                RaisePropertyChanged(nameof(GoingText));
                RaisePropertyChanged(nameof(NotGoingText));
            }
        }

        public string GoingText
        {
            get
            {
                var members = UserProfile.Instance.User.CurrentArtist.Members;
                // Maps each attending entry to the artist member with the same user ID and drops
                // entries with no matching member. For example, two matched members give "X, Y";
                // none gives "-".
                IEnumerable<string> going = this.Attendances
                    .Where(a => a.Status == EventAttendanceStatus.Attending)
                    .Select(a => members.FirstOrDefault(m => m.ID == a.UserID))
                    .Where(m => m != null)
                    .Select(m => m.ToString());
                return going.Count() > 0 ? string.Join(", ", going) : "-";
            }
        }

        public string NotGoingText
        {
            get
            {
                var members = UserProfile.Instance.User.CurrentArtist.Members;
                // Same as GoingText, but for NotAttending entries.
                IEnumerable<string> notGoing = this.Attendances
                    .Where(a => a.Status == EventAttendanceStatus.NotAttending)
                    .Select(a => members.FirstOrDefault(m => m.ID == a.UserID))
                    .Where(m => m != null)
                    .Select(m => m.ToString());
                return notGoing.Count() > 0 ? string.Join(", ", notGoing) : "-";
            }
        }

        /// <summary>
        /// The attendance summary is shown only when the current artist's type is Band.
        /// </summary>
        public bool ShowAttendanceSummary =>
            UserProfile.Instance.User.CurrentArtist.ArtistType ==
            ArtistType.Band;

        public ObservableCollection<VaultItemViewModel> LinkedItems
        {
            get => _LinkedItems;
            set => SetProperty(ref _LinkedItems, value);
        }

        public bool HaveLinkedItems { get; set; }

        public Color TextColor
        {
            get => _TextColor;
            set => SetProperty(ref _TextColor, value);
        }

        public Color DateTextColor
        {
            get => _DateTextColor;
            set => SetProperty(ref _DateTextColor, value);
        }

        public Color BackgroundColor
        {
            get => _BackgroundColor;
            set => SetProperty(ref _BackgroundColor, value);
        }

        public Color DateBackgroundColor
        {
            get => _DateBackgroundColor;
            set => SetProperty(ref _DateBackgroundColor, value);
        }

        public ICommand EditCommand
        {
            // Opens the add/edit screen for this event, passing both identifiers.
            get => new MvxCommand(() => NavigationService.Navigate<AddEventViewModel, AddEventViewModelNavigation>(
                    new AddEventViewModelNavigation(ID, ClientID)));
        }

        /// <summary>
        /// Backing fields for the bindable properties; the properties write them through
        /// SetProperty so that change notifications fire.
        /// </summary>
        private EventType _Type;
        private EventStatus _Status;
        private string _Name;
        private string _Description;
        private DateTime _StartDate;
        private DateTime? _EndDate;
        private string _Location;
        private string _Address;
        private double? _Longitude;
        private double? _Latitude;
        private Contact _Contact;
        private decimal _Income;
        private EventDateStatus _DateStatus;
        private ObservableCollection<EventNoteViewModel> _Notes;
        private ObservableCollection<EventAttendance> _Attendances;
        private ObservableCollection<VaultItemViewModel> _LinkedItems;
        private Color _TextColor;
        private Color _DateTextColor;
        private Color _BackgroundColor;
        private Color _DateBackgroundColor;

        public EventType Type
        {
            get => _Type;
            set
            {
                SetProperty(ref _Type, value);
                RaisePropertyChanged(nameof(IncomeVisible));
            }
        }

        public EventStatus Status
        {
            get => _Status;
            set
            {
                // The new status is stored only when the user had a subscription at creation or no
                // StatusUpdatedCommand is set. StatusUpdated runs either way, so colours are
                // recomputed and the owner's command is executed with the current status.
                if (_HaveSubscription || StatusUpdatedCommand == null)
                {
                    SetProperty(ref _Status, value);
                }
                StatusUpdated();
            }
        }
    }
}
