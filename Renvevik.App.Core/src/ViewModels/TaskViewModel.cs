/*
 * Shows one task, either as a list row built from a Task with delete and status-change commands
 * passed in, or as a detail screen reached by navigation and reloaded when a matching
 * TasksUpdatedMessage arrives. Both paths copy the task's fields in LoadTask(Task), reading the
 * current artist from UserProfile to resolve the project name and the assignee text. Setting
 * Status recomputes the due-date text and the three colours. Linked vault items are loaded in
 * Initialize and rebuilt after a link is removed.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.ViewModels
{
    public class TaskViewModel : BaseViewModel, IMvxViewModel<TaskViewModelNavigation>
    {
        private readonly MvxSubscriptionToken _Token;
        private readonly IResourceService _ResourceService;

        private TaskStatus _Status;
        private string _Name, _Description;
        private DateTime _DueDate;
        private string _DueDateText;
        private Color _DateTextColor, _BorderColor, _TextColor;
        private DateTime? _CompletedDate;
        private bool _HighPriority;
        private bool _Recurring;
        private TaskRecurrence _Recurrence;
        private string _AssignedTo;
        private bool _Loading;
        private ObservableCollection<VaultItemViewModel> _LinkedItems;
        private string _ProjectName;

        /// <summary>
        /// Read once, when the instance is created.
        /// </summary>
        private bool _HaveSubscription = UserProfile.Instance.User.CurrentArtist.HasActiveSubscription;

        public string ID { get; set; }
        public string ClientID { get; set; }
        public TaskStatus Status
        {
            get => _Status;
            set
            {
                // A detail screen has no StatusUpdatedCommand, so its status is always accepted. A
                // list row that has one accepts changes only when the artist has a subscription.
                // StatusUpdated runs even when the value is unchanged, so reassigning the same
                // status still refreshes the display values.
                if (_HaveSubscription || StatusUpdatedCommand == null)
                {
                    SetProperty(ref _Status, value);
                    StatusUpdated();
                }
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
        public DateTime DueDate
        {
            get => _DueDate;
            set => SetProperty(ref _DueDate, value);
        }
        public string DueDateText
        {
            get => _DueDateText;
            set => SetProperty(ref _DueDateText, value);
        }
        public Color DateTextColor
        {
            get => _DateTextColor;
            set => SetProperty(ref _DateTextColor, value);
        }
        public Color BorderColor
        {
            get => _BorderColor;
            set => SetProperty(ref _BorderColor, value);
        }
        public Color TextColor
        {
            get => _TextColor;
            set => SetProperty(ref _TextColor, value);
        }
        public DateTime? CompletedDate
        {
            get => _CompletedDate;
            set => SetProperty(ref _CompletedDate, value);
        }
        public bool HighPriority
        {
            get => _HighPriority;
            set => SetProperty(ref _HighPriority, value);
        }
        public bool Recurring
        {
            get => _Recurring;
            set => SetProperty(ref _Recurring, value);
        }
        public TaskRecurrence Recurrence
        {
            get => _Recurrence;
            set => SetProperty(ref _Recurrence, value);
        }
        public string AssignedTo
        {
            get => _AssignedTo;
            set => SetProperty(ref _AssignedTo, value);
        }

        /// <summary>
        /// True only when the current artist has two or more members.
        /// </summary>
        public bool AssignedToVisible => UserProfile.Instance.User.CurrentArtist.Members.Count > 1;

        public ObservableCollection<VaultItemViewModel> LinkedItems
        {
            get => _LinkedItems;
            set => SetProperty(ref _LinkedItems, value);
        }
        /// <summary>
        /// Set by LoadLinkedItems once LinkedItems is rebuilt; it raises no property-change
        /// notification.
        /// </summary>
        public bool HaveLinkedItems { get; set; }

        public string ProjectName
        {
            get => _ProjectName;
            set => SetProperty(ref _ProjectName, value);
        }

        /// <summary>
        /// A new command is built on each read; it opens the edit screen for this task by both
        /// identifiers.
        /// </summary>
        public ICommand EditCommand => new MvxCommand(() => NavigationService.Navigate<AddTaskViewModel, AddTaskViewModelNavigation>(new AddTaskViewModelNavigation(ID, ClientID)));

        public void Prepare(TaskViewModelNavigation parameter)
        {
            // A task loads when either identifier is non-blank; a null parameter leaves every
            // field at its default.
            if (!string.IsNullOrWhiteSpace(parameter?.ID) || !string.IsNullOrWhiteSpace(parameter?.ClientID))
                LoadTask(parameter.ID, parameter.ClientID);
        }

        private void LoadTask(string id, string clientID)
        {
            // No match leaves the current field values as they were.
            var task = UserProfile.Instance.User.CurrentArtist.Tasks.FirstOrDefault(t => t.Equals(id, clientID));

            if (task != null) LoadTask(task);
        }

        /// <summary>
        /// Used for the detail screen: DeleteCommand and StatusUpdatedCommand stay null here. The
        /// token is kept in a field because an MvvmCross subscription lasts only while its token is
        /// referenced.
        /// </summary>
        public TaskViewModel(IMvxMessenger messenger) : base()
        {
            _Loading = false;

            _Token = messenger.Subscribe<TasksUpdatedMessage>(OnTasksUpdatedMessage);

            _ResourceService = Mvx.IoCProvider.Resolve<IResourceService>();
        }

        /// <summary>
        /// Prepare runs before Initialize in the MvvmCross lifecycle, so ID and ClientID are
        /// already set when the linked items are looked up.
        /// </summary>
        public override async System.Threading.Tasks.Task Initialize()
        {
            await base.Initialize();

            LoadLinkedItems();
        }

        private void OnTasksUpdatedMessage(TasksUpdatedMessage obj)
        {
            // A message matching on either identifier reloads the task with the identifiers the
            // message carries.
            if (obj.ID.IsNotNullAndEquals(ID) || obj.ClientID.IsNotNullAndEquals(ClientID))
                LoadTask(obj.ID, obj.ClientID);
        }

        /// <summary>
        /// Used for list rows. LoadTask runs before StatusUpdatedCommand is assigned, so the Status
        /// assignment inside it passes the subscription check even when the artist has no
        /// subscription.
        /// </summary>
        public TaskViewModel(Task task, MvxCommand<TaskViewModel> deleteCommand, MvxCommand<TaskViewModel> statusUpdatedCommand) : base()
        {
            LoadTask(task);

            DeleteCommand = deleteCommand;
            StatusUpdatedCommand = statusUpdatedCommand;

            _ResourceService = Mvx.IoCProvider.Resolve<IResourceService>();
        }

        private void LoadTask(Task task)
        {
            _Loading = true;

            var artist = UserProfile.Instance.User.CurrentArtist;

            ID = task.ID;
            ClientID = task.ClientID;
            // An empty ProjectID gives an empty string. A project ID that finds no project gives
            // null.
            ProjectName = !string.IsNullOrEmpty(task.ProjectID) ? artist.Projects.FirstOrDefault(p => p.Equals(task.ProjectID, task.ProjectID))?.Name : string.Empty;
            Name = task.Name;
            Description = task.Description;
            // Only the calendar date is kept, which lets the day counts in the Update methods come
            // out as whole numbers.
            DueDate = task.DueDate.Date;
            // A task without a completion date leaves CompletedDate as it already was.
            if (task.CompletedDate.HasValue) CompletedDate = task.CompletedDate.Value.UtcDateTime;
            // Status is assigned after DueDate because its setter derives the text and colours
            // from DueDate.
            Status = task.Status;
            HighPriority = task.HighPriority;
            Recurring = task.Recurrence != null;
            if (Recurring) Recurrence = task.Recurrence.Value;

            // Example: an artist with 3 members and 0 or 3 assigned IDs shows "All". With 3
            // members and 2 assigned IDs, the else branch runs. A single-member artist shows that
            // member's name.
            if (task.UserIDs.Count == 0 || task.UserIDs.Count == artist.Members.Count)
            {
                if (UserProfile.Instance.User.CurrentArtist.Members.Count == 1)
                    AssignedTo = artist.Members[0].ToString();
                else AssignedTo = "All";
            }
            else
            {
                int aCount = artist.Members.Count;
                int tCount = task.UserIDs.Count;

                // With several but not all members assigned, their names are listed together.
                if (tCount == 1)
                {
                    // If the one assigned ID belongs to no current member, the result is null.
                    AssignedTo = artist.Members.FirstOrDefault(m => m.ID == task.UserIDs.First())?.ToString();
                }
                else AssignedTo = string.Join(", ", artist.Members.Where(m => task.UserIDs.Contains(m.ID)).Select(m => m.ToString()));
            }

            _Loading = false;
        }

        private void LoadLinkedItems()
        {
            var user = UserProfile.Instance.User;
            // The task is looked up again from the current artist's data rather than kept from
            // LoadTask.
            var task = user.CurrentArtist.Tasks.FirstOrDefault(t => t.Equals(ID, ClientID));

            // Keeps resources that the task lists in ResourceIDs and that the resource service
            // says the current user can access. If no task is found, the result is empty.
            var res = user.CurrentArtist.Resources.Where(r => task != null && task.ResourceIDs.Contains(r.ID) && _ResourceService.CanAccessResource(r, user.ID));

            // Each item receives DeleteItemCommand, so deleting from an item removes only its link
            // to this task.
            LinkedItems = new ObservableCollection<VaultItemViewModel>(res
                .Select(r => Utility.GetVaultItemViewModel(r, DeleteItemCommand)));
            HaveLinkedItems = LinkedItems.Any();
        }

        /// <summary>
        /// Picks the viewer from the item type: Text opens the note view, File the file view, Audio
        /// the audio view and Image the photo view. Any other type opens the generic item view.
        /// </summary>
        public ICommand ViewItemCommand => new MvxCommand<VaultItemViewModel>((item) =>
        {
            if (item.Type == VaultItemViewModel.enmType.Text)
                NavigationService.Navigate<VaultItemNoteViewModel, VaultItemViewModelNavigation>(new VaultItemViewModelNavigation(item.ID, item.ClientID));
            else if (item.Type == VaultItemViewModel.enmType.File)
                NavigationService.Navigate<VaultItemFileViewModel, VaultItemViewModelNavigation>(new VaultItemViewModelNavigation(item.ID, item.ClientID));
            else if (item.Type == VaultItemViewModel.enmType.Audio)
                NavigationService.Navigate<VaultItemAudioViewModel, VaultItemViewModelNavigation>(new VaultItemViewModelNavigation(item.ID, item.ClientID));
            else if (item.Type == VaultItemViewModel.enmType.Image)
                NavigationService.Navigate<VaultItemPhotoViewModel, VaultItemViewModelNavigation>(new VaultItemViewModelNavigation(item.ID, item.ClientID));
            else
                NavigationService.Navigate<VaultItemViewModel, VaultItemViewModelNavigation>(new VaultItemViewModelNavigation(item.ID, item.ClientID));
        });

        /// <summary>
        /// After the user confirms, the link is removed on the server. The update is then published
        /// and the linked list rebuilt. Failures are turned into messages for the user.
        /// </summary>
        public ICommand DeleteItemCommand => new MvxAsyncCommand<VaultItemViewModel>(async (item) =>
        {
            if (await UserDialogs.ConfirmAsync(new ConfirmConfig() { Title = "Delete item link?", OkText = "Yes" }))
            {
                await CheckSubscription(async () =>
                {
                    try
                    {
                        ICustomUserDialogs userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();

                        // The loading indicator is disposed when the using block exits, including
                        // when an exception is thrown.
                        using (userDialogs.Loading("Removing link...", null, null, true))
                        {
                            var service = Mvx.IoCProvider.Resolve<ITaskService>();

                            await service.DeleteResourceLink(UserProfile.Instance.User.CurrentArtist.ID, ID, item.ID);

                            service.PublishTaskUpdate(ID, ClientID);
                            // The list is rebuilt only after the server delete succeeds; a failure
                            // skips straight to a catch block.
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
                    catch (SimpleHttpResponseException e)
                    {
                        // Only a 400 response gets the invalid-data message; every other status
                        // gets the generic one.
                        if (e.StatusCode == HttpStatusCode.BadRequest)
                            ReportError("Sorry, the data you entered wasn't valid");
                        else ReportError("Sorry, something went wrong!");
                    }
                    catch (Exception e)
                    {
                        // Only unexpected exception types are logged; the expected ones are just
                        // reported.
                        LogException(e);
                        ReportError("Sorry, something went wrong!");
                    }
                });
            }
        });

        public MvxCommand<TaskViewModel> DeleteCommand { get; set; }
        public MvxCommand<TaskViewModel> StatusUpdatedCommand { get; set; }

        public MvxCommand ToggleStatusCommand => new MvxCommand(() =>
        {
            if (_HaveSubscription || StatusUpdatedCommand == null)
            {
                // Any status other than Completed becomes Completed.
                if (Status == TaskStatus.Completed) Status = TaskStatus.Pending;
                else Status = TaskStatus.Completed;
            }
            else RaisePropertyChanged(nameof(Status));

            // Runs whether or not the status changed, passing this row to the owner's handler.
            StatusUpdatedCommand?.Execute(this);
        });

        public Action StatusUpdateCompleteAction { get; set; }

        /// <summary>
        /// Each Update method reads Status and DueDate independently, so their order does not
        /// matter.
        /// </summary>
        private void StatusUpdated()
        {
            UpdateDateText();
            UpdateDateTextColor();
            UpdateBorderColor();
            UpdateTextColor();
        }

        private void UpdateDateText()
        {
            // MinValue and MaxValue stand for no due date and give empty text.
            if (DueDate == DateTime.MinValue || DueDate == DateTime.MaxValue)
                DueDateText = string.Empty;
            else
            {
                // Example: due 2 days from today gives "IN 2 DAYS", 8 days gives the short date, 0
                // gives "TODAY". A past date gives "OVERDUE" only while pending, otherwise the
                // date.
                int dueDays = (int)(DueDate.Date - DateTime.Today).TotalDays;

                if (dueDays > 7)
                    DueDateText = DueDate.ToString("d");
                else
                {
                    if (dueDays < 0)
                        DueDateText = Status == TaskStatus.Pending ? "OVERDUE" : DueDate.ToString("d");
                    else if (dueDays == 0)
                        DueDateText = "TODAY";
                    else if (dueDays == 1)
                        DueDateText = "TOMORROW";
                    else DueDateText = $"IN {dueDays} DAYS";
                }
            }
        }

        private void UpdateDateTextColor()
        {
            // Colour follows urgency only while pending: overdue is red, due today uses the
            // orange-toned value, later dates use the grey. Other statuses always use the grey.
            if (Status == TaskStatus.Pending)
            {
                int dueDays = (int)(DueDate.Date - DateTime.Today).TotalDays;

                if (dueDays < 0)
                    DateTextColor = Color.Red;
                else if (dueDays == 0)
                    DateTextColor = Color.FromArgb(236, 104, 40);
                else DateTextColor = Color.FromArgb(183, 184, 189);
            }
            else
            {
                DateTextColor = Color.FromArgb(183, 184, 189);
            }
        }

        private void UpdateBorderColor()
        {
            // Same day thresholds as the date colour. Only overdue or due-today pending tasks get
            // a visible border.
            if (Status == TaskStatus.Pending)
            {
                int dueDays = (int)(DueDate.Date - DateTime.Today).TotalDays;

                if (dueDays < 0)
                    BorderColor = Color.Red;
                else if (dueDays == 0)
                    BorderColor = Color.FromArgb(236, 104, 40);
                else BorderColor = Color.Transparent;
            }
            else
            {
                BorderColor = Color.Transparent;
            }
        }

        private void UpdateTextColor()
        {
            // Depends only on status: pending text is light, any other status is dimmed.
            if (Status == TaskStatus.Pending)
            {
                TextColor = Color.FromArgb(254, 254, 255);
            }
            else
            {
                TextColor = Color.FromArgb(110, 110, 120);
            }
        }
    }
}
