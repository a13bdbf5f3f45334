/*
 * Integration tests drive the app's view models through a shared fixture and check what reaches
 * the server after sync. Each test subscribes, makes changes through commands, sometimes has
 * another device change the server directly, waits for sync, and then compares local and server
 * copies. The tests share the AppFixture and a TasksJobsTests helper built on it. Being in the
 * "App" collection, they run one after another with other tests in that collection.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using MvvmCross;
using Newtonsoft.Json.Linq;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.ViewModels;
using Xunit;
using static Renvevik.Tests.AppFixture;
using static Renvevik.Tests.TasksJobsTests;

namespace Renvevik.Tests
{
    /// <summary>
    /// The rules the task and project jobs rest on: the queued write path (409, 404, changes made
    /// before their create is synced) and the reload's confirmation when changes are waiting.
    /// </summary>
    [Collection("App")]
    public class WritePathTests
    {
        private readonly AppFixture _App;
        private readonly TasksJobsTests _Tasks;

        public WritePathTests(AppFixture app)
        {
            _App = app;
            // Built on the same fixture so its AddTask and PendingTab helpers act on this app
            // instance.
            _Tasks = new TasksJobsTests(app);
        }

        /// <summary>
        /// Finds the current artist's task by name. It gives null once the task is gone and throws
        /// if two tasks share the name.
        /// </summary>
        private static Renvevik.App.Core.Models.Task Local(string name) => UserProfile.Instance.User.CurrentArtist.Tasks.SingleOrDefault(t => t.Name == name);

        [Fact]
        public async Task AnOlderVersionIs409AndTheServerCopyWins()
        {
            await _App.Subscribed();
            var (name, theirs) = (Unique("Write bio"), Unique("Write bio (Sam)"));
            await _Tasks.AddTask(name, 1);
            await AppFixture.Synced();
            // The other device renames the synced task on the server, so the local copy now holds
            // an older version.
            var stored = OnServer("Tasks", name);
            stored["Name"] = theirs;
            await OtherDevice.Send("PUT", "/Tasks/" + stored["ID"], stored);
            // Completing the task locally queues an update based on that older version, which the
            // server rejects.
            await AppFixture.Tap((await _Tasks.PendingTab()).Tasks.Single(t => t.Name == name).ToggleStatusCommand);
            await Until(() => Local(name)?.Status == TaskStatus.Completed);
            await AppFixture.Synced();
            // The server keeps the other device's rename, still Pending at version 2, so the local
            // completion was dropped.
            Assert.Equal(("Pending", 2), ((string)OnServer("Tasks", theirs)["Status"], (int)OnServer("Tasks", theirs)["Version"]));
            // The local task is replaced by the server copy, so it is listed under the other
            // device's name and the old name is gone.
            Assert.Equal((TaskStatus.Pending, 2), (Local(theirs).Status, Local(theirs).Version));
            Assert.Null(Local(name));
        }

        [Fact]
        public async Task AnEditOfATaskDeletedElsewhereIs404AndRemovesIt_ADeleteOfOneIsDone()
        {
            await _App.Subscribed();
            var (edited, deleted) = (Unique("Mix track"), Unique("Master track"));
            await _Tasks.AddTask(edited, 1);
            await _Tasks.AddTask(deleted, 1);
            await AppFixture.Synced();
            // Both tasks are deleted on the server before this device acts on either one.
            await OtherDevice.Send("DELETE", "/Tasks/" + OnServer("Tasks", edited)["ID"]);
            await OtherDevice.Send("DELETE", "/Tasks/" + OnServer("Tasks", deleted)["ID"]);
            var tab = await _Tasks.PendingTab();
            await AppFixture.Tap(tab.Tasks.Single(t => t.Name == edited).ToggleStatusCommand);
            await Until(() => Local(edited)?.Status == TaskStatus.Completed);
            await AppFixture.Synced();
            // The rejected edit removes the task locally and shows an alert naming it.
            Assert.Null(Local(edited));
            var alert = _App.Next<AlertViewModel>();
            Assert.Contains($"Task '{edited}' as the task has already been deleted", alert.Message);
            await AppFixture.Tap(alert.CloseCommand);

            // Deleting a task the server has already deleted still queues a change, and the
            // following sync must finish without an alert.
            await AppFixture.Tap(tab.DeleteCommand, tab.Tasks.Single(t => t.Name == deleted));
            await Until(() => Local(deleted) == null && Mvx.IoCProvider.Resolve<ISyncService>().HaveItemsToSync);
            await AppFixture.Synced();
        }

        [Fact]
        public async Task ChangesMadeBeforeTheirCreateIsSyncedUseTheServerIDs()
        {
            await _App.Subscribed();
            var (project, name, renamed) = (Unique("Single"), Unique("Book mastering"), Unique("Book mastering slot"));
            var projects = await _App.Open<ProjectsViewModel>();
            await ProjectsJobsTests.AddProject(projects, project);
            // The project and task are both created while unsynced, and the task is then edited
            // before its create is sent.
            await _Tasks.AddTask(name, 2, project);
            var tab = await _Tasks.PendingTab();
            await AppFixture.Tap(tab.EditTaskCommand, tab.Tasks.Single(t => t.Name == name));
            var edit = _App.Next<AddTaskViewModel>();
            edit.Name = renamed;
            await AppFixture.Tap(edit.MainActionCommand);
            Assert.True(Mvx.IoCProvider.Resolve<ISyncService>().HaveItemsToSync);
            await AppFixture.Synced();
            var posted = OnServer("Tasks", renamed);
            // The posted task points at the project's server ID, not its client ID.
            Assert.Equal(((string)OnServer("Projects", project)["ID"], 2), ((string)posted["ProjectID"], (int)posted["Version"]));
            var created = Mvx.IoCProvider.Resolve<ISyncManager>().CreatedIDs;
            // CreatedIDs maps each client ID to the server ID returned on create.
            Assert.Equal((string)posted["ID"], created[Local(renamed).ClientID]);
        }

        [Fact]
        public async Task ReloadWithChangesWaitingAsksAndDropsThemOnlyWhenConfirmed()
        {
            await _App.Subscribed();
            var name = Unique("Email venue");
            var dashboard = await _App.Open<DashboardViewModel>();
            await _Tasks.AddTask(name, 1);
            Assert.True(Mvx.IoCProvider.Resolve<ISyncService>().HaveItemsToSync);
            try
            {
                // Declining every dialog keeps the queued change and the local task.
                AbstractUserDialogs.Answer = config => false;
                await AppFixture.Tap(dashboard.ReloadCommand);
                Assert.NotNull(Local(name));
                // Only the confirm that warns of waiting updates is accepted.
                AbstractUserDialogs.Answer = config => config is ConfirmConfig confirm && confirm.Message.StartsWith("You have updates waiting");
                await AppFixture.Tap(dashboard.ReloadCommand);
            }
            finally
            {
                // The answer hook is static, so it is cleared even when an assert fails, to keep
                // later tests unaffected.
                AbstractUserDialogs.Answer = null;
            }
            Assert.Null(Local(name));
            Assert.False(Mvx.IoCProvider.Resolve<ISyncService>().HaveItemsToSync);
            // The confirmed reload dropped the queued create, so the task never reached the
            // server.
            Assert.Null(OnServer("Tasks", name));
        }
    }
}
