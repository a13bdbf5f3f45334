/*
 * Drives the schedule screens through their view model commands as a user would, then checks both
 * the copy held by the stub server and the app's cached user. Each test subscribes through the
 * shared fixture, creates uniquely named events with AddEvent, and reaches the schedule through
 * Schedule, which reuses the tab already shown or opens the schedule and returns the pager's front
 * ScheduleTabViewModel. Dialog answers are supplied through AbstractUserDialogs.Answer and cleared
 * in finally blocks so they cannot reach a later test. Server state is read straight from
 * ApiServer.Store, and OtherPhone returns a second signed-in HTTP client for changes made outside
 * the app.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Renvevik.Api;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Xunit;
using static Renvevik.Tests.AppFixture;

namespace Renvevik.Tests
{
    /// <summary>J27–J34: the schedule, its events, attendance and notes.</summary>
    [Collection("App")]
    public class ScheduleJobsTests
    {
        private readonly AppFixture _App;

        public ScheduleJobsTests(AppFixture app)
        {
            _App = app;
        }

        /// <summary>The stored events of the shared user's current artist.</summary>
        private static JArray StoredEvents()
        {
            // The cached current artist's ID selects the matching artist in the server's stored
            // tree, so cache and store must agree on it; First throws if the store has no such
            // artist.
            var artistID = UserProfile.Instance.User.CurrentArtist.ID;
            return (JArray)ApiServer.Store.GetUserTree(AppFixture.Email)["Artists"].First(a => (string)a["ID"] == artistID)["Events"];
        }

        /// <summary>
        /// Returns null when no stored event has the name, which tests use to wait for a deletion;
        /// two events with one name would throw, which is why every name comes from Unique.
        /// </summary>
        private static JObject Stored(string name) => StoredEvents().OfType<JObject>().SingleOrDefault(e => (string)e["Name"] == name);

        /// <summary>Opens the schedule (its upcoming tab in front).</summary>
        private async Task<ScheduleTabViewModel> Schedule()
        {
            // With the past tab already in front, moving the pager back to position 0 is enough
            // and no navigation is needed.
            if (_App.Host.Current?.ViewModel is ScheduleTabViewModel { DateStatus: EventDateStatus.Past })
            {
                SelectTab<Renvevik.App.Droid.Views.ScheduleView>(0);
            }
            else if (_App.Host.Current?.ViewModel is not ScheduleTabViewModel)
            {
                // Any other screen in front: navigate to the schedule, whose pager opens on the
                // upcoming tab.
                await _App.Open<ScheduleViewModel>();
            }
            // Read only after any switch or navigation, so the returned view model belongs to the
            // tab now in front.
            return Page<ScheduleTabViewModel>();
        }

        /// <summary>The view model of the page in front of a pager in the shown tab (its latest page).</summary>
        internal static T Page<T>()
        {
            // Tab pages live in the child fragment managers of the activity's fragments, so both
            // levels are flattened before filtering by type.
            var home = (AndroidX.Fragment.App.FragmentActivity)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            // Last picks the match added most recently, the page in front when several of one type
            // exist; with no match at all, Last throws.
            return home.SupportFragmentManager.Fragments.SelectMany(f => f.ChildFragmentManager.Fragments)
                .OfType<MvvmCross.Platforms.Android.Views.Fragments.MvxFragment>().Select(f => f.ViewModel).OfType<T>().Last();
        }

        /// <summary>Adds an event from the schedule's tab as a user would (pickers answered); returns it once synced.</summary>
        private async Task<Event> AddEvent(string name, EventType type, int inDays, string note = null)
        {
            // Date only; the time of day comes from the time picker answer below.
            var day = DateTime.Today.AddDays(inDays);
            await AppFixture.Tap((await Schedule()).AddEventCommand);
            var add = _App.Next<AddEventViewModel>();
            // The date prompt receives the chosen day and the time prompt receives 20:00; any
            // other dialog gets null. J27 shows the saved end falling two hours later, at 22:00,
            // even though no end is entered here.
            AbstractUserDialogs.Answer = config => config is DatePromptConfig ? day : config is TimePromptConfig ? new TimeSpan(20, 0, 0) : null;
            try
            {
                await AppFixture.Tap(add.LoadStartDatePickerCommand);
                await AppFixture.Tap(add.LoadStartTimePickerCommand);
            }
            finally
            {
                // Cleared even if a tap throws, because the answer hook is a static that every
                // later dialog would otherwise see.
                AbstractUserDialogs.Answer = null;
            }
            // The type is chosen by tapping the matching entry of Types; First throws if that type
            // is not offered.
            await AppFixture.Tap(add.TypeUpdateCommand, add.Types.First(t => t.Type == type));
            (add.Name, add.Location, add.Address, add.Latitude, add.Longitude) = (name, "The Hall", "1 High St", 51.5, -0.12);
            (add.Status, add.Income, add.Notes) = (EventStatus.Tentative.ToString(), 250m, note);
            // The name, location, coordinates, status, income and note set just above are saved by
            // MainActionCommand; Synced then waits for the sync so the stored copy can be read
            // straight away.
            await AppFixture.Tap(add.MainActionCommand);
            await AppFixture.Synced();
            // Returns the cached copy, found by its unique name.
            return UserProfile.Instance.User.CurrentArtist.Events.Single(e => e.Name == name);
        }

        /// <summary>Taps a tab of the pager the shown view holds (as its TabSelected handler does: the pager's current item).</summary>
        internal static void SelectTab<TView>(int position)
        {
            // The activity is cast to a FragmentActivity so its support fragment manager can be
            // searched; Last takes the most recent view of that type.
            var activity = (AndroidX.Fragment.App.FragmentActivity)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var view = activity.SupportFragmentManager.Fragments.OfType<TView>().Last();
            // Finds the pager by field type: the view must hold exactly one non-public instance
            // field of a ViewPager type, or Single throws. Setting CurrentItem moves the pager
            // just as the tab handler does, without a real tap.
            var pager = typeof(TView).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Single(f => typeof(AndroidX.ViewPager.Widget.ViewPager).IsAssignableFrom(f.FieldType));
            ((AndroidX.ViewPager.Widget.ViewPager)pager.GetValue(view)).CurrentItem = position;
        }

        /// <summary>
        /// Single: the named row must appear exactly once under the tab's current filters.
        /// </summary>
        private static EventViewModel Row(ScheduleTabViewModel tab, string name) => tab.Events.Single(e => e.Name == name);

        /// <summary>Opens an event from the schedule's list.</summary>
        private async Task<EventViewModel> Open(string name)
        {
            var tab = await Schedule();
            // The row is passed as the command parameter; Next then expects the event page to be
            // the screen shown.
            await AppFixture.Tap(tab.ViewEventCommand, Row(tab, name));
            return _App.Next<EventViewModel>();
        }

        /// <summary>The shared user on another phone: signed in to stubs/Api with its own token.</summary>
        internal static async Task<HttpClient> OtherPhone()
        {
            // The base address ends in a slash, so relative paths such as Events/{id} resolve
            // under this artist's route.
            var client = new HttpClient { BaseAddress = new Uri(Constants.BaseUrlAPI + "/Artists/" + UserProfile.Instance.User.CurrentArtist.ID + "/") };
            // A password grant with the shared user's credentials, sent as JSON to the token
            // endpoint.
            var body = new JObject { ["grant_type"] = "password", ["username"] = AppFixture.Email, ["password"] = AppFixture.Password };
            var answer = await client.PostAsync(Constants.BaseUrlAPI + "/Token", new StringContent(body.ToString(), Encoding.UTF8, "application/json"));
            // The access_token of the token reply becomes the bearer header, so this client acts
            // as its own session, apart from the app's.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)JObject.Parse(await answer.Content.ReadAsStringAsync())["access_token"]);
            return client;
        }

        [Fact]
        public async Task J27_AddEvent()
        {
            await _App.Subscribed();
            var name = Unique("Gig");
            var cached = await AddEvent(name, EventType.Gig, 10, "Bring the amps");

            // Each field below is read from the server's copy, proving that the add reached the
            // server and not just the cache.
            var stored = Stored(name);
            Assert.Equal("Gig", (string)stored["Type"]);
            Assert.Equal("Tentative", (string)stored["Status"]);
            Assert.Equal("The Hall", (string)stored["Location"]);
            Assert.Equal(250m, (decimal)stored["Income"]);
            Assert.Equal("Bring the amps", (string)stored["Notes"][0]["Text"]);
            // Day 10 at 20:00, from the answered pickers; both sides are compared in local time
            // because the stored string carries an offset.
            Assert.Equal(DateTime.Today.AddDays(10).AddHours(20), DateTimeOffset.Parse((string)stored["StartDate"]).LocalDateTime);
            // The end is two hours after the start, 22:00, although no end time was entered.
            Assert.Equal(DateTime.Today.AddDays(10).AddHours(22), DateTimeOffset.Parse((string)stored["EndDate"]).LocalDateTime);
            // The cache holds the server's ID and is marked as synced.
            Assert.Equal((string)stored["ID"], cached.ID);
            Assert.True(cached.SyncedToServer);

            // Cloning starts a new event from it.
            var tab = await Schedule();
            // Cloning a listed row opens the add page with that event's details filled in.
            await AppFixture.Tap(tab.CloneEventCommand, Row(tab, name));
            var clone = _App.Next<AddEventViewModel>();
            // A clone counts as a new event and carries over the name, location and status.
            Assert.Equal((true, name, "The Hall", "Tentative"), (clone.NewEvent, clone.Name, clone.Location, clone.Status));
            (clone.Name, clone.StartDate, clone.EndDate) = (name + " again", DateTime.Today.AddDays(17), DateTime.Today.AddDays(17));
            // The clone is saved under a new name and day 17; the location and note must come from
            // the original.
            await AppFixture.Tap(clone.MainActionCommand);
            await AppFixture.Synced();
            Assert.Equal(("The Hall", "Bring the amps"), ((string)Stored(name + " again")["Location"], (string)Stored(name + " again")["Notes"][0]["Text"]));
            // Different IDs: the clone is stored as an event of its own rather than as an update
            // to the original.
            Assert.NotEqual((string)Stored(name)["ID"], (string)Stored(name + " again")["ID"]);
        }

        [Fact]
        public async Task J28_EditEvent()
        {
            await _App.Subscribed();
            var name = Unique("Rehearsal");
            await AddEvent(name, EventType.Rehearsal, 5);
            var tab = await Schedule();
            await AppFixture.Tap(tab.EditEventCommand, Row(tab, name));
            var edit = _App.Next<AddEventViewModel>();
            // The edit page opens on the existing event, with its saved location loaded.
            Assert.False(edit.NewEvent);
            Assert.Equal("The Hall", edit.Location);
            (edit.Name, edit.Location, edit.Description) = (name + "!", "The Barn", "Full set");
            // The new name, location and description are saved and synced.
            await AppFixture.Tap(edit.MainActionCommand);
            await AppFixture.Synced();

            var stored = Stored(name + "!");
            // Version 2 after the added event is edited once; the type is untouched by the edit.
            Assert.Equal(("The Barn", "Full set", "Rehearsal", 2), ((string)stored["Location"], (string)stored["Description"], (string)stored["Type"], (int)stored["Version"]));
            // The cache follows the edit under the new name.
            Assert.Equal("The Barn", UserProfile.Instance.User.CurrentArtist.Events.Single(e => e.Name == name + "!").Location);
        }

        [Fact]
        public async Task J29_ConfirmCancelAndTentative()
        {
            await _App.Subscribed();
            var name = Unique("Meeting");
            await AddEvent(name, EventType.Meeting, 3);
            foreach (var status in new[] { EventStatus.Confirmed, EventStatus.Cancelled, EventStatus.Tentative })
            {
                var tab = await Schedule();
                // The status is set on the list row itself, with no command; the wait below shows
                // that this alone changes the cached event.
                Row(tab, name).Status = status;
                // Until polls the cache first, so the change exists before Synced waits for the
                // server to receive it.
                await Until(() => UserProfile.Instance.User.CurrentArtist.Events.Single(e => e.Name == name).Status == status);
                await AppFixture.Synced();
                // The server stores each status by its enum name, checked on every round of the
                // loop.
                Assert.Equal(status.ToString(), (string)Stored(name)["Status"]);
            }
            // The cancel toast is looked for anywhere in the history, since the Tentative round
            // posts after it.
            Assert.Contains("Event has been cancelled!", AbstractUserDialogs.Toasts);
        }

        [Fact]
        public async Task J30_DeleteEventWithUndo()
        {
            await _App.Subscribed();
            var (kept, gone) = (Unique("Kept"), Unique("Gone"));
            await AddEvent(kept, EventType.Other, 4);
            await AddEvent(gone, EventType.Other, 4);

            var tab = await Schedule();
            // Execute rather than Tap: the row leaves the list at once, before anything reaches
            // the server.
            tab.DeleteCommand.Execute(Row(tab, kept));
            Assert.DoesNotContain(tab.Events, e => e.Name == kept);
            // The undo toast is kept so its action can run after the pause below.
            var undo = AbstractUserDialogs.LastToast;
            Assert.Equal("Event has been deleted", undo.Message);
            await Task.Delay(1000); // the second delete a second after the first, as a user taps
            // Undoing the first delete must bring it back both in the list and on the server,
            // while the second delete goes ahead.
            undo.Action.Action();
            tab.DeleteCommand.Execute(Row(tab, gone));
            // Stored returns null once the second delete has reached the server.
            await Until(() => Stored(gone) == null);
            await AppFixture.Synced();

            // The undone event is still stored.
            Assert.NotNull(Stored(kept));
            Assert.Contains(tab.Events, e => e.Name == kept);
            Assert.Contains("Phew...the event has been resurrected!", AbstractUserDialogs.Toasts);
        }

        [Fact]
        public async Task J31_SetAttendance()
        {
            await _App.Subscribed();
            var name = Unique("Gig");
            await AddEvent(name, EventType.Gig, 6);
            var page = await Open(name);
            // The current user's entry on the stored event; Single fails if there is none or more
            // than one.
            JToken Mine() => Stored(name)["Attendances"].Single(a => (string)a["UserID"] == UserProfile.Instance.User.ID);

            // Going sends Attending and marks the page as going.
            await AppFixture.Tap(page.GoingCommand);
            await AppFixture.Synced();
            Assert.Equal("Attending", (string)Mine()["Status"]);
            Assert.True(page.Going);

            // Not going replaces the answer with NotAttending.
            await AppFixture.Tap(page.NotGoingCommand);
            await AppFixture.Synced();
            Assert.Equal("NotAttending", (string)Mine()["Status"]);

            // A second tap on the same answer makes it undecided again.
            await AppFixture.Tap(page.NotGoingCommand);
            await AppFixture.Synced();
            Assert.Equal("Pending", (string)Mine()["Status"]);
            // Toggling changes the single entry's status rather than adding another.
            Assert.Single(Stored(name)["Attendances"]);
        }

        [Fact]
        public async Task J32_AddNotes()
        {
            await _App.Subscribed();
            var name = Unique("Gig");
            await AddEvent(name, EventType.Gig, 7);
            var page = await Open(name);
            try
            {
                // An empty note is a note too; the one after it reaches the server as well.
                foreach (var text in new[] { "", "Load in at 6" })
                {
                    // Each prompt answers with the text of its own round; a foreach variable is
                    // fresh on every round, so each lambda keeps its own text.
                    AbstractUserDialogs.Answer = config => config is PromptConfig ? text : null;
                    // The empty answer is tapped first, so the check below also proves the order
                    // of the stored notes.
                    await AppFixture.Tap(page.AddNoteCommand);
                }
                // A cancelled prompt adds nothing.
                AbstractUserDialogs.Answer = null;
                await AppFixture.Tap(page.AddNoteCommand);
            }
            finally
            {
                AbstractUserDialogs.Answer = null;
            }
            // One sync carries both notes to the server.
            await AppFixture.Synced();

            Assert.Equal(new[] { "", "Load in at 6" }, Stored(name)["Notes"].Select(n => (string)n["Text"]));
            // Two notes on the page, matching the server, so the cancelled prompt added nothing.
            Assert.Equal(2, page.Notes.Count);
            // Every cached note has its server ID once the sync is done.
            Assert.All(UserProfile.Instance.User.CurrentArtist.Events.Single(e => e.Name == name).Notes, n => Assert.NotNull(n.ID));
        }

        [Fact]
        public async Task J33_DeleteNoteWithUndo()
        {
            await _App.Subscribed();
            var name = Unique("Gig");
            await AddEvent(name, EventType.Gig, 8, "First note");
            var page = await Open(name);
            AbstractUserDialogs.Answer = config => config is PromptConfig ? "Second note" : null;
            try
            {
                // The second note is added through the prompt, on top of the one given when the
                // event was created.
                await AppFixture.Tap(page.AddNoteCommand);
            }
            finally
            {
                AbstractUserDialogs.Answer = null;
            }
            await AppFixture.Synced();

            // Execute deletes the first note at once and posts the undo toast read below.
            page.DeleteNoteCommand.Execute(page.Notes.Single(n => n.Note.Text == "First note"));
            var undo = AbstractUserDialogs.LastToast;
            Assert.Equal("Note has been deleted", undo.Message);
            await Task.Delay(1000); // the second delete a second after the first, as a user taps
            // Undoing the first delete while the second one goes ahead.
            undo.Action.Action();
            page.DeleteNoteCommand.Execute(page.Notes.Single(n => n.Note.Text == "Second note"));
            // A stored count of 1 means the second delete has reached the server and the first
            // note has come back.
            await Until(() => Stored(name)["Notes"].Count() == 1);

            // Only the first note is left on the server and on the page.
            Assert.Equal(new[] { "First note" }, Stored(name)["Notes"].Select(n => (string)n["Text"]));
            Assert.Equal(new[] { "First note" }, page.Notes.Select(n => n.Note.Text));
        }

        [Fact]
        public async Task J34_BrowseScheduleAndOpenEvent()
        {
            await _App.Subscribed();
            var (later, sooner) = (Unique("Later"), Unique("Sooner"));
            // Added later-first, so the order check below does not just mirror the order of
            // creation.
            await AddEvent(later, EventType.Gig, 40);
            await AddEvent(sooner, EventType.Rehearsal, 2);
            var monthEnd = Unique("Month end");
            // Days left in the month: on the 10th of a 31-day month that is 21, so this event
            // starts at 20:00 on the month's last day.
            await AddEvent(monthEnd, EventType.Gig, DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month) - DateTime.Today.Day);

            var tab = await Schedule();
            Assert.Equal(EventDateStatus.Upcoming, tab.DateStatus);
            // Only Data rows are kept; Header rows, which group the list, are left out of the
            // order check.
            var names = tab.Events.Where(e => e.ItemType == EventViewModel.enmEventItemType.Data).Select(e => e.Name).ToList();
            // The event 2 days out must be listed before the one 40 days out.
            Assert.True(names.IndexOf(sooner) < names.IndexOf(later));
            // The list opens with a header row.
            Assert.Equal(EventViewModel.enmEventItemType.Header, tab.Events.First().ItemType);

            // Filtering by Rehearsal keeps the rehearsal and hides the gig.
            await AppFixture.Tap(tab.TypeUpdateCommand, tab.Types.First(t => t.Type == EventType.Rehearsal));
            Assert.Contains(tab.Events, e => e.Name == sooner);
            Assert.DoesNotContain(tab.Events, e => e.Name == later);
            // Types[0] is tapped to drop the type filter before the date filters are tried.
            await AppFixture.Tap(tab.TypeUpdateCommand, tab.Types[0]);
            // This week only drops the event 40 days out.
            await AppFixture.Tap(tab.FilterCommand, tab.Filters.Single(f => f.Text == "This week only"));
            Assert.DoesNotContain(tab.Events, e => e.Name == later);
            // An evening gig on the month's last day is in this month.
            await AppFixture.Tap(tab.FilterCommand, tab.Filters.Single(f => f.Text == "This month only"));
            // The event at 20:00 on the month's last day passes the month filter.
            Assert.Contains(tab.Events, e => e.Name == monthEnd);
            // Filters[0] drops the date filter, and the 40-day event is listed again.
            await AppFixture.Tap(tab.FilterCommand, tab.Filters[0]);
            Assert.Contains(tab.Events, e => e.Name == later);

            // The past tab is brought in front through the pager, and its view model is read from
            // the pager.
            SelectTab<Renvevik.App.Droid.Views.ScheduleView>(1);
            var past = Page<ScheduleTabViewModel>();
            Assert.Equal(EventDateStatus.Past, past.DateStatus);
            // Events still to come are never listed on the past tab.
            Assert.DoesNotContain(past.Events, e => e.Name == later || e.Name == sooner);

            var page = await Open(later);
            // FullAddress joins the location and the address with " - "; the latitude, type and
            // status are the ones given by AddEvent.
            Assert.Equal(("The Hall - 1 High St", 51.5, EventType.Gig, EventStatus.Tentative), (page.FullAddress, page.Latitude.Value, page.Type, page.Status));
            // StartDate is converted to local time before comparing: day 40 at 20:00.
            Assert.Equal(DateTime.Today.AddDays(40).AddHours(20), page.StartDate.ToLocalTime());
        }

        // Rules and error paths.

        [Fact]
        public async Task AnEventWithoutANameOrEndingBeforeItStartsIsToldAndNotSent()
        {
            await _App.Subscribed();
            // The stored count before trying, used later to prove that nothing was sent.
            var stored = StoredEvents().Count;
            await AppFixture.Tap((await Schedule()).AddEventCommand);
            var add = _App.Next<AddEventViewModel>();
            (add.Location, add.Status, add.StartDate, add.StartTime) = ("The Hall", "Confirmed", DateTime.Today.AddDays(3), new TimeSpan(20, 0, 0));
            // Saving with no name only shows a toast.
            await AppFixture.Tap(add.AddCommand);
            // Validation errors go to the plain Android toast list, not to the dialog toasts.
            Assert.Equal("Looks like you forgot to enter the name", Android.Widget.Toast.Shown.Last());

            (add.Name, add.EndDate, add.EndTime) = (Unique("Late show"), DateTime.Today.AddDays(3), new TimeSpan(19, 0, 0));
            // An end at 19:00 on the start day is an hour before the 20:00 start, so the save is
            // refused again.
            await AppFixture.Tap(add.AddCommand);
            Assert.Equal("The end date should be after the start date", Android.Widget.Toast.Shown.Last());

            // Neither failure left the add page.
            Assert.Same(add, _App.Host.Current.ViewModel);
            // Nothing was queued for sync.
            Assert.False(Mvx.IoCProvider.Resolve<Renvevik.App.Core.Services.ISyncService>().HaveItemsToSync);
            Assert.Equal(stored, StoredEvents().Count);
            // Nor was the event added to the cache.
            Assert.DoesNotContain(UserProfile.Instance.User.CurrentArtist.Events, e => e.Name == add.Name);
            // Closed so the next test does not start on this page.
            await AppFixture.Tap(add.CloseCommand);
        }

        [Fact]
        public async Task AnEventEditedMeanwhileOnAnotherPhoneKeepsTheServersCopy()
        {
            await _App.Subscribed();
            var name = Unique("Clash");
            var eventObj = await AddEvent(name, EventType.Gig, 9);
            // The other session writes to the server directly, so the server's version moves past
            // the one the app has cached.
            using (var phone = await OtherPhone())
            {
                // The server's own copy is edited and put back with its fields kept.
                var copy = Stored(name);
                copy["Location"] = "The Arena";
                (await phone.PutAsync("Events/" + eventObj.ID, new StringContent(copy.ToString(), Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
            }

            var tab = await Schedule();
            await AppFixture.Tap(tab.EditEventCommand, Row(tab, name));
            var edit = _App.Next<AddEventViewModel>();
            // The app's edit is made from the version it cached before the other phone's change.
            edit.Location = "The Pub";
            await AppFixture.Tap(edit.MainActionCommand);
            await AppFixture.Synced();

            // The server keeps The Arena at version 2, so the app's later edit does not overwrite
            // it.
            Assert.Equal(("The Arena", 2), ((string)Stored(name)["Location"], (int)Stored(name)["Version"]));
            // The cache takes the server's copy over its own edit.
            Assert.Equal("The Arena", UserProfile.Instance.User.CurrentArtist.Events.Single(e => e.Name == name).Location);
        }
    }
}
