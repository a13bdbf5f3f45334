/*
 * Drives the project tests through the same commands and rendered controls a user would reach.
 * Each popup is answered by a handler hooked onto the popup-shown event, for the span of a single
 * tap. Projects are added with a typed name, and the tests then wait until the cached artist lists
 * them before syncing and comparing with the stub server's stored tree. Tasks for the project
 * tests are added through the task tests' AddTask, which runs on the same fixture.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xunit;
using static Renvevik.Tests.AppFixture;
using static Renvevik.Tests.TasksJobsTests;

namespace Renvevik.Tests
{
    /// <summary>The project jobs (J23–J26), through the Projects tab's Forms page and its popups.</summary>
    [Collection("App")]
    public class ProjectsJobsTests
    {
        private readonly AppFixture _App;
        /// <summary>
        /// Used only to add tasks through the dashboard while setting up the project tests.
        /// </summary>
        private readonly TasksJobsTests _Tasks;

        public ProjectsJobsTests(AppFixture app)
        {
            _App = app;
            // Built on the same fixture, so tasks it adds land in the same app session and cache
            // as the projects here.
            _Tasks = new TasksJobsTests(app);
        }

        /// <summary>Taps a command while the popup it shows is answered as a user would (typing, ticking, then a button).</summary>
        private static async Task Answering(Action<BasePopup> answer, Func<Task> tap)
        {
            // The handler is attached before the tap because the popup shows while the tapped
            // command runs. The finally detaches it even when the tap throws, so a popup in a
            // later test is never answered by this one.
            NavigationExtensions.PopupShown += answer;
            try
            {
                await tap();
            }
            finally
            {
                NavigationExtensions.PopupShown -= answer;
            }
        }

        /// <summary>
        /// Both the add and the rename popup are answered this way, because they share these
        /// control names; the delete popup instead uses "OKButton".
        /// </summary>
        private static Action<BasePopup> Named(string name) => popup =>
        {
            popup.FindByName<Entry>("ProjectNameEntry").Text = name;
            popup.FindByName<Button>("OkButton").SendClicked();
        };

        /// <summary>Taps a button on the project's card, on the page the host builds for the view model: the card's button, or the icon with that StyleId.</summary>
        private static Task TapCard(ProjectsViewModel projects, string project, string icon = null)
        {
            // Single fails the test when no card, or more than one card, has that name.
            var card = projects.DisplayProjects.Single(p => p.Name == project);
            // A control belongs to the card when its binding context is the card's view model, as
            // bound on the page the host builds.
            var onCard = OnPage(projects).Where(e => e.BindingContext == card).ToList();
            // Without an icon the card must hold exactly one Button, which in J26 opens the
            // project's tasks. With an icon it takes the one ImageButton whose StyleId matches,
            // such as "EditButton" or "DeleteButton".
            var (command, argument) = icon == null
                ? onCard.OfType<Button>().Select(b => (b.Command, b.CommandParameter)).Single()
                : onCard.OfType<ImageButton>().Where(b => b.StyleId == icon).Select(b => (b.Command, b.CommandParameter)).Single();
            return AppFixture.Tap(command, argument);
        }

        /// <summary>
        /// Polls the cached artist, so later steps don't race the command that stores the project.
        /// </summary>
        private static Task Cached(string project) => Until(() => UserProfile.Instance.User.CurrentArtist.Projects.Any(p => p.Name == project));

        internal static async Task AddProject(ProjectsViewModel projects, string name)
        {
            // Waiting on the cache here means a following Synced has the new project to push.
            await Answering(Named(name), () => AppFixture.Tap(projects.ShowAddProjectCommand));
            await Cached(name);
        }

        [Fact]
        public async Task J23_AddProjects()
        {
            await _App.Subscribed();
            var projects = await _App.Open<ProjectsViewModel>();
            var (album, tour) = (Unique("New album"), Unique("Summer tour"));
            var count = UserProfile.Instance.User.CurrentArtist.Projects.Count;
            // A blank name ("  ") must be refused: the project count stays the same and nothing is
            // queued for sync.
            await Answering(Named("  "), () => AppFixture.Tap(projects.ShowAddProjectCommand));
            Assert.Equal(count, UserProfile.Instance.User.CurrentArtist.Projects.Count);
            Assert.False(MvvmCross.Mvx.IoCProvider.Resolve<Renvevik.App.Core.Services.ISyncService>().HaveItemsToSync);
            await AddProject(projects, album);
            await AddProject(projects, tour);
            await AppFixture.Synced();
            Assert.NotNull(OnServer("Projects", album));
            Assert.Equal(UserProfile.Instance.User.ID, (string)OnServer("Projects", tour)["CreatedBy"]);
            // The project added later is listed first, so tour comes before album. The Where keeps
            // only this test's two, since earlier tests leave other projects behind.
            Assert.Equal(new[] { tour, album }, projects.DisplayProjects.Select(p => p.Name).Where(n => n == album || n == tour));
            // Checks every cached project, including those from earlier tests, for a server ID and
            // synced state.
            Assert.All(UserProfile.Instance.User.CurrentArtist.Projects, p => Assert.True(p.SyncedToServer && p.ID != null));
        }

        [Fact]
        public async Task J24_RenameAProject()
        {
            await _App.Subscribed();
            var projects = await _App.Open<ProjectsViewModel>();
            var (name, renamed) = (Unique("Demo"), Unique("Demo EP"));
            await AddProject(projects, name);
            await AppFixture.Synced();
            // Captures what the rename popup opens with, so the test can check that it is
            // prefilled with the current name.
            string shown = null;
            await Answering(popup =>
            {
                shown = popup.FindByName<Entry>("ProjectNameEntry").Text;
                Named(renamed)(popup);
            }, () => TapCard(projects, name, "EditButton"));
            Assert.Equal(name, shown);
            await Cached(renamed);
            await AppFixture.Synced();
            // Version 2 is one create plus one rename; the old name being gone shows the rename
            // updated the same record rather than adding one.
            Assert.Equal(2, (int)OnServer("Projects", renamed)["Version"]);
            Assert.Null(OnServer("Projects", name));
            Assert.Contains(projects.DisplayProjects, p => p.Name == renamed);
        }

        [Fact]
        public async Task J25_DeleteProjectsKeepingOrDeletingTheirTasks()
        {
            await _App.Subscribed();
            var projects = await _App.Open<ProjectsViewModel>();
            var (keep, drop, kept, dropped) = (Unique("Merch"), Unique("Video"), Unique("Order shirts"), Unique("Hire camera"));
            await AddProject(projects, keep);
            await AddProject(projects, drop);
            await _Tasks.AddTask(kept, 1, keep);
            await _Tasks.AddTask(dropped, 1, drop);
            await AppFixture.Synced();
            // Opened again after the sync, so the cards are built from the projects and tasks now
            // in the cache.
            projects = await _App.Open<ProjectsViewModel>();
            async Task Delete(string project, bool keepTasks)
            {
                // The toast snapshot is taken before the tap, so Toasted only matches a toast
                // raised by this delete.
                var toasts = Toasts();
                await Answering(popup =>
                {
                    // Ticked keeps the project's tasks; unticked deletes them along with the
                    // project.
                    popup.FindByName<CheckBox>("KeepTasksCheckBox").IsChecked = keepTasks;
                    popup.FindByName<Button>("OKButton").SendClicked();
                }, () => TapCard(projects, project, "DeleteButton"));
                await Toasted("Project has been deleted", toasts);
                Assert.DoesNotContain(projects.DisplayProjects, p => p.Name == project);
                // Waits both for the project to leave the cache and for a queued sync item, so
                // Synced below has the delete to push.
                await Until(() => !UserProfile.Instance.User.CurrentArtist.Projects.Any(p => p.Name == project) && MvvmCross.Mvx.IoCProvider.Resolve<Renvevik.App.Core.Services.ISyncService>().HaveItemsToSync);
                await AppFixture.Synced();
            }
            await Delete(keep, true);
            await Delete(drop, false);
            Assert.Null(OnServer("Projects", keep));
            Assert.Null(OnServer("Projects", drop));
            // The kept task remains on the server with ProjectID present and null, not missing.
            Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, OnServer("Tasks", kept)["ProjectID"].Type);
            Assert.Null(OnServer("Tasks", dropped));
            Assert.Null(UserProfile.Instance.User.CurrentArtist.Tasks.Single(t => t.Name == kept).ProjectID);
            Assert.DoesNotContain(UserProfile.Instance.User.CurrentArtist.Tasks, t => t.Name == dropped);
        }

        [Fact]
        public async Task J26_ViewAProjectsTasksAndTodaysTasks()
        {
            await _App.Subscribed();
            var projects = await _App.Open<ProjectsViewModel>();
            var (gig, today, later, other) = (Unique("Gig prep"), Unique("Pack van"), Unique("Print setlist"), Unique("Pay rent"));
            await AddProject(projects, gig);
            // Two tasks in the project, due today and in four days, plus one due in four days
            // outside any project.
            await _Tasks.AddTask(today, 0, gig);
            await _Tasks.AddTask(later, 4, gig);
            await _Tasks.AddTask(other, 4);
            await AppFixture.Synced();
            projects = await _App.Open<ProjectsViewModel>();
            // "0/2" counts only the project's two tasks, so the third task is excluded from the
            // card.
            Assert.Equal("0/2 tasks completed", projects.DisplayProjects.Single(p => p.Name == gig).CompletedText);
            Assert.Contains(projects.DisplayTasks, t => t.Name == today);
            // The Projects tab's task list holds today's task but not the one due in four days.
            Assert.DoesNotContain(projects.DisplayTasks, t => t.Name == later);
            // No icon, so this taps the card's single Button, which opens a tasks tab for this
            // project.
            await TapCard(projects, gig);
            var tab = _App.Next<TasksTabViewModel>();
            Assert.Equal("Project: " + gig, tab.HeaderText);
            // The project's tasks are listed by due date, the one due today first.
            Assert.Equal(new[] { today, later }, tab.Tasks.Select(t => t.Name));
            // Android's Back leaves the project's tasks for the Projects tab.
            _App.Host.Back();
            _App.Next<ProjectsViewModel>();
        }
    }
}
