/*
 * Drives the goal screens through their view-model commands and checks the API server's stored
 * goals for the current artist against what was entered. Goals brings up the tab for a status, and
 * Submit fills a form, picking its date through the dialog hook, then saves it. AddGoal combines
 * them, syncs, and returns the new goal found by comparing local goals before and after. Page,
 * SelectTab and OtherPhone come from ScheduleJobsTests. The tests share one app and server, so
 * goals are found by their own ID or client ID.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Renvevik.Api;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xunit;
using static Renvevik.Tests.AppFixture;

namespace Renvevik.Tests
{
    /// <summary>J35–J38: goals.</summary>
    [Collection("App")]
    public class GoalsJobsTests
    {
        private readonly AppFixture _App;

        public GoalsJobsTests(AppFixture app)
        {
            _App = app;
        }

        private static JObject[] StoredGoals()
        {
            var artistID = UserProfile.Instance.User.CurrentArtist.ID;
            // Reads the artist's stored goals afresh on every call.
            return ApiServer.Store.GetArtistTree(artistID)["Goals"].OfType<JObject>().ToArray();
        }

        /// <summary>Opens the goals (the tab of the given status in front).</summary>
        private async Task<GoalsTabViewModel> Goals(GoalStatus status = GoalStatus.Active)
        {
            // The goals screen is opened only when no goal tab is shown, and an open one is
            // reused.
            if (_App.Host.Current?.ViewModel is not GoalsTabViewModel)
            {
                await _App.Open<GoalsViewModel>();
            }
            if (ScheduleJobsTests.Page<GoalsTabViewModel>().Status != status)
            {
                // The status's numeric value is used as the tab index.
                ScheduleJobsTests.SelectTab<Renvevik.App.Droid.Views.GoalsView>((int)status);
            }
            var tab = ScheduleJobsTests.Page<GoalsTabViewModel>();
            // Fails unless the shown tab now has the requested status.
            Assert.Equal(status, tab.Status);
            return tab;
        }

        /// <summary>Fills the goal form (date from the picker) and taps its main action.</summary>
        private static async Task Submit(AddGoalViewModel form, GoalType type, int target, int inDays, bool linked = false)
        {
            // Type, link and target are set before the date, whose prompt is answered with today
            // plus inDays.
            form.Type = type;
            form.IsLinkedToSocialProfile = linked;
            form.Target = target;
            AbstractUserDialogs.Answer = config => config is DatePromptConfig ? DateTime.Today.AddDays(inDays) : null;
            try
            {
                await AppFixture.Tap(form.LoadDatePickerCommand);
            }
            finally
            {
                // Cleared in finally, so no later dialog gets this date.
                AbstractUserDialogs.Answer = null;
            }
            await AppFixture.Tap(form.MainActionCommand);
        }

        /// <summary>Adds a goal from the goals tab; returns its client ID once synced.</summary>
        private async Task<Goal> AddGoal(GoalType type, int target, int inDays, bool linked = false)
        {
            // A copy of the goals taken before adding, so the new goal can be told apart from
            // those that other tests left.
            var before = UserProfile.Instance.User.CurrentArtist.Goals.ToList();
            await AppFixture.Tap((await Goals()).AddCommand);
            await Submit(_App.Next<AddGoalViewModel>(), type, target, inDays, linked);
            await AppFixture.Synced();
            // After the sync, this is the one goal whose ID was not there before. Single throws if
            // none or several appear.
            return UserProfile.Instance.User.CurrentArtist.Goals.Single(g => !before.Any(b => b.ID == g.ID));
        }

        [Fact]
        public async Task J35_AddGoals()
        {
            await _App.Subscribed();
            var gigs = await AddGoal(GoalType.Gigs, 12, 30);
            var profit = await AddGoal(GoalType.Profit, 5000, 90);

            var stored = StoredGoals().Single(g => (string)g["ID"] == gigs.ID);
            // A new goal starts with initial and current at 0, plus the target entered.
            Assert.Equal(("Gigs", 0, 12, 0), ((string)stored["Type"], (int)stored["Initial"], (int)stored["Target"], (int)stored["Current"]));
            // The target date is today plus the 30 days chosen, compared in local time.
            Assert.Equal(DateTime.Today.AddDays(30), DateTimeOffset.Parse((string)stored["TargetDate"]).LocalDateTime);
            Assert.Null((string)stored["LinkedSocialProfileID"]);
            Assert.Equal(5000, (int)StoredGoals().Single(g => (string)g["ID"] == profit.ID)["Target"]);
            Assert.True(gigs.SyncedToServer);
        }

        [Fact]
        public async Task J35_AddGoalLinkedToAConnectedProfile()
        {
            await _App.Subscribed();
            var social = await _App.Open<SocialViewModel>();
            var soundCloud = social.Items.Single(i => i.Platform == SocialInsightsPlatform.SoundCloud);
            // Any string popup shown while connecting is dismissed with a profile handle, and the
            // handler is removed in finally.
            Action<BasePopup> answer = popup => (popup as Popup<string>)?.Dismiss("theravens");
            NavigationExtensions.PopupShown += answer;
            try
            {
                await AppFixture.Tap(soundCloud.ConnectCommand);
            }
            finally
            {
                NavigationExtensions.PopupShown -= answer;
            }
            // The finally disconnects the profile even if a check fails, so later tests find
            // SoundCloud unconnected.
            try
            {
                var profile = UserProfile.Instance.User.CurrentArtist.Social.SoundCloud;
                Assert.True(profile.IsConfigured);

                var goal = await AddGoal(GoalType.SoundCloudPlays, 1000, 60, linked: true);
                // The server stores the connected profile's ID on the linked goal.
                Assert.Equal(profile.ID, (string)StoredGoals().Single(g => (string)g["ID"] == goal.ID)["LinkedSocialProfileID"]);
                Assert.True(goal.IsLinkedToSocialProfile);
            }
            finally
            {
                // The profile is disconnected again, as the user would on the social page.
                Action<BasePopup> confirm = popup => (popup as Popup<bool>)?.Dismiss(true);
                NavigationExtensions.PopupShown += confirm;
                try
                {
                    await AppFixture.Tap(soundCloud.DisconnectCommand);
                }
                finally
                {
                    NavigationExtensions.PopupShown -= confirm;
                }
            }
            // After disconnecting, the server's SoundCloud entry is null.
            Assert.Null(ApiServer.Store.GetArtistTree(UserProfile.Instance.User.CurrentArtist.ID)["Social"]["SoundCloud"].ToObject<object>());
        }

        [Fact]
        public async Task J36_UpdateGoalProgress()
        {
            await _App.Subscribed();
            var goal = await AddGoal(GoalType.MailingList, 200, 45);
            var tab = await Goals();
            await AppFixture.Tap(tab.EditGoalCommand, tab.Goals.Single(g => g.ClientID == goal.ClientID));
            var edit = _App.Next<AddGoalViewModel>();
            // Editing an existing goal opens the form in edit mode.
            Assert.False(edit.NewGoal);
            edit.Current = 120;
            // The target rises from 200 to 250 and the date moves to 50 days out. The server then
            // shows current 120 and version 2.
            await Submit(edit, GoalType.MailingList, 250, 50);
            await AppFixture.Synced();

            var stored = StoredGoals().Single(g => (string)g["ID"] == goal.ID);
            Assert.Equal((120, 250, 2), ((int)stored["Current"], (int)stored["Target"], (int)stored["Version"]));
            Assert.Equal(DateTime.Today.AddDays(50), DateTimeOffset.Parse((string)stored["TargetDate"]).LocalDateTime);
            Assert.Equal(120, (await Goals()).Goals.Single(g => g.ClientID == goal.ClientID).Current);

            // Reaching the target congratulates and moves the goal to the completed tab.
            await AppFixture.Tap(tab.EditGoalCommand, tab.Goals.Single(g => g.ClientID == goal.ClientID));
            edit = _App.Next<AddGoalViewModel>();
            // A current value equal to the target of 250 completes the goal: a congratulation
            // toast shows, and the goal moves from the active tab to the completed one.
            edit.Current = 250;
            await Submit(edit, GoalType.MailingList, 250, 50);
            await AppFixture.Synced();
            Assert.Equal(250, (int)StoredGoals().Single(g => (string)g["ID"] == goal.ID)["Current"]);
            Assert.Contains("Congratulations on meeting your goal!", AbstractUserDialogs.Toasts);
            var active = (await Goals()).Goals;
            Assert.DoesNotContain(active, g => g.ClientID == goal.ClientID);
            Assert.Contains((await Goals(GoalStatus.Completed)).Goals, g => g.ClientID == goal.ClientID);
            // The dashboard counts the active goals alone as outstanding.
            Assert.Equal(active.Count.ToString(), (await _App.Open<DashboardViewModel>()).OutstandingGoals);
        }

        [Fact]
        public async Task J37_DeleteGoalWithUndo()
        {
            await _App.Subscribed();
            var kept = await AddGoal(GoalType.YouTubeViews, 900, 20);
            var gone = await AddGoal(GoalType.YouTubeViews, 800, 20);

            var tab = await Goals();
            // Deleted by running the row's own command directly, without a tap.
            tab.Goals.Single(g => g.ClientID == kept.ClientID).DeleteCommand.Execute(null);
            Assert.DoesNotContain(tab.Goals, g => g.ClientID == kept.ClientID);
            var undo = AbstractUserDialogs.LastToast;
            Assert.Equal("Goal has been deleted", undo.Message);
            await Task.Delay(1000); // the second delete a second after the first, as a user taps
            // A second after the first delete, its undo runs. The other goal is then deleted and
            // left to its window.
            undo.Action.Action();
            tab.Goals.Single(g => g.ClientID == gone.ClientID).DeleteCommand.Execute(null);
            // The second goal leaves the server once its undo window passes.
            await Until(() => StoredGoals().All(g => (string)g["ID"] != gone.ID));
            await AppFixture.Synced();

            // The undone goal is still on the server and comes back on the tab, with the
            // resurrection toast.
            Assert.Contains(StoredGoals(), g => (string)g["ID"] == kept.ID);
            await Until(() => tab.Goals.Any(g => g.ClientID == kept.ClientID));
            Assert.Contains("Phew...the goal has been resurrected!", AbstractUserDialogs.Toasts);
        }

        [Fact]
        public async Task J38_BrowseGoals()
        {
            await _App.Subscribed();
            var later = await AddGoal(GoalType.Gigs, 30, 100);
            var sooner = await AddGoal(GoalType.Gigs, 20, 10);

            var active = await Goals();
            var ids = active.Goals.Select(g => g.ClientID).ToList();
            // The goal due in 10 days is listed before the one due in 100.
            Assert.True(ids.IndexOf(sooner.ClientID) >= 0 && ids.IndexOf(sooner.ClientID) < ids.IndexOf(later.ClientID));
            Assert.DoesNotContain((await Goals(GoalStatus.Completed)).Goals, g => g.ClientID == sooner.ClientID);

            active = await Goals();
            await AppFixture.Tap(active.ViewGoalCommand, active.Goals.Single(g => g.ClientID == sooner.ClientID));
            // Viewing a goal shows a toast that begins with its initial and current values.
            Assert.StartsWith("Initial: 0, Current: 0", Android.Widget.Toast.Shown.Last());
        }

        // Rules and error paths.

        [Fact]
        public async Task AGoalWithoutATargetDateOrAlreadyAtItsTargetIsToldAndNotSent()
        {
            await _App.Subscribed();
            var stored = StoredGoals().Length;
            await AppFixture.Tap((await Goals()).AddCommand);
            var add = _App.Next<AddGoalViewModel>();
            (add.Type, add.Target) = (GoalType.Gigs, 10);
            // With no target date set, saving shows the message and queues nothing.
            await AppFixture.Tap(add.MainActionCommand);
            Assert.Equal("Looks like you forgot to enter the target date", Android.Widget.Toast.Shown.Last());

            (add.TargetDate, add.Initial) = (DateTime.Today.AddDays(9), 10);
            // An initial value equal to the target of 10 counts as already hit.
            await AppFixture.Tap(add.MainActionCommand);
            Assert.Equal("Looks like you have already hit your target", Android.Widget.Toast.Shown.Last());

            // After both attempts, the form is still shown, the sync service holds nothing, and
            // the stored goal count is unchanged.
            Assert.Same(add, _App.Host.Current.ViewModel);
            Assert.False(MvvmCross.Mvx.IoCProvider.Resolve<Renvevik.App.Core.Services.ISyncService>().HaveItemsToSync);
            Assert.Equal(stored, StoredGoals().Length);
            await AppFixture.Tap(add.CloseCommand);
        }

        [Fact]
        public async Task AGoalDeletedOnAnotherPhoneIsRemovedWhenItsEditSyncs()
        {
            await _App.Subscribed();
            var goal = await AddGoal(GoalType.MailingList, 77, 7);
            // Another client deletes the goal straight on the server.
            using (var phone = await ScheduleJobsTests.OtherPhone())
            {
                (await phone.DeleteAsync("Goals/" + goal.ID)).EnsureSuccessStatusCode();
            }

            var tab = await Goals();
            await AppFixture.Tap(tab.EditGoalCommand, tab.Goals.Single(g => g.ClientID == goal.ClientID));
            var edit = _App.Next<AddGoalViewModel>();
            edit.Current = 5;
            // The edit saves locally, and its sync finds the goal gone.
            await AppFixture.Tap(edit.MainActionCommand);
            await AppFixture.Synced();

            // The app alerts that the goal was already deleted and removes it from the local list.
            var alert = _App.Next<AlertViewModel>();
            Assert.Contains("has already been deleted", alert.Message);
            Assert.DoesNotContain(UserProfile.Instance.User.CurrentArtist.Goals, g => g.ClientID == goal.ClientID);
            await AppFixture.Tap(alert.CloseCommand);
        }
    }
}
