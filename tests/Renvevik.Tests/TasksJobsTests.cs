/*
 * Drives the dashboard and task screens through their view model commands, with the fixture's
 * Open, Tap and Next standing in for navigation and taps. Each test then checks the stub API's
 * stored artist tree and the app's cached artist. AddTask and PendingTab are shared helpers that
 * the project tests also call, and OnServer finds a stored record by name. OtherDevice calls the
 * API directly with its own token, which creates changes the app has not yet seen so that reload
 * can be checked. Before reading the server, tests call Synced, because edits are first queued
 * locally.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using MvvmCross;
using Renvevik.Api;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.ViewModels;
using Xunit;
using static Renvevik.Tests.AppFixture;

namespace Renvevik.Tests
{
    /// <summary>The dashboard and task jobs (J15–J22): each ends in what stubs/Api and the app's cache then hold.</summary>
    [Collection("App")]
    public class TasksJobsTests
    {
        private readonly AppFixture _App;

        public TasksJobsTests(AppFixture app)
        {
            _App = app;
        }

        /// <summary>
        /// Reads the stub store directly rather than over HTTP. It returns null when no object in
        /// the list has that name, which the tests use to prove deletes and renames, and the first
        /// match wins when names repeat.
        /// </summary>
        internal static JObject OnServer(string list, string name) =>
            ApiServer.Store.GetArtistTree(UserProfile.Instance.User.CurrentArtist.ID)[list].OfType<JObject>().FirstOrDefault(o => (string)o["Name"] == name);

        /// <summary>Adds a task as the dashboard's add button does (date as the picker would set it).</summary>
        internal async Task AddTask(string name, int dueInDays, string project = null)
        {
            // Opens the dashboard every time, so the add command is always reached from the same
            // screen; Next then picks up the AddTaskViewModel the command navigated to.
            await AppFixture.Tap((await _App.Open<DashboardViewModel>()).AddTaskCommand);
            var add = _App.Next<AddTaskViewModel>();
            (add.Name, add.DueDate) = (name, DateTime.Today.AddDays(dueInDays));
            // A null or unknown project name matches nothing, so the form's own default project
            // stays selected.
            add.Project = add.Projects.FirstOrDefault(p => p.Name == project) ?? add.Project;
            await AppFixture.Tap(add.MainActionCommand);
        }

        /// <summary>The Tasks screen's tab in front (PENDING), as the Projects tab's "all tasks" opens it.</summary>
        internal async System.Threading.Tasks.Task<TasksTabViewModel> PendingTab()
        {
            // Relies on the most recently shown TasksTabViewModel being the front tab after
            // opening; J22 selects COMPLETED on the host to reach the other one.
            await _App.Open<TasksViewModel>();
            return _App.Shown.Last(s => s.ViewModel is TasksTabViewModel).ViewModel as TasksTabViewModel;
        }

        [Fact]
        public async Task J15_DashboardShowsTheNextTasksAndQuickAddOpensNewTask()
        {
            await _App.Subscribed();
            var name = Unique("Soundcheck");
            await AddTask(name, 0);
            await AppFixture.Synced();
            var dashboard = await _App.Open<DashboardViewModel>();
            // The quote loads alongside the rest of the dashboard, so the test waits until loading
            // ends before reading the view model.
            await Until(() => !dashboard.LoadingQuote);
            Assert.Contains(dashboard.DisplayTasks, t => t.Name == name);
            // The greeting varies with the time of day, so every allowed form is accepted, each
            // followed by the user's first name.
            Assert.Matches($"^(Good (morning|afternoon|evening)|Hey) {UserProfile.Instance.User.FirstName}$", dashboard.Greeting);
            Assert.Contains("£", dashboard.CurrencyBalance);
            await AppFixture.Tap(dashboard.AddCommand);
            var add = _App.Next<DashboardAddViewModel>();
            // Both the labels and their order on the quick-add sheet are fixed.
            Assert.Equal(new[] { "New Task", "New Event", "New Goal", "New Income", "New Expense" }, add.Items.Select(i => i.Text));
            await AppFixture.Tap(add.ItemSelectedCommand, add.Items[0]);
            // Closes the new-task form opened by the first item without saving anything.
            await AppFixture.Tap(_App.Next<AddTaskViewModel>().CloseCommand);

            // The page the host builds shows a row for the task and for the next event, and tapping a row opens it.
            await OtherDevice.Send("POST", "/Events", new JObject { ["Name"] = Unique("Club night"), ["StartDate"] = DateTimeOffset.Now.Date.AddDays(1), ["EndDate"] = DateTimeOffset.Now.Date.AddDays(1) });
            await AppFixture.Tap(dashboard.ReloadCommand);
            // Dashboard rows are Grids with a gesture recognizer; their binding contexts tie each
            // row to its task or event.
            var rows = OnPage(dashboard).OfType<Xamarin.Forms.Grid>().Where(g => g.GestureRecognizers.Any()).ToList();
            // Pairs each item with the text its row is expected to show, and later the name its
            // opened screen should show.
            foreach (var (item, shown) in new (object, string)[] { (dashboard.DisplayTasks.Single(t => t.Name == name), name), (dashboard.DisplayEvents[0], dashboard.DisplayEvents[0].Name) })
            {
                var row = rows.Single(g => g.BindingContext == item);
                Assert.Contains(row.Children, v => v is Xamarin.Forms.Label { Text: var text } && text == shown);
                // Each row must carry exactly one recognizer, whose command and parameter are
                // tapped as the user would.
                var tap = (Xamarin.Forms.TapGestureRecognizer)row.GestureRecognizers.Single();
                await AppFixture.Tap(tap.Command, tap.CommandParameter);
                // The row's item type decides which view model must have opened.
                var opened = item is TaskViewModel ? (BaseViewModel)_App.Next<TaskViewModel>() : _App.Next<EventViewModel>();
                Assert.Equal(shown, (opened as TaskViewModel)?.Name ?? ((EventViewModel)opened).Name);
                await AppFixture.Tap(opened.CloseCommand);
            }
        }

        [Fact]
        public async Task J16_ReloadBringsAChangeMadeOnAnotherDevice()
        {
            await _App.Subscribed();
            var name = Unique("Call promoter");
            await AppFixture.Synced();
            // Created directly on the server with an empty user list, so the app's cache cannot
            // know of it yet.
            await OtherDevice.Send("POST", "/Tasks", new JObject { ["Name"] = name, ["DueDate"] = DateTimeOffset.Now.Date, ["UserIDs"] = new JArray() });
            var dashboard = await _App.Open<DashboardViewModel>();
            // Checked before reload, to prove that the reload is what brings the task in.
            Assert.DoesNotContain(UserProfile.Instance.User.CurrentArtist.Tasks, t => t.Name == name);
            await AppFixture.Tap(dashboard.ReloadCommand);
            Assert.Contains(UserProfile.Instance.User.CurrentArtist.Tasks, t => t.Name == name && t.SyncedToServer);
            Assert.Contains(dashboard.DisplayTasks, t => t.Name == name);
        }

        [Fact]
        public async Task J17_InspirationLoadsAQuoteFromTheServer()
        {
            // Only signed in, not subscribed, which is enough for the quote.
            await _App.SignedIn();
            var dashboard = await _App.Open<DashboardViewModel>();
            await AppFixture.Tap(dashboard.LoadInspirationCommand);
            Assert.True(dashboard.HaveQuote);
            Assert.False(dashboard.HaveQuoteError);
            // The shown quote must be one of those listed in data.json beside the test binaries.
            var quotes = JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "data.json")))["Quotes"];
            // The author is shown with a "- " prefix.
            Assert.Contains(quotes, q => (string)q["Text"] == dashboard.Quote && "- " + q["Author"] == dashboard.QuoteAuthor);
        }

        [Fact]
        public async Task J18_AddATaskThenCloneIt()
        {
            await _App.Subscribed();
            var (name, copy) = (Unique("Book studio"), Unique("Book studio again"));
            await AppFixture.Tap((await _App.Open<DashboardViewModel>()).AddTaskCommand);
            var add = _App.Next<AddTaskViewModel>();
            try
            {
                // Answers only the date prompt, with a date three days ahead; the finally clears
                // the hook so later dialogs are not answered by it.
                AbstractUserDialogs.Answer = config => config is DatePromptConfig ? DateTime.Today.AddDays(3) : null;
                await AppFixture.Tap(add.LoadDatePickerCommand);
            }
            finally
            {
                AbstractUserDialogs.Answer = null;
            }
            var toasts = Toasts();
            await AppFixture.Tap(add.MainActionCommand);
            // Saving with no name only shows this toast and queues nothing for sync.
            await Toasted("Looks like you forgot to enter the name", toasts);
            Assert.False(Mvx.IoCProvider.Resolve<ISyncService>().HaveItemsToSync);
            (add.Name, add.Description, add.HighPriority, add.Recurring, add.Recurrence) = (name, "two days", true, true, TaskRecurrence.Weekly);
            await AppFixture.Tap(add.MainActionCommand);
            await AppFixture.Synced();
            var posted = OnServer("Tasks", name);
            // DueDate is compared by its date part, ignoring the time and offset the server
            // stores.
            Assert.Equal(("two days", true, "Weekly", DateTime.Today.AddDays(3)), ((string)posted["Description"], (bool)posted["HighPriority"], (string)posted["Recurrence"], ((DateTimeOffset)posted["DueDate"]).Date));
            var cached = UserProfile.Instance.User.CurrentArtist.Tasks.Single(t => t.Name == name);
            // A new task is at version 1, and the cache holds the server's ID for it.
            Assert.Equal(((string)posted["ID"], 1, true), (cached.ID, cached.Version, cached.SyncedToServer));

            var tab = await PendingTab();
            // Cloning opens the add form prefilled from the task; the copy is renamed so that both
            // records can be told apart.
            await AppFixture.Tap(tab.CloneTaskCommand, tab.Tasks.Single(t => t.Name == name));
            var clone = _App.Next<AddTaskViewModel>();
            Assert.Equal((name, "two days", true), (clone.Name, clone.Description, clone.HighPriority));
            clone.Name = copy;
            await AppFixture.Tap(clone.MainActionCommand);
            await AppFixture.Synced();
            Assert.Equal("Weekly", (string)OnServer("Tasks", copy)["Recurrence"]);
            // The original remains, so cloning adds a task rather than replacing it.
            Assert.NotNull(OnServer("Tasks", name));
        }

        [Fact]
        public async Task J19_EditATask()
        {
            await _App.Subscribed();
            var (name, renamed) = (Unique("Print flyers"), Unique("Print posters"));
            await AddTask(name, 1);
            await AppFixture.Synced();
            var tab = await PendingTab();
            await AppFixture.Tap(tab.EditTaskCommand, tab.Tasks.Single(t => t.Name == name));
            var edit = _App.Next<AddTaskViewModel>();
            // Editing reuses the add view model, with the title "EDIT TASK" and the fields filled
            // in.
            Assert.Equal(("EDIT TASK", name), (edit.Title, edit.Name));
            (edit.Name, edit.DueDate) = (renamed, DateTime.Today.AddDays(5));
            await AppFixture.Tap(edit.MainActionCommand);
            await AppFixture.Synced();
            var put = OnServer("Tasks", renamed);
            // Version 2 after one edit, and the new due date stored.
            Assert.Equal((2, DateTime.Today.AddDays(5)), ((int)put["Version"], ((DateTimeOffset)put["DueDate"]).Date));
            Assert.Null(OnServer("Tasks", name));
            Assert.Equal(2, UserProfile.Instance.User.CurrentArtist.Tasks.Single(t => t.Name == renamed).Version);
        }

        [Fact]
        public async Task J20_CompleteAndReopenATask()
        {
            await _App.Subscribed();
            var name = Unique("Restring guitar");
            await AddTask(name, 0);
            await AppFixture.Synced();
            var row = (await PendingTab()).Tasks.Single(t => t.Name == name);
            await AppFixture.Tap(row.ToggleStatusCommand);
            // The cache updates after the command returns, hence Until before syncing.
            await Until(() => UserProfile.Instance.User.CurrentArtist.Tasks.Single(t => t.Name == name).Status == TaskStatus.Completed);
            await AppFixture.Synced();
            Assert.Equal("Completed", (string)OnServer("Tasks", name)["Status"]);
            Assert.NotEqual(JTokenType.Null, OnServer("Tasks", name)["CompletedDate"].Type);

            await AppFixture.Tap(row.ToggleStatusCommand);
            await Until(() => UserProfile.Instance.User.CurrentArtist.Tasks.Single(t => t.Name == name).Status == TaskStatus.Pending);
            await AppFixture.Synced();
            var reopened = OnServer("Tasks", name);
            // Reopening clears CompletedDate, and version 3 counts the create, the complete and
            // the reopen.
            Assert.Equal(("Pending", JTokenType.Null, 3), ((string)reopened["Status"], reopened["CompletedDate"].Type, (int)reopened["Version"]));
        }

        [Fact]
        public async Task J21_DeleteATaskUndoKeepsItNoUndoDeletesIt()
        {
            await _App.Subscribed();
            var (kept, gone) = (Unique("Tune drums"), Unique("Sell old amp"));
            await AddTask(kept, 2);
            await AddTask(gone, 2);
            await AppFixture.Synced();
            var tab = await PendingTab();
            await AppFixture.Tap(tab.Tasks.Single(t => t.Name == kept).DeleteCommand, tab.Tasks.Single(t => t.Name == kept));
            // Captured straight after the delete, while it is still the latest toast, to reach its
            // Undo action.
            var undo = AbstractUserDialogs.LastToast;
            Assert.Equal(("Task has been deleted", "Undo"), (undo.Message, undo.Action.Text));
            // Snapshot taken before Undo, so only the resurrection toast is matched.
            var toasts = Toasts();
            await Task.Delay(1000);
            undo.Action.Action();
            await Toasted("Phew...the task has been resurrected!", toasts);
            Assert.Contains(tab.Tasks, t => t.Name == kept);

            await AppFixture.Tap(tab.Tasks.Single(t => t.Name == gone).DeleteCommand, tab.Tasks.Single(t => t.Name == gone));
            // Without Undo the row leaves the tab at once. The cache drop and the queued sync item
            // are then awaited before syncing.
            Assert.DoesNotContain(tab.Tasks, t => t.Name == gone);
            await Until(() => !UserProfile.Instance.User.CurrentArtist.Tasks.Any(t => t.Name == gone) && Mvx.IoCProvider.Resolve<ISyncService>().HaveItemsToSync);
            await AppFixture.Synced();
            Assert.Null(OnServer("Tasks", gone));
            Assert.NotNull(OnServer("Tasks", kept));
        }

        [Fact]
        public async Task J22_FilterTasksAndOpenOne()
        {
            await _App.Subscribed();
            var (soon, later) = (Unique("Send setlist"), Unique("Plan tour"));
            await AddTask(soon, 2);
            await AddTask(later, 20);
            await AppFixture.Synced();
            var tab = await PendingTab();
            Assert.Contains(tab.Tasks, t => t.Name == later);
            // The filter is picked by its label and passed as the command parameter.
            await AppFixture.Tap(tab.FilterCommand, tab.Filters.Single(f => f.Text == "Tasks due in the next 7 days"));
            Assert.Contains(tab.Tasks, t => t.Name == soon);
            Assert.DoesNotContain(tab.Tasks, t => t.Name == later);
            // With a filter applied, the empty-list message uses the filtered wording.
            Assert.Equal("You don't have any matching tasks", tab.EmptyText);
            await AppFixture.Tap(tab.ViewTaskCommand, tab.Tasks.Single(t => t.Name == soon));
            var task = _App.Next<TaskViewModel>();
            // A task due two days from today reads "IN 2 DAYS", and one added through AddTask is
            // shown as assigned to "Me".
            Assert.Equal((soon, "IN 2 DAYS", "Me"), (task.Name, task.DueDateText, task.AssignedTo));
            await AppFixture.Tap(task.CloseCommand);

            // An overdue task (made on another device) done today counts as completed in the last 7 days.
            var overdue = Unique("Return hired PA");
            // Due ten days ago, so it is overdue when completed today.
            await OtherDevice.Send("POST", "/Tasks", new JObject { ["Name"] = overdue, ["DueDate"] = DateTimeOffset.Now.Date.AddDays(-10), ["UserIDs"] = new JArray() });
            // Reload pulls the server-made task into the cache before the tab is opened.
            await AppFixture.Tap((await _App.Open<DashboardViewModel>()).ReloadCommand);
            tab = await PendingTab();
            await AppFixture.Tap(tab.Tasks.Single(t => t.Name == overdue).ToggleStatusCommand);
            await Until(() => UserProfile.Instance.User.CurrentArtist.Tasks.Single(t => t.Name == overdue).Status == TaskStatus.Completed);
            // Switching tabs on the host shows the completed tab, which is then found by its
            // Status.
            _App.Host.SelectTab("COMPLETED");
            var completed = (TasksTabViewModel)_App.Shown.Last(s => s.ViewModel is TasksTabViewModel { Status: TaskStatus.Completed }).ViewModel;
            await AppFixture.Tap(completed.FilterCommand, completed.Filters.Single(f => f.Text == "Tasks completed in the last 7 days"));
            Assert.Contains(completed.Tasks, t => t.Name == overdue);
        }
    }

    /// <summary>The shared user on another device: a call straight to stubs/Api under the current artist, with its own token.</summary>
    internal static class OtherDevice
    {
        /// <summary>
        /// Each call logs in afresh through /Token with the password grant, then sends the request
        /// under the current artist's path with that bearer token.
        /// </summary>
        public static async System.Threading.Tasks.Task<JObject> Send(string method, string path, JObject body = null)
        {
            var url = Environment.GetEnvironmentVariable("RENVEVIK_HOSTNAME") + ApiServer.BasePath;
            using var http = new HttpClient();
            var login = new JObject { ["grant_type"] = "password", ["username"] = AppFixture.Email, ["password"] = AppFixture.Password };
            var token = JObject.Parse(await (await http.PostAsync(url + "/Token", new StringContent(login.ToString(), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync());
            var request = new HttpRequestMessage(new HttpMethod(method), $"{url}/Artists/{UserProfile.Instance.User.CurrentArtist.ID}{path}");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", (string)token["access_token"]);
            // A null body sends no content at all.
            request.Content = body == null ? null : new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            var response = await http.SendAsync(request);
            // Any non-success status throws, failing the calling test.
            response.EnsureSuccessStatusCode();
            var text = await response.Content.ReadAsStringAsync();
            // An empty response body yields null instead of a parse error.
            return text.Length > 0 ? JObject.Parse(text) : null;
        }
    }
}
