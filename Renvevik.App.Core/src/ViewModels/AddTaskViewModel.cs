/*
 * A form view model that both creates a new task for the current artist and edits an existing one.
 * Prepare stores the navigation IDs, and Initialize then uses them to pick edit, clone or
 * plain-create mode after filling the recurrence, member and project pick lists from the user
 * profile. MainActionCommand hands the view either AddCommand or SaveCommand depending on NewTask.
 * Each command validates, writes through ITaskService, publishes a task update and closes the
 * view. SetValidationRules reads NewTask and Recurring, so which rules exist depends on their
 * values when it runs.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmValidation;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Plugin.StoreReview;
using Plugin.StoreReview.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Task = System.Threading.Tasks.Task;
using MyTask = Renvevik.App.Core.Models.Task;

namespace Renvevik.App.Core.ViewModels
{
	public class AddTaskViewModel : BaseViewModel, ISubscriptionRequired, IMvxViewModel<AddTaskViewModelNavigation>
    {
		private readonly ITaskService _TaskService;

		private ProjectViewModel _Project;
		private string _Title;
		private bool _NewTask;
		private string _Name;
        private string _Description;
		private string _ActionTitle;
        private DateTime _DueDate;
		private List<Member> _Members;
		private Member _AssignTo;
		private bool _HighPriority;
		private bool _Recurring;
		private TaskRecurrence _Recurrence;
		private List<TaskRecurrence> _Recurrences;
		private List<ProjectViewModel> _Projects;

		public AddTaskViewModel(ITaskService taskService)
        {
            _TaskService = taskService;
        }

		public void Prepare(AddTaskViewModelNavigation parameter)
		{
			// A null parameter leaves every ID null, so Initialize falls into plain create mode
			// with no default project and no clone source.
			ID = parameter?.ID;
			ClientID = parameter?.ClientID;
			ClonedFromID = parameter?.ClonedFromID;
			ClonedFromClientID = parameter?.ClonedFromClientID;
			DefaultProjectID = parameter?.DefaultProjectID;
			DefaultProjectClientID = parameter?.DefaultProjectClientID;
		}

        #region Properties

		public string ID { get; set; }

		public string ClientID { get; set; }

		public string ClonedFromID { get; set; }

		public string ClonedFromClientID { get; set; }

		private string DefaultProjectID { get; set; }

		private string DefaultProjectClientID { get; set; }

		public ProjectViewModel Project
		{
			get => _Project;
			set => SetProperty(ref _Project, value);
		}

		public string Title
		{
			get => _Title;
			set => SetProperty(ref _Title, value);
		}

		public bool NewTask 
		{
			get => _NewTask;
			set => SetProperty(ref _NewTask, value);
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

		public string ActionTitle
		{
			get => _ActionTitle;
			set => SetProperty(ref _ActionTitle, value);
		}

        public DateTime DueDate
		{
			get => _DueDate;
			set => SetProperty(ref _DueDate, value);
		}

		public List<Member> Members
		{
			get => _Members;
			set => SetProperty(ref _Members, value);
		}

		public Member AssignTo
		{
			get => _AssignTo;
			set => SetProperty(ref _AssignTo, value);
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

		public List<TaskRecurrence> Recurrences
        {
			get => _Recurrences;
			set => SetProperty(ref _Recurrences, value);
		}

		public List<ProjectViewModel> Projects
		{
			get => _Projects;
			set => SetProperty(ref _Projects, value);
		}

		#endregion Properties

		#region Commands & Methods

        /// <summary>
        /// Initialize fills Projects and Members before calling this, and the lookups below depend
        /// on those lists.
        /// </summary>
        private void PopulateFromExistingTask(MyTask task, bool band)
        {
            // A task made before its project was synced names the project by its ClientID.
            Project = Projects.Find(p => p.ID == task.ProjectID || p.ClientID == task.ProjectID);
            Name = task.Name;
            Description = task.Description;
            // Only the day part is kept, matching the date picker and the .Date conversion in
            // AddAsync and SaveAsync.
            DueDate = task.DueDate.Date;

            // Exactly one assignee selects the matching member, or null if none matches. Zero
            // assignees falls back to the first member, which for a band is the "All" entry. Two
            // or more leaves AssignTo unchanged.
            if (task.UserIDs.Count == 1 && Members.Count > 0)
                AssignTo = Members.Find(m => m.ID == task.UserIDs[0]);
            else if (task.UserIDs.Count == 0)
                AssignTo = Members.First();

            HighPriority = task.HighPriority;
            Recurring = task.Recurrence != null;

            // Without a recurrence, Recurrence keeps its earlier value; Recurring is false, so
            // AddAsync and SaveAsync ignore it.
            if (task.Recurrence != null)
                Recurrence = task.Recurrence.Value;
        }

        public ICommand LoadDatePickerCommand
        {
            get
            {
                // A new command object is built on every read of the property.
                return new MvxAsyncCommand(async () =>
                {
                    var dateResult = await UserDialogs.DatePromptAsync(new DatePromptConfig
                    {
                        MinimumDate = DateTime.Today,
                        Title = "Select a date",
                        OkText = "OK",
                        CancelText = "Cancel"
                    });

                    UpdateDate(dateResult);
                });
            }
        }

        private void UpdateDate(DatePromptResult dateResult)
        {
            // Cancelling the prompt leaves the previous DueDate in place.
            if (dateResult.Ok)
            {
                DueDate = dateResult.SelectedDate;
            }
        }

		public ICommand AddCommand
		{
			get
			{
				return new MvxAsyncCommand(AddAsync);
			}
		}

		private async Task AddAsync()
		{
			// When validation fails nothing is saved and the form stays open.
			if (Validate())
			{
				var user = UserProfile.Instance.User;
				TaskRecurrence? recurrence = null;

				// Leaving the recurrence switch off discards any Recurrence still selected in the
				// picker.
				if (Recurring)
                    recurrence = Recurrence;

				var userIDs = new List<string>();
				// An assignee whose ID is null or whitespace adds nobody. PopulateFromExistingTask
				// later shows such a task as assigned to the first member.
				if (AssignTo != null && !string.IsNullOrWhiteSpace(AssignTo.ID))
					userIDs.Add(AssignTo.ID);

				try
				{
                    var newTask = new MyTask
                    {
                        ProjectID = Project?.ID ?? Project?.ClientID,
                        Name = Name,
                        Description = Description,
                        CreatedDate = DateTimeOffset.UtcNow,
                        DueDate = Common.Utility.ConvertDateTimeToOffset(DueDate.Date, 0),
                        HighPriority = HighPriority,
                        Recurrence = recurrence,
                        UserIDs = userIDs
                    };

                    // With ConfigureAwait(false), the rest of this method may continue off the
                    // calling thread.
                    var task = await _TaskService.CreateTask(user.CurrentArtist.ID, newTask).ConfigureAwait(false);

					//publish a message so listening screens get the updated task
					_TaskService.PublishTaskUpdate(null, null);
                    AnalyticsManager.TrackEvent("New Task Created");

                    // The counts are read after CreateTask. The toast appears only when the cached
                    // artist has no goals and exactly one task at this point.
                    if (user.CurrentArtist.Goals.Count == 0 && user.CurrentArtist.Tasks.Count == 1)
                    {
                        // This is fire-and-forget: the one-second delay is not awaited, so the
                        // view closes first and any error from Toast is swallowed.
                        Task.Delay(1000).ContinueWith(t =>
                        {
                            try
                            {
                                Toast("Congratulations on creating your 1st task, you are well on your way to world domination!", durationSecs: 3);
                            }
                            catch (Exception) { }
                        });
                    }

                    await NavigationService.Close(this);
				}
				catch (Exception e)
				{
					// On failure the form stays open with its values, so the user can retry.
					LogException(e);
					Toast("Sorry, something went wrong. Could you please try again?", durationSecs: 3);
				}
			}
		}

		public ICommand SaveCommand
		{
			get
			{
				return new MvxAsyncCommand(SaveAsync);
			}
		}

		private async Task SaveAsync()
		{
			if (Validate())
			{
				var user = UserProfile.Instance.User;
				// The task is found in the cached list by ID or ClientID and changed in place
				// before being sent.
				MyTask task = user.CurrentArtist.Tasks.FirstOrDefault(t => t.Equals(ID, ClientID));

                task.ProjectID = Project?.ID ?? Project?.ClientID;
                task.Name = Name;
                task.Description = Description;
                task.DueDate = Common.Utility.ConvertDateTimeToOffset(DueDate.Date, 0);
                task.HighPriority = HighPriority;
                // Every save resets the status to Pending, so editing a completed task reopens it.
                task.Status = Common.Enums.TaskStatus.Pending;

                if(Recurring)
                    task.Recurrence = Recurrence;
                else
                    task.Recurrence = null;

                // The list is replaced with zero or one assignee, dropping any others the task
                // had.
                task.UserIDs = new List<string>();
                if (AssignTo != null && !string.IsNullOrWhiteSpace(AssignTo.ID))
                    task.UserIDs.Add(AssignTo.ID);

                try
				{
                    // The task returned by the service replaces the local reference, so the update
                    // below carries the IDs it returned.
                    task = await _TaskService.EditTask(user.CurrentArtist.ID, task).ConfigureAwait(false);
					//publish a message so listening screens get the updated task
					_TaskService.PublishTaskUpdate(task.ID, task.ClientID);
                    AnalyticsManager.TrackEvent("Task Updated");
					await NavigationService.Close(this);
				}
				catch (Exception e)
				{
                    LogException(e);

                    Toast("Sorry, something went wrong. Could you please try again?", durationSecs: 3);
				}
			}
		}

		public ICommand MainActionCommand
		{
			get
			{
				// The choice is made on each read, so it follows NewTask as set by Initialize.
				if (NewTask)
					return AddCommand;
				else
					return SaveCommand;
			}
		}

        protected override void SetValidationRules()
        {
		    Validator.AddRequiredRule(() => Name, "Looks like you forgot to enter the name");
            // An unset DateTime equals DateTime.MinValue, which is what a create-mode form holds
            // until a date is picked.
            Validator.AddRule(() => DueDate, () => RuleResult.Assert(DueDate != DateTime.MinValue, "Looks like you forgot to enter the due date"));
            // The past-date rule applies only to new tasks, so an overdue task can be edited
            // without moving its date.
            if (NewTask)
                Validator.AddRule(() => DueDate, () => RuleResult.Assert(DueDate >= DateTime.Today, "The due date cannot be a date in the past"));
            Validator.AddRequiredRule(() => AssignTo, "The task needs to be assigned");
            Validator.AddRequiredRule(() => DueDate, "Looks like you forgot to enter the due date");
            if(Recurring)
                Validator.AddRequiredRule(() => Recurrence, "Looks like you forgot to enter the recurrence");
        }

        #endregion Commands & Methods

        public override async Task Initialize()
		{
            await base.Initialize();

			// This lists every TaskRecurrence value, ordered by underlying value.
			Recurrences = new List<TaskRecurrence>((TaskRecurrence[])Enum.GetValues(typeof(TaskRecurrence)));

			Artist currentArtist = UserProfile.Instance.User.CurrentArtist;
			// ToList makes a separate list, so inserting "All" below does not change the artist's
			// own member list.
			Members = currentArtist.Members.ToList();

			// A project counts as completed only if it has at least one task and all of them are
			// Completed. A project with no tasks stays pending. Tasks are matched on project ID
			// only.
			var completedProjects = currentArtist.Projects
				.Where(project =>
				{
					var projectTasks = currentArtist.Tasks.Where(task => task.ProjectID == project.ID);
					return projectTasks.Any() && projectTasks.All(task => task.Status == Common.Enums.TaskStatus.Completed);
				})
				.OrderBy(p => p.Name)
				.Select(project => new ProjectViewModel(project, 0, 0, true) { Name = project.Name + " (Completed)" });

			var pendingProjects = currentArtist.Projects
				.Where(project => !completedProjects.Any(completedProject => project.ID == completedProject.ID))
				.OrderBy(p => p.Name)
				.Select(project => new ProjectViewModel(project, 0, 0, false));

			// The result is pending projects by name, then completed ones by name, each completed
			// name suffixed " (Completed)".
			Projects = pendingProjects.Union(completedProjects).ToList();
			// The placeholder at index 0 has a null ID, so choosing it saves the task with no
			// project ID.
			Projects.Insert(0, new ProjectViewModel(new Models.Project { ID = null, Name = "Select a project" }, 0, 0, false));

			var band = currentArtist.ArtistType == Common.Enums.ArtistType.Band;
            // With "All" at index 0, Members.First() defaults a band's task to "All" rather than
            // to a person.
            if(band)
                Members.Insert(0, new Member { FirstName = "All" });
			
			// Edit mode wins whenever either ID is set, and any clone IDs are then ignored.
			if (ID != null || ClientID != null) //edit
			{
				Title = "EDIT TASK";
				NewTask = false;
				ActionTitle = "SAVE";

				var task = currentArtist.Tasks.FirstOrDefault(t => t.Equals(ID, ClientID));
				PopulateFromExistingTask(task, band);

                AnalyticsManager.TrackEvent("Edit Task Launched");
            }
			else //create
			{
				// Create mode leaves DueDate unset, so validation asks for a date until one is
				// picked.
				Title = "NEW TASK";
				NewTask = true;
				ActionTitle = "ADD";

				// If no project matches the default IDs, Project is null.
				Project = Projects.Find(p => p.Equals(DefaultProjectID, DefaultProjectClientID));

				// Cloning runs after the default project is set, so the source task's project
				// overrides it. Example: DefaultProjectID "A" plus a clone source in project "B"
				// ends with "B". The copied due date may lie in the past, which create-mode
				// validation then rejects.
				if (ClonedFromID != null || ClonedFromClientID != null)
				{
					var task = currentArtist.Tasks.FirstOrDefault(t => t.Equals(ClonedFromID, ClonedFromClientID));
                    PopulateFromExistingTask(task, band);

                    AnalyticsManager.TrackEvent("Add Task Launched - cloning");

                    Toast("This task has been cloned from your existing task", durationSecs: 3);
				}
				else
				{
                    //Set defaults on a new task
                    AssignTo = Members.First();
					AnalyticsManager.TrackEvent("Add Task Launched");
				}
			}
		}
	}
}
