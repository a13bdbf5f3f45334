/*
 * Shows the current artist's tasks of one status, pending or completed, optionally limited to one
 * project. Setting Status rebuilds the filter list and the display texts, and selecting the first
 * filter triggers PopulateTasks. PopulateTasks reads tasks from UserProfile, applies the project
 * scope and the chosen filter, sorts them and leaves out tasks awaiting deletion. Messenger
 * notifications and the reload and refresh commands run the same rebuild. Deletes wait three
 * seconds behind an Undo toast before the service is called, and status toggles are saved through
 * ITaskService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Commands;
using MvvmCross;
using MvvmCross.ViewModels;
using System.Windows.Input;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.NavigationModels;

namespace Renvevik.App.Core.ViewModels
{
    public class TasksTabViewModel: BaseViewModel
    {

        #region Constructor
        /// <summary>
        /// The subscription tokens are kept in fields for the life of the view model, because
        /// MvvmCross removes a subscription when its token is disposed.
        /// </summary>
        private readonly MvxSubscriptionToken _TaskUpdatedToken;
        private readonly MvxSubscriptionToken _UserRefreshedToken;
        private ITaskService _TaskService;
        /// <summary>
        /// Invoked by the Filter setter each time a filter is applied, including the automatic
        /// reset to the first filter when Status changes.
        /// </summary>
        public Action FilterSelected;

        public TasksTabViewModel()
        {
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _TaskUpdatedToken = messenger.Subscribe<TasksUpdatedMessage>(OnTasksUpdatedMessage);
            _UserRefreshedToken = messenger.Subscribe<UserRefreshedMessage>(OnUserRefreshedMessage);
            _TaskService = Mvx.IoCProvider.Resolve<ITaskService>();
            _AppMessageService = Mvx.IoCProvider.Resolve<IAppMessageService>();
            FilterVisible = false;
            _DeletingTasks = new List<TaskViewModel>();
        }

        #endregion

        #region InitFromBundle Method

        protected override void InitFromBundle(IMvxBundle parameters)
        {

            // The project is resolved before Status is set because the Status setter builds the
            // header and the task list from _Project.
            if (parameters.Data.ContainsKey("ProjectID"))
            {
                var projectID = parameters.Data["ProjectID"];
                _Project = UserProfile.Instance.User.CurrentArtist.Projects.FirstOrDefault(p => p.Equals(projectID, projectID));
            }

            if (parameters.Data.ContainsKey("Status"))
            {
                // Enum.Parse is case-sensitive here and throws on a name that is not a TaskStatus
                // member. Assigning Status runs the whole rebuild chain.
                Status = (TaskStatus)Enum.Parse(typeof(TaskStatus), parameters.Data["Status"]);
            }

            base.InitFromBundle(parameters);

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only the default "All Tasks" filter gets the status-specific message. Any narrower
        /// filter shows the generic no-match text.
        /// </summary>
        private void SetEmptyText()
        {
            if (DefaultFilterSelected)
            {
                EmptyText = Status == TaskStatus.Pending ? _AppMessageService.GetAppMessage(AppMessageType.NoPendingTasks) 
                    : _AppMessageService.GetAppMessage(AppMessageType.NoCompletedTasks);
            }
            else
            {
                EmptyText = "You don't have any matching tasks";
            }
        }

        private void SetHeaderText()
        {
            // A project-scoped tab shows the project name. Otherwise the header greets the user
            // and appends the pending or completed header text.
            HeaderText = _Project != null ? $"Project: {_Project.Name}" : $"Hey {UserProfile.Instance.User.FirstName}, " +
                (Status == TaskStatus.Pending ? _AppMessageService.GetAppHeaderText(AppPageHeaderTypes.TasksPending)
                : _AppMessageService.GetAppHeaderText(AppPageHeaderTypes.TasksCompleted));
        }

        private void SetTitleText()
        {
            TitleText = Status == TaskStatus.Pending ? "UP NEXT" : "COMPLETED TASKS";
        }

        /// <summary>
        /// Every filter re-checks t.Status == Status, so each filter both selects and narrows. "All
        /// Tasks" is always added first, and DefaultFilterSelected depends on that position.
        /// </summary>
        private void PopulateFilters()
        {
            // All Filters
            Filters = new ObservableCollection<FilterViewModel<Task>>();
            Filters.Add(new FilterViewModel<Task>() { Text = "All Tasks", Action = tasks => tasks.Where(t => t.Status == Status) });
            
            // Status Specific Filters
            if (Status == TaskStatus.Pending)
            {
                // The bound is inclusive and has no lower limit. If today is the 1st, tasks due up
                // to the 8th pass, and so do overdue tasks.
                Filters.Add(new FilterViewModel<Task>()
                    { Text = "Tasks due in the next 7 days", Action = tasks => tasks.Where(t => t.Status == Status && t.DueDate <= DateTime.Today.AddDays(7)) });
                Filters.Add(new FilterViewModel<Task>()
                    { Text = "Tasks due in the next 30 days", Action = tasks => tasks.Where(t => t.Status == Status && t.DueDate <= DateTime.Today.AddDays(30)) });
            }
            else
            {
                // These completed-task windows test CompletedDate.
                Filters.Add(new FilterViewModel<Task>()
                    { Text = "Tasks completed in the last 7 days", Action = tasks => tasks.Where(t => t.Status == Status && t.CompletedDate >= DateTime.Today.AddDays(-7)) });
                // CompletedDate is nullable, so a task without a completion date fails the lifted
                // >= comparison and is left out.
                Filters.Add(new FilterViewModel<Task>()
                    { Text = "Tasks completed in the last 30 days", Action = tasks => tasks.Where(t => t.Status == Status && t.CompletedDate >= DateTime.Today.AddDays(-30)) });
            }

            // Entity Specific Filters
            if (UserProfile.Instance.User.CurrentArtist.ArtistType == ArtistType.Band)
            {
                Filters.Add(new FilterViewModel<Task>()
                    { Text = "My tasks only", Action = tasks => tasks.Where(t => t.Status == Status && t.Mine) });
                // A task with no assigned users counts as another member's task.
                Filters.Add(new FilterViewModel<Task>()
                    { Text = "Other member's tasks only", Action = tasks => tasks.Where(t => t.Status == Status && (!t.UserIDs.Contains(UserProfile.Instance.User.ID) || t.UserIDs.Count == 0)) });
            }

            // Assigning through the property marks this filter selected, hides the filter panel
            // and repopulates the list.
            Filter = Filters[0];
        }

        private void PopulateTasks()
        {
            // Filter stays null until Status is first set, so calls made earlier do nothing.
            if (Filter != null)
            {
                var tasks = UserProfile.Instance.User.CurrentArtist.Tasks.AsEnumerable();

                if(_Project != null)
                {
                    // A task may point at the project by either its server ID or its ClientID, so
                    // both are matched. Tasks with no project are dropped.
                    tasks = tasks.Where(t => !string.IsNullOrWhiteSpace(t.ProjectID) && (t.ProjectID == _Project.ID || t.ProjectID == _Project.ClientID));
                }

                tasks = Filter.Action(tasks);

                // Pending tasks are shown soonest-due first. Completed tasks are shown most
                // recently completed first.
                if (Status == TaskStatus.Pending)
                {
                    tasks = tasks.OrderBy(t => t.DueDate);
                }
                else
                {
                    tasks = tasks.OrderByDescending(t => t.CompletedDate);
                }

                // Tasks still inside the undo window are skipped, so a refresh during that window
                // cannot bring them back. Each row shares this view model's DeleteCommand and
                // StatusUpdatedCommand instances.
                Tasks = new ObservableCollection<TaskViewModel>(tasks
                    .Where(task => !_DeletingTasks.Any(taskViewModel => task.Equals(taskViewModel.ID, taskViewModel.ClientID)))
                    .Select(t => new TaskViewModel(t, DeleteCommand, StatusUpdatedCommand)));
                NoTasks = Tasks.Count == 0;
            }
        }

        private async System.Threading.Tasks.Task StatusUpdated(TaskViewModel taskViewModel)
        {
            // Lookup is by ID or ClientID against the model list. If nothing matches, the method
            // returns without invoking the row's completion callback.
            var task = UserProfile.Instance.User.CurrentArtist.Tasks.FirstOrDefault(t => t.Equals(taskViewModel.ID, taskViewModel.ClientID));
            if (task == null)
            {
                return;
            }

            // The row's Status already holds the requested new state, and the model is brought in
            // line with it. Reopening a task clears CompletedDate, and completing it stamps the
            // current UTC time, which the completed filters and the sort read.
            if(taskViewModel.Status == TaskStatus.Pending)
            {
                task.Status = TaskStatus.Pending;
                task.CompletedDate = null;
                task = await _TaskService.EditTask(UserProfile.Instance.User.CurrentArtist.ID, task);
            }
            else
            {
                task.Status = TaskStatus.Completed;
                task.CompletedDate = DateTimeOffset.UtcNow;
                task = await _TaskService.EditTask(UserProfile.Instance.User.CurrentArtist.ID, task);

                var message = _AppMessageService.GetTaskCompletedMessage();
                Toast(message);
            }

            // The row is notified only after the save has been awaited.
            taskViewModel.StatusUpdateCompleteAction?.Invoke();
        }

        #endregion

        #region Delete Methods

        /// <summary>
        /// This is an optimistic delete. The row disappears at once, and the service call happens
        /// only if Undo is not pressed during the three-second delay.
        /// </summary>
        private void DeleteTask(TaskViewModel taskViewModel)
        {
            var tokenSource = new System.Threading.CancellationTokenSource();
            var cancellationToken = tokenSource.Token;
            var deleteTask = new System.Threading.Tasks.Task(async () => {
                await System.Threading.Tasks.Task.Delay(3000);
                // Removing the task from the pending set before either branch lets a later
                // PopulateTasks include it again, which is how the Undo branch restores it.
                _DeletingTasks.Remove(taskViewModel);
                if (!cancellationToken.IsCancellationRequested)
                {
                    // A task not yet synced has no ID, so its ClientID is used instead. Publishing
                    // the update makes OnTasksUpdatedMessage rebuild the list.
                    await _TaskService.DeleteTask(UserProfile.Instance.User.CurrentArtist.ID, taskViewModel.ID ?? taskViewModel.ClientID);
                    _TaskService.PublishTaskUpdate();
                }
                else
                {
                    PopulateTasks();
                    Toast(text: "Phew...the task has been resurrected!",
                          durationSecs: 3);
                }
            }, cancellationToken);

            // The task is registered as deleting before the delayed work starts, so the removal
            // after the delay always finds the entry.
            _DeletingTasks.Add(taskViewModel);
            Tasks.Remove(taskViewModel);
            deleteTask.Start();

            Acr.UserDialogs.ToastAction toastAction = new Acr.UserDialogs.ToastAction();
            toastAction.Text = "Undo";
            toastAction.TextColor = System.Drawing.Color.CornflowerBlue;
            // Cancelling only sets the flag. The three-second wait still runs, and the flag is
            // checked afterwards.
            toastAction.Action = () =>
            {
                tokenSource.Cancel();
            };

            // The toast lasts 3 seconds, matching the 3000 ms delay, so Undo is available for the
            // whole pending window.
            Toast("Task has been deleted", toastAction, true, 3);

            NoTasks = Tasks.Count == 0;
        }

        #endregion

        #region Message Subscriber Methods

        /// <summary>
        /// Both messages mean the artist's task data may have changed. The list is rebuilt from
        /// UserProfile with the current filter and project.
        /// </summary>
        private void OnTasksUpdatedMessage(TasksUpdatedMessage obj)
        {
            PopulateTasks();
        }

        private void OnUserRefreshedMessage(UserRefreshedMessage obj)
        {
            PopulateTasks();
        }

        #endregion

        #region Private Properties
        private ObservableCollection<TaskViewModel> _Tasks;

        private IAppMessageService _AppMessageService;

        private TaskStatus _Status;

        private bool _FilterVisible;

        private ObservableCollection<FilterViewModel<Task>> _Filters;
        private FilterViewModel<Task> _Filter;
        private string _EmptyText;
        private string _TitleText;
        private string _HeaderText;
        private bool _NoTasks;
        /// <summary>
        /// Holds rows whose delete is pending. PopulateTasks excludes them until DeleteTask's
        /// delayed work removes them.
        /// </summary>
        private  List<TaskViewModel> _DeletingTasks;
        /// <summary>
        /// Null when the tab is not scoped to a project. It affects the header, the task scope and
        /// the defaults for new tasks.
        /// </summary>
        private Project _Project;

        #endregion

        #region Public Properties
        public ObservableCollection<TaskViewModel> Tasks { get => _Tasks; set => SetProperty(ref _Tasks, value); }
        /// <summary>
        /// Any assignment, even of the same value, rebuilds the filters and resets the selection to
        /// "All Tasks". Through the Filter setter this also repopulates the tasks, so SetEmptyText
        /// runs twice.
        /// </summary>
        public TaskStatus Status { 
            get => _Status; 
            set
            {
                SetProperty(ref _Status, value);
                PopulateFilters();
                SetEmptyText();
                SetTitleText();
                SetHeaderText();
            }
        }

        public bool FilterVisible
        { 
            get => _FilterVisible;
            set => SetProperty(ref _FilterVisible, value);
        }

        public ICommand ShowFilterCommand => new MvxCommand(() => FilterVisible = true);

        public ObservableCollection<FilterViewModel<Task>> Filters { get => _Filters; set => SetProperty(ref _Filters, value); }
        /// <summary>
        /// Filters must already be populated, because the setter walks that list to clear the other
        /// selections. PopulateFilters assigns Filters before it sets Filter.
        /// </summary>
        public FilterViewModel<Task> Filter
        {
            get => _Filter;
            set
            {
                SetProperty(ref _Filter, value);

                foreach (var filter in Filters.Where(f => f != Filter))
                {
                    filter.Selected = false;
                }

                Filter.Selected = true;
                FilterVisible = false;
                FilterSelected?.Invoke();
                PopulateTasks();

                SetEmptyText();
            }
        }

        /// <summary>
        /// Reference comparison with the first entry, which PopulateFilters always makes "All
        /// Tasks".
        /// </summary>
        public bool DefaultFilterSelected => Filter == Filters.FirstOrDefault();
        public string EmptyText { get => _EmptyText; set => SetProperty(ref _EmptyText, value); }
        public string TitleText { get => _TitleText; set => SetProperty(ref _TitleText, value); }
        public string HeaderText { get => _HeaderText; set => SetProperty(ref _HeaderText, value); }
        public bool NoTasks { get => _NoTasks; set => SetProperty(ref _NoTasks, value); }

        #endregion

        #region Commands

        /// <summary>
        /// This command and ShowFilterCommand create a new instance on every get. The row commands
        /// below are cached instead.
        /// </summary>
        public ICommand FilterCommand => new MvxCommand<FilterViewModel<Task>>((filter) =>
        {
            Filter = filter;
        });

        private MvxCommand<TaskViewModel> _EditTaskCommand;
        public ICommand EditTaskCommand
        {
            get
            {
                // Only pending tasks open the editor. A completed task is ignored.
                _EditTaskCommand = _EditTaskCommand ?? new MvxCommand<TaskViewModel>(task =>
                {
                    if (task.Status == TaskStatus.Pending)
                    {
                        NavigationService.Navigate<AddTaskViewModel, AddTaskViewModelNavigation>(
                            new AddTaskViewModelNavigation(task.ID, task.ClientID, null, null, null, null));
                    }
                });

                return _EditTaskCommand;
            }
        }

        private MvxCommand<TaskViewModel> _ViewTaskCommand;
        public ICommand ViewTaskCommand
        {
            get
            {
                _ViewTaskCommand = _ViewTaskCommand ?? new MvxCommand<TaskViewModel>(task =>
                {
                    NavigationService.Navigate<TaskViewModel, TaskViewModelNavigation>(
                        new TaskViewModelNavigation(task.ID, task.ClientID));
                });

                return _ViewTaskCommand;
            }
        }

        private MvxCommand<TaskViewModel> _CloneTaskCommand;
        public ICommand CloneTaskCommand
        {
            get
            {
                // Uses the same navigation model as edit, but the source task's identifiers go in
                // the third and fourth positions while the first two stay null.
                _CloneTaskCommand = _CloneTaskCommand ?? new MvxCommand<TaskViewModel>(task =>
                {
                    NavigationService.Navigate<AddTaskViewModel, AddTaskViewModelNavigation>(
                        new AddTaskViewModelNavigation(null, null, task.ID, task.ClientID, null, null));
                });
                return _CloneTaskCommand;
            }
        }

        private bool _IsBusy = false;
        /// <summary>
        /// IsBusy brackets the reload so the view can show progress while the service call runs.
        /// </summary>
        public ICommand ReloadCommand => new MvxAsyncCommand(async () =>
        {
            IsBusy = true;
            await ReloadDataAsync();
            IsBusy = false;
        });

        public bool IsBusy { get => _IsBusy; set => SetProperty(ref _IsBusy, value); }

        private async System.Threading.Tasks.Task ReloadDataAsync()
        {
            var user = UserProfile.Instance.User;
            // The fetch goes through the service, and the list is then rebuilt from UserProfile.
            var tasks = await _TaskService.GetTasks(user.CurrentArtist.ID).ConfigureAwait(false);
            PopulateTasks();
        }

        private MvxCommand<TaskViewModel> _StatusUpdatedCommand;
        public MvxCommand<TaskViewModel> StatusUpdatedCommand { 
            get 
            {
                // The command is cached so that every TaskViewModel created in PopulateTasks holds
                // the same instance. Each status change is gated by CheckSubscription before
                // StatusUpdated runs.
                _StatusUpdatedCommand = _StatusUpdatedCommand ?? new MvxCommand<TaskViewModel>(async (taskViewModel) => await CheckSubscription(() => StatusUpdated(taskViewModel)));

                return _StatusUpdatedCommand;
            }
        }

        private MvxCommand<TaskViewModel> _DeleteCommand;
        public MvxCommand<TaskViewModel> DeleteCommand { 
            get 
            {
                // Deletes pass through the same CheckSubscription gate. DeleteTask itself is
                // synchronous, and the delayed work runs on its own task.
                _DeleteCommand = _DeleteCommand ?? new MvxCommand<TaskViewModel>((taskViewModel) => CheckSubscription(() => DeleteTask(taskViewModel)));

                return _DeleteCommand;
            }
        }

        public MvxCommand RefreshTasks => new MvxCommand(() =>
        {
            // This view model subscribes to the update message itself, so publishing it also
            // rebuilds this list.
            _TaskService.PublishTaskUpdate();
        });

        /// <summary>
        /// A new task defaults to the scoped project's identifiers. Both are null when the tab is
        /// not limited to a project.
        /// </summary>
        public ICommand AddTaskCommand => new MvxCommand(() => 
                                                               NavigationService.Navigate<AddTaskViewModel, AddTaskViewModelNavigation>(
                                                                                                                                        new AddTaskViewModelNavigation()
                                                                                                                                        {
                                                                                                                                            DefaultProjectID = _Project?.ID,
                                                                                                                                            DefaultProjectClientID = _Project?.ClientID
                                                                                                                                        })
                                                                                                                                       );

        #endregion

    }
}
