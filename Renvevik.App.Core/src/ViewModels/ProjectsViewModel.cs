/*
 * Backs a screen that lists the current artist's projects and the user's pending tasks due today
 * or earlier, and handles task and project changes. Both lists are rebuilt from
 * UserProfile.Instance.User by PopulateProjects and PopulateTasks, which run on Initialize, on the
 * messenger messages subscribed in the constructor, and after edits. Deletes are optimistic: the
 * item is dropped from the list and recorded in a deleting list, and the service call runs after
 * three seconds unless the Undo toast cancels it. The rebuild methods skip anything in the
 * deleting lists, so a refresh during that window does not bring a deleted item back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Task = System.Threading.Tasks.Task;
using TaskStatus = Renvevik.App.Core.Common.Enums.TaskStatus;

namespace Renvevik.App.Core.ViewModels
{
    public class ProjectsViewModel : BaseViewModel
    {
        #region Private Members

        /// <summary>
        /// Most commands below are created on first access and cached in the fields of the Commands
        /// region, so bindings and each TaskViewModel get the same instance every time.
        /// </summary>
        private readonly IArtistService _ArtistService;
        private readonly IAppMessageService _AppMessageService;
        private ITaskService _TaskService;
        private IProjectService _ProjectService;

        /// <summary>
        /// The subscription tokens are kept in fields because MvvmCross messenger subscriptions are
        /// weak by default and stay active only while their token is referenced.
        /// </summary>
        private readonly MvxSubscriptionToken _TasksToken;
        private readonly MvxSubscriptionToken _ProjectsToken;
        private readonly MvxSubscriptionToken _DefaultArtistChangedToken;
        private readonly MvxSubscriptionToken _UserRefreshedToken;

        /// <summary>
        /// Items whose delete is waiting out the undo window. PopulateTasks and PopulateProjects
        /// filter against these by ID or ClientID, and the delayed delete removes the entry whether
        /// or not it was undone.
        /// </summary>
        private List<TaskViewModel> _DeletingTasks;
        private List<ProjectViewModel> _DeletingProjects;

        private string _EmptyTasksText;
        private string _HeaderText;
        private bool _NoTasks;
        private string _NoTasksMessage;
        private ObservableCollection<TaskViewModel> _DisplayTasks;

        private ObservableCollection<ProjectViewModel> _DisplayProjects;
        private string _EmptyProjectsText;
        private bool _NoProjects;
        private string _NoProjectsMessage;
        private bool _IncludeCompleted;
        private bool _IsBusy;

        #endregion

        #region Commands

        private MvxCommand<TaskViewModel> _TaskStatusUpdatedCommand;
        private MvxCommand<TaskViewModel> _TaskDeleteCommand;
        private MvxCommand<TaskViewModel> _CloneTaskCommand;
        private MvxCommand<TaskViewModel> _EditTaskCommand;
        private MvxAsyncCommand _ShowAddProjectCommand;
        private MvxAsyncCommand<ProjectViewModel> _ShowEditProjectCommand;
        private MvxAsyncCommand<ProjectViewModel> _ShowDeleteProjectCommand;
        private MvxAsyncCommand<string> _CreateProjectCommand;
        private MvxAsyncCommand<Tuple<ProjectViewModel, string>> _EditProjectCommand;
        private MvxCommand<Tuple<ProjectViewModel, bool>> _DeleteCommand;
        private MvxCommand<ProjectViewModel> _ViewProjectCommand;

        #endregion Commands

        #region Constructor

        public ProjectsViewModel(IArtistService artistService, IProjectService projectService, ITaskService taskService,
            IAppMessageService appMessageService, IMvxMessenger messenger)
        {
            _ArtistService = artistService;
            _AppMessageService = appMessageService;
            _ProjectService = projectService;
            _TaskService = taskService;

            // A projects update rebuilds only the project list, while a tasks update rebuilds both
            // lists because project counts and completion come from the tasks.
            _ProjectsToken = messenger.Subscribe<ProjectsUpdatedMessage>(OnProjectsUpdatedMessage);
            _TasksToken = messenger.Subscribe<TasksUpdatedMessage>(OnTasksUpdatedMessage);
            _UserRefreshedToken = messenger.Subscribe<UserRefreshedMessage>(OnUserRefreshedMessage);
            _DefaultArtistChangedToken = messenger.Subscribe<DefaultArtistChangedMessage>(OnDefaultArtistChangedMessage);

            _DeletingTasks = new List<TaskViewModel>();
            _DeletingProjects = new List<ProjectViewModel>();
        }

        /// <summary>
        /// The header must be set after base initialization and before the lists are populated, and
        /// both read the current user from UserProfile.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            SetHeaderText();
            PopulateFields();
        }

        #endregion Constructor

        #region Public Properties

        public string EmptyTasksText
        {
            get => _EmptyTasksText;
            set => SetProperty(ref _EmptyTasksText, value);
        }

        public string HeaderText
        {
            get => _HeaderText;
            set => SetProperty(ref _HeaderText, value);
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

        #endregion Public Properties

        #region Properties

        public ObservableCollection<TaskViewModel> DisplayTasks
        {
            get => _DisplayTasks;
            set => SetProperty(ref _DisplayTasks, value);
        }

        public ObservableCollection<ProjectViewModel> DisplayProjects
        {
            get => _DisplayProjects;
            set => SetProperty(ref _DisplayProjects, value);
        }

        public string EmptyProjectsText
        {
            get => _EmptyProjectsText;
            set => SetProperty(ref _EmptyProjectsText, value);
        }

        public bool NoProjects
        {
            get => _NoProjects;
            set => SetProperty(ref _NoProjects, value);
        }

        public string NoProjectsMessage
        {
            get => _NoProjectsMessage;
            set => SetProperty(ref _NoProjectsMessage, value);
        }

        /// <summary>
        /// The setter rebuilds the project list on every assignment, even when the value is
        /// unchanged, because the return value of SetProperty is not checked.
        /// </summary>
        public bool IncludeCompleted
        {
            get => _IncludeCompleted;
            set
            {
                SetProperty(ref _IncludeCompleted, value);
                PopulateProjects(UserProfile.Instance.User);
            }
        }

        public bool IsBusy
        {
            get => _IsBusy;
            set => SetProperty(ref _IsBusy, value);
        }
        #endregion Properties

        #region Commands

        /// <summary>
        /// Builds the greeting from the user's first name followed by the projects-page header text
        /// from the message service.
        /// </summary>
        private void SetHeaderText()
            => HeaderText = $"Hey {UserProfile.Instance.User.FirstName}, {_AppMessageService.GetAppHeaderText(AppPageHeaderTypes.Projects)}";

        /// <summary>
        /// Unlike the cached commands, this and the other expression-bodied commands return a new
        /// instance on each property read.
        /// </summary>
        public ICommand ViewTaskCommand =>
            new MvxCommand<TaskViewModel>(task =>
                NavigationService.Navigate<TaskViewModel, TaskViewModelNavigation>(
                    new TaskViewModelNavigation(task.ID, task.ClientID)));

        public ICommand AddTaskCommand => new MvxCommand(() =>
            NavigationService.Navigate<AddTaskViewModel>());

        #region Message Handling Actions

        private void OnProjectsUpdatedMessage(ProjectsUpdatedMessage obj)
        {
            PopulateProjects(UserProfile.Instance.User);
        }

        /// <summary>
        /// Project task counts and completed states depend on the task list, so both lists are
        /// rebuilt here.
        /// </summary>
        private void OnTasksUpdatedMessage(TasksUpdatedMessage obj)
        {
            PopulateProjects(UserProfile.Instance.User);
            PopulateTasks(UserProfile.Instance.User);
        }

        /// <summary>
        /// A refreshed user or a changed default artist can change everything shown, so the user
        /// details and both lists are reloaded.
        /// </summary>
        private void OnUserRefreshedMessage(UserRefreshedMessage obj)
        {
            PopulateFields();
        }

        private void OnDefaultArtistChangedMessage(DefaultArtistChangedMessage obj)
        {
            PopulateFields();
        }

        #endregion Message Handling Actions

        #region Population

        private void PopulateFields()
        {
            var user = UserProfile.Instance.User;

            // Other items on the UI
            LoadUserDetails(user);

            // Projects
            PopulateProjects(user);

            // Tasks
            PopulateTasks(user);
        }

        /// <summary>
        /// A task belongs to a project when its non-empty ProjectID matches either the project's ID
        /// or its ClientID. For example, a project with 4 matching tasks, all completed, gets
        /// counts 4 and 4 and is marked completed; a project with 0 tasks is never marked completed
        /// because of the Any check, so it always shows. Completed projects are dropped unless
        /// IncludeCompleted is set, and the rest are sorted newest first by CreatedDate.
        /// </summary>
        private void PopulateProjects(User user)
        {
            var displayProjects = user.CurrentArtist.Projects.Where(project => !_DeletingProjects.Any(p => project.Equals(p.ID, p.ClientID)))
                .Select(project =>
                {
                    var projectTasksEnum = user.CurrentArtist.Tasks.Where(t =>
                        !string.IsNullOrEmpty(t.ProjectID) &&
                        (t.ProjectID == project.ID || t.ProjectID == project.ClientID));
                    // The task filter is a deferred query, so it is evaluated once for each of
                    // Count, the completed Count and Any.
                    var projectTasks = projectTasksEnum.Count();
                    var completedTasks = projectTasksEnum.Count(t => t.Status == TaskStatus.Completed);
                    return new ProjectViewModel(project,
                        projectTasks,
                        completedTasks,
                        projectTasksEnum.Any() && projectTasks == completedTasks);
                })
                .Where(project => IncludeCompleted || !project.Completed);

            DisplayProjects = new ObservableCollection<ProjectViewModel>(displayProjects.OrderByDescending(t => t.CreatedDate));

            NoProjects = DisplayProjects.Count == 0;
            // The empty-list message is fetched only while it is blank, so once it has been set it
            // is reused on later rebuilds.
            if (NoProjects && string.IsNullOrWhiteSpace(NoProjectsMessage))
            {
                NoProjectsMessage = _AppMessageService.GetAppMessage(AppMessageType.NoProjects);
            }
        }

        /// <summary>
        /// Keeps only pending tasks marked Mine whose due date is today or earlier: a task due
        /// yesterday gives -1 days and is kept, one due tomorrow gives 1 and is dropped. Tasks
        /// waiting out a delete are excluded, and the rest are sorted by due date, earliest first.
        /// </summary>
        private void PopulateTasks(User user)
        {
            var filteredTasks = user.CurrentArtist.Tasks.Where(t =>
                     t.Status == TaskStatus.Pending && t.Mine && (t.DueDate.Date - System.DateTime.Today).TotalDays <= 0 &&
                     !_DeletingTasks.Any(taskViewModel => t.Equals(taskViewModel.ID, taskViewModel.ClientID))).ToList();
            // Each TaskViewModel is given the cached delete and status commands, so actions on a
            // row come back to DeleteTask and StatusUpdated here.
            var displayTasks = filteredTasks.OrderBy(t => t.DueDate).Select(t =>
                 new TaskViewModel(t, TaskDeleteCommand, TaskStatusUpdatedCommand));

            DisplayTasks = new ObservableCollection<TaskViewModel>(displayTasks);

            NoTasks = DisplayTasks.Count == 0;
            if (NoTasks && string.IsNullOrWhiteSpace(NoTasksMessage))
            {
                // If the user completed any of their own tasks in the last seven days, for example
                // yesterday, a fixed encouragement text is used instead of the service's
                // no-tasks-due message.
                if (user.CurrentArtist.Tasks.Any(t => t.CompletedDate > System.DateTime.Today.AddDays(-7) && t.Mine))
                {
                    NoTasksMessage =
                    "You don't have any tasks due today. Take some time for yourself. You earned it!";
                }
                else
                {
                    NoTasksMessage =
                    _AppMessageService.GetAppMessage(AppMessageType.NoTasksDueToday);
                }
            }
        }

        #endregion Population

        /// <summary>
        /// IsBusy is raised for the view while the reload runs and lowered when it returns.
        /// </summary>
        public ICommand ReloadCommand => new MvxAsyncCommand(async () =>
        {
            IsBusy = true;
            await ReloadDataAsync();
            IsBusy = false;
        }); 

        #region Loading

        /// <summary>
        /// Reloading rebuilds the screen from the in-memory user profile through PopulateFields.
        /// </summary>
        private async Task ReloadDataAsync()
        {
            var user = UserProfile.Instance.User;

            PopulateFields();
        }

        public ICommand AllTasksCommand =>
            new MvxCommand(() => NavigationService.Navigate<TasksViewModel>());

        /// <summary>
        /// The lists are not rebuilt directly here; the command asks the task service to publish a
        /// task update.
        /// </summary>
        public MvxCommand RefreshTasksCommand =>
            new MvxCommand(() => _TaskService.PublishTaskUpdate());

        #endregion Loading

        #endregion Commands

        #region Task Commands

        public MvxCommand<TaskViewModel> TaskStatusUpdatedCommand
        {
            get
            {
                _TaskStatusUpdatedCommand = _TaskStatusUpdatedCommand ??
                                    new MvxCommand<TaskViewModel>(async taskViewModel => await CheckSubscription(async () => await StatusUpdated(taskViewModel)));

                return _TaskStatusUpdatedCommand;
            }
        }

        /// <summary>
        /// The view model's Status already holds the state the user picked, and this copies it onto
        /// the matching task model before saving. Reopening clears CompletedDate, while completing
        /// stamps the current UTC time and shows a completion toast. StatusUpdateCompleteAction is
        /// invoked last so the row learns when the save has finished.
        /// </summary>
        private async Task StatusUpdated(TaskViewModel taskViewModel)
        {
            var user = UserProfile.Instance.User;
            var task = user.CurrentArtist.Tasks.FirstOrDefault(t => t.Equals(taskViewModel.ID, taskViewModel.ClientID));
            if (taskViewModel.Status == TaskStatus.Pending)
            {
                task.Status = TaskStatus.Pending;
                task.CompletedDate = null;
                await _TaskService.EditTask(user.CurrentArtist.ID, task);
            }
            else
            {
                task.Status = TaskStatus.Completed;
                task.CompletedDate = System.DateTimeOffset.UtcNow;
                await _TaskService.EditTask(user.CurrentArtist.ID, task);

                // Toast
                var toastMessage = _AppMessageService.GetTaskCompletedMessage();
                Toast(toastMessage);
            }

            taskViewModel.StatusUpdateCompleteAction?.Invoke();
        }


        public MvxCommand<TaskViewModel> TaskDeleteCommand
        {
            get
            {
                _TaskDeleteCommand = _TaskDeleteCommand ??
                    new MvxCommand<TaskViewModel>(taskViewModel => CheckSubscription(() => DeleteTask(taskViewModel)));

                return _TaskDeleteCommand;
            }
        }

        /// <summary>
        /// The task is added to _DeletingTasks and removed from the displayed list before the
        /// background wait starts, so the row disappears at once. The Undo toast cancels the token
        /// source, and that is checked only after the three-second delay.
        /// </summary>
        private void DeleteTask(TaskViewModel taskViewModel)
        {
            var tokenSource = new CancellationTokenSource();
            var cancellationToken = tokenSource.Token;
            // The token given to the Task constructor only stops the task if it is cancelled
            // before Start, which runs right after, so the IsCancellationRequested check after the
            // delay is what decides between deleting and restoring.
            var undoTask = new Task(async () =>
            {
                // hang out for 3 seconds to see if the delete is postponed
                await Task.Delay(3000);
                // The task is removed from the deleting list before either branch runs, so the
                // PopulateTasks calls below show it again.
                _DeletingTasks.Remove(taskViewModel);
                if (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        // When ID is null, the ClientID is used as the key.
                        await _TaskService.DeleteTask(UserProfile.Instance.User.CurrentArtist.ID, taskViewModel.ID ?? taskViewModel.ClientID);
                        _TaskService.PublishTaskUpdate();
                    }
                    catch (Exception)
                    {
                        // If the service delete throws, the list is rebuilt, and the task
                        // reappears because it is no longer in _DeletingTasks.
                        PopulateTasks(UserProfile.Instance.User);
                    }
                }
                else
                {
                    PopulateTasks(UserProfile.Instance.User);
                    Toast("Phew...the task has been resurrected!");
                }
            }, cancellationToken);

            // Present the user interface first so that the animation is smooth
            _DeletingTasks.Add(taskViewModel);

            _DisplayTasks.Remove(taskViewModel);
            undoTask.Start();
            var action = new Acr.UserDialogs.ToastAction()
            {
                Text = "Undo",
                TextColor = System.Drawing.Color.CornflowerBlue,
                Action = () => { tokenSource.Cancel(); },
            };
            Toast("Task has been deleted", action);

            // The item was removed without a rebuild, so the empty flag is updated here.
            // NoTasksMessage is not recomputed, so a blank message stays blank until PopulateTasks
            // runs again.
            NoTasks = _DisplayTasks.Count == 0;
        }

        public ICommand CloneTaskCommand
        {
            get
            {
                // Opens the add-task page with no task being edited and this task's ID and
                // ClientID as the source to copy.
                _CloneTaskCommand = _CloneTaskCommand ??
                                    new MvxCommand<TaskViewModel>(task =>
                                        NavigationService.Navigate<AddTaskViewModel, AddTaskViewModelNavigation>(
                                            new AddTaskViewModelNavigation(null, null, task.ID, task.ClientID)));

                return _CloneTaskCommand;
            }
        }

        public ICommand EditTaskCommand
        {
            get
            {
                _EditTaskCommand = _EditTaskCommand ??
                                    new MvxCommand<TaskViewModel>(task =>
                                    {
                                        // Only pending tasks open the editor; selecting a
                                        // completed task does nothing.
                                        if (task.Status == TaskStatus.Pending)
                                        {
                                            NavigationService.Navigate<AddTaskViewModel, AddTaskViewModelNavigation>(
                                            new AddTaskViewModelNavigation(task.ID, task.ClientID));
                                        }
                                    });

                return _EditTaskCommand;
            }
        }

        #endregion Task Commands

        #region Project Commands

        /// <summary>
        /// Set by the view to show the project popup: it is called with true and null to add a
        /// project, or with false and the project to edit it. If it is unset, the commands below do
        /// nothing.
        /// </summary>
        public Action<bool, ProjectViewModel> ShowAddProjectPopupAction { get; set; }

        public ICommand ShowAddProjectCommand
        {
            get
            {
                _ShowAddProjectCommand = _ShowAddProjectCommand ??
                                      new MvxAsyncCommand(async () =>
                                      {
                                          await CheckSubscription(async () => { ShowAddProjectPopupAction?.Invoke(true, null); });
                                      });

                return _ShowAddProjectCommand;
            }
        }

        public ICommand ShowEditProjectCommand
        {
            get
            {
                _ShowEditProjectCommand = _ShowEditProjectCommand ??
                                      new MvxAsyncCommand<ProjectViewModel>(async viewModel =>
                                      {
                                          await CheckSubscription(async () => { ShowAddProjectPopupAction?.Invoke(false, viewModel); });
                                      });

                return _ShowEditProjectCommand;
            }
        }

        /// <summary>
        /// Set by the view to ask for confirmation before a delete; the confirmed choice is
        /// expected to come back through DeleteCommand.
        /// </summary>
        public Action<ProjectViewModel> ShowDeleteProjectPopupAction { get; set; }

        public ICommand ShowDeleteProjectCommand
        {
            get
            {
                _ShowDeleteProjectCommand = _ShowDeleteProjectCommand ??
                                      new MvxAsyncCommand<ProjectViewModel>(async viewModel =>
                                      {
                                          await CheckSubscription(async () => { ShowDeleteProjectPopupAction?.Invoke(viewModel); });
                                      });

                return _ShowDeleteProjectCommand;
            }
        }

        /// <summary>
        /// A blank or whitespace name is ignored. A new project gets the name, the current user's
        /// ID as creator and the current UTC time as its creation date. Because of
        /// ConfigureAwait(false), the publish and analytics calls after the await may run on
        /// another thread.
        /// </summary>
        public ICommand CreateProjectCommand
        {
            get
            {
                _CreateProjectCommand = _CreateProjectCommand ??
                               new MvxAsyncCommand<string>(async projectName =>
                                   await CheckSubscription(async () =>
                                  {
                                      if (!string.IsNullOrWhiteSpace(projectName))
                                      {
                                          var user = UserProfile.Instance.User;
                                          await _ProjectService.CreateProject(user.CurrentArtist.ID,
                                              new Project
                                              {
                                                  Name = projectName,
                                                  CreatedBy = user.ID,
                                                  CreatedDate = DateTimeOffset.UtcNow
                                              })
                                              .ConfigureAwait(false);
                                          _ProjectService.PublishProjectUpdate();
                                          
                                          this.AnalyticsManager.TrackEvent("Project Created");
                                      }
                                  }));

                return _CreateProjectCommand;
            }
        }

       
        /// <summary>
        /// The parameter holds the project row and the new name. Blank names are ignored, and if no
        /// model matches the row's ID or ClientID nothing is saved. The model is renamed in place
        /// before EditProject is awaited, and the update is then published with that project's IDs.
        /// </summary>
        public ICommand EditProjectCommand
        {
            get
            {
                _EditProjectCommand = _EditProjectCommand ??
                                      new MvxAsyncCommand<Tuple<ProjectViewModel, string>>(async param =>
                                          await CheckSubscription(async () =>
                                          { 
                                              if (!string.IsNullOrWhiteSpace(param.Item2))
                                              {
                                                  var user = UserProfile.Instance.User;
                                                  var project = user.CurrentArtist.Projects.FirstOrDefault(p =>
                                                      p.Equals(param.Item1.ID, param.Item1.ClientID));
                                                  if (project != null)
                                                  {
                                                      project.Name = param.Item2;
                                                      await _ProjectService.EditProject(user.CurrentArtist.ID, project)
                                                          .ConfigureAwait(false);
                                                      _ProjectService.PublishProjectUpdate(project.ID,
                                                          project.ClientID);
                                                      
                                                      this.AnalyticsManager.TrackEvent("Project Updated");
                                                  }
                                              }
                                          }));

                return _EditProjectCommand;
            }
        }

        /// <summary>
        /// The tuple holds the project to delete and whether its tasks are deleted too, and it is
        /// passed to DeleteProject.
        /// </summary>
        public MvxCommand<Tuple<ProjectViewModel, bool>> DeleteCommand
        {
            get
            {
                _DeleteCommand = _DeleteCommand ??
                                 new MvxCommand<Tuple<ProjectViewModel, bool>>(
                                     param => CheckSubscription(() => DeleteProject(param.Item1, param.Item2)));

                return _DeleteCommand;
            }
        }

        /// <summary>
        /// Follows the same undo pattern as DeleteTask. The project is hidden and recorded in
        /// _DeletingProjects at once, the service delete runs after three seconds unless Undo
        /// cancels it, and a failure or an undo rebuilds the project list so the project shows
        /// again.
        /// </summary>
        private void DeleteProject(ProjectViewModel projectViewModel, bool deleteTasks)
        {
            var tokenSource = new CancellationTokenSource();
            var cancellationToken = tokenSource.Token;
            var undoTask = new Task(async () =>
            {
                // hang out for 3 seconds to see if the delete is postponed
                await Task.Delay(3000);
                _DeletingProjects.Remove(projectViewModel);
                if (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        // deleteTasks is passed to the service, and when the project has no ID the
                        // ClientID is used as the key.
                        await _ProjectService.DeleteProject(
                                UserProfile.Instance.User.CurrentArtist.ID,
                                projectViewModel.ID ?? projectViewModel.ClientID,
                                deleteTasks);
                        _ProjectService.PublishProjectUpdate();
                    }
                    catch (Exception)
                    {
                        PopulateProjects(UserProfile.Instance.User);
                    }
                }
                else
                {
                    PopulateProjects(UserProfile.Instance.User);
                    Toast("Phew...the project has been resurrected!");
                }
            }, cancellationToken);

            // Present the user interface first so that the animation is smooth
            _DeletingProjects.Add(projectViewModel);

            DisplayProjects.Remove(projectViewModel);
            undoTask.Start();

            var action = new Acr.UserDialogs.ToastAction()
            {
                Text = "Undo",
                TextColor = System.Drawing.Color.CornflowerBlue,
                Action = () => { tokenSource.Cancel(); },
            };
            Toast("Project has been deleted", action);

            // The project was removed without a rebuild, so the empty flag is refreshed here.
            NoProjects = DisplayProjects.Count == 0;
        }

        public ICommand ViewProjectCommand
        {
            get
            {
                // Opens the task list for this project, identified by its ID and ClientID.
                _ViewProjectCommand = _ViewProjectCommand ??
                                      new MvxCommand<ProjectViewModel>(projectViewModel =>
                                          NavigationService.Navigate<TasksViewModel, TasksViewModelNavigation>(
                                              new TasksViewModelNavigation(projectViewModel.ID, projectViewModel.ClientID)));

                return _ViewProjectCommand;
            }
        }

        #endregion Project Commands
    }
}
