/*
 * Exercises social profiles, insights, the daily reminder, push messages and the menu's outbound
 * links against stub platform services. WithPopups answers popups by hooking
 * NavigationExtensions.PopupShown and dismissing each popup with the next queued answer. Sign-in
 * hooks on WebAuthenticator and CrossFacebookClient are set before a connect and cleared in
 * finally blocks. Server state is read from ApiServer.Store, seeded with ApiServer.PutInsights, or
 * changed over HTTP by TaskMadeElsewhere, while Push feeds hand-built messages straight into the
 * app's Firebase service. Assertions then check the store, the cached user and the posted
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using AndroidX.Core.App;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Email;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.FacebookClient;
using Renvevik.Api;
using Renvevik.App.Core;
using MvvmCross.Platforms.Android;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid;
using Renvevik.App.Droid.Views;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xunit;
using static Renvevik.Tests.AppFixture;

namespace Renvevik.Tests
{
    /// <summary>J56–J61: social profiles and insights, the daily reminder, push, feedback / FAQ / share.</summary>
    [Collection("App")]
    public class SocialAndMiscJobsTests
    {
        private readonly AppFixture _App;

        public SocialAndMiscJobsTests(AppFixture app)
        {
            _App = app;
        }

        /// <summary>
        /// Read on each use, so it always follows the artist that is current.
        /// </summary>
        private static string ArtistID => UserProfile.Instance.User.CurrentArtist.ID;

        /// <summary>
        /// The platform's entry under the artist's Social object in the store; a disconnected
        /// platform reads as a JSON null token, which the tests compare against.
        /// </summary>
        private static JToken StoredSocial(string platform) =>
            ApiServer.Store.GetUserTree(AppFixture.Email)["Artists"].First(a => (string)a["ID"] == ArtistID)["Social"][platform];

        /// <summary>Answers each popup the app shows with the next answer (a typed name, a page, a confirmation) until the action ends.</summary>
        private static async Task WithPopups(Func<Task> action, params object[] answers)
        {
            // Answers are taken in order, one per popup.
            var queue = new Queue<object>(answers);
            // Each popup's own Dismiss is found by reflection and called with the next answer;
            // once the queue runs out, any later popup is dismissed with null.
            void Answer(BasePopup popup) => popup.GetType().GetMethod("Dismiss").Invoke(popup, new[] { queue.Count > 0 ? queue.Dequeue() : null });
            // Subscribed only for the length of the action.
            NavigationExtensions.PopupShown += Answer;
            try
            {
                await action();
            }
            finally
            {
                // Removed in finally, so this handler and its queue never answer a popup from
                // another test.
                NavigationExtensions.PopupShown -= Answer;
            }
        }

        /// <summary>
        /// Opens the social list, then takes the single row for the platform.
        /// </summary>
        private async Task<SocialItemViewModel> Row(SocialInsightsPlatform platform) =>
            (await _App.Open<SocialViewModel>()).Items.Single(i => i.Platform == platform);

        private async Task Connect(SocialInsightsPlatform platform, string typed)
        {
            var row = await Row(platform);
            // The typed name answers the one popup that the connect shows.
            await WithPopups(() => AppFixture.Tap(row.ConnectCommand), typed);
        }

        [Fact]
        public async Task J56_ConnectsTypedAndSignedInProfiles()
        {
            await _App.Subscribed();
            await Connect(SocialInsightsPlatform.YouTube, "UCeve56");
            await Connect(SocialInsightsPlatform.SoundCloud, "eve-56");

            var facebook = await Row(SocialInsightsPlatform.Facebook);
            // Web sign-in and SDK sign-in both succeed with fixed tokens, and the pages query
            // returns two pages to pick from.
            WebAuthenticator.AuthenticateHook = (url, callback) => new WebAuthenticatorResult(new Dictionary<string, string> { ["access_token"] = "web-token" });
            CrossFacebookClient.SignIn = permissions => "sdk-token";
            CrossFacebookClient.Query = path => path == "me/accounts" ? "{\"data\":[{\"id\":\"1\",\"name\":\"Eve A\",\"access_token\":\"page-a\"},{\"id\":\"2\",\"name\":\"Eve B\",\"access_token\":\"page-b\"}]}" : null;
            try
            {
                await WithPopups(async () =>
                {
                    // The connect runs sign-in and then the account picker; waiting until the row
                    // reports connected lets the whole flow finish.
                    await AppFixture.Tap(facebook.ConnectCommand);
                    await Until(() => facebook.IsConnected);
                }, new FacebookUserAccount { ID = "2", Name = "Eve B", AccessToken = "page-b" });
            }
            finally
            {
                (WebAuthenticator.AuthenticateHook, CrossFacebookClient.SignIn, CrossFacebookClient.Query) = (null, null, null);
                // All three hooks are cleared and the client logged out, so later tests start with
                // no sign-in.
                CrossFacebookClient.Current.Logout();
            }

            // Typed profiles are stored under the field each platform uses: an ID for YouTube and
            // a username for SoundCloud.
            Assert.Equal("UCeve56", (string)StoredSocial("YouTube")["ID"]);
            Assert.Equal("eve-56", (string)StoredSocial("SoundCloud")["Username"]);
            // The access token of the chosen page, not the sign-in tokens, is what the server
            // keeps for Facebook.
            Assert.Equal("page-b", ApiServer.Store.GetSocialCredential(ArtistID, "Facebook"));
            var cached = UserProfile.Instance.User.CurrentArtist.Social;
            Assert.True(cached.YouTube.IsConfigured && cached.SoundCloud.IsConfigured && cached.Facebook.IsConfigured);
            // A newly connected profile shows 0 before any insights exist.
            Assert.Equal("0", (await Row(SocialInsightsPlatform.SoundCloud)).CurrentText);
        }

        [Fact]
        public async Task J57_DisconnectsAProfileAfterTheConfirmation()
        {
            await _App.Subscribed();
            await Connect(SocialInsightsPlatform.LoudUp, "eve.57");
            var row = await Row(SocialInsightsPlatform.LoudUp);
            Assert.True(row.IsConnected);

            // True answers the confirmation, letting the disconnect go ahead.
            await WithPopups(() => AppFixture.Tap(row.DisconnectCommand), true);

            Assert.False(row.IsConnected);
            // A disconnected row shows "-".
            Assert.Equal("-", row.CurrentText);
            // The store holds null for the platform, and the cache drops it as well.
            Assert.Equal(JTokenType.Null, StoredSocial("LoudUp").Type);
            Assert.Null(UserProfile.Instance.User.CurrentArtist.Social.LoudUp);
        }

        [Fact]
        public async Task J58_ShowsTheInsightsTheServerHolds()
        {
            await _App.Subscribed();
            await Connect(SocialInsightsPlatform.YouTube, "UCeve58");
            // Dates are written as yyyy-MM-dd in UTC, counted back from today.
            string Day(int back) => DateTime.UtcNow.Date.AddDays(-back).ToString("yyyy-MM-dd");
            // Two days of figures: subscribers 110 then 120, and engagement 50 then 40, so the
            // latest day is a rise of 10 subscribers and a fall in engagement.
            ApiServer.PutInsights(ArtistID, "YouTube", $@"{{
                ""Insights"": {{
                    ""{Day(2)}"": {{ ""Date"": ""{Day(2)}"", ""Subscribers"": 110, ""Views"": 1000, ""Videos"": 4, ""Engagement"": 50 }},
                    ""{Day(1)}"": {{ ""Date"": ""{Day(1)}"", ""Subscribers"": 120, ""Views"": 1500, ""Videos"": 5, ""Engagement"": 40 }} }},
                ""StartDate"": ""{Day(30)}"", ""LastUpdated"": ""{Day(1)}"",
                ""PopularVideos"": [ {{ ""ID"": ""v1"", ""Description"": ""Live"", ""Views"": 900 }}, {{ ""ID"": ""v2"", ""Description"": ""Demo"", ""Views"": 300 }} ],
                ""LatestVideos"": [] }}");

            await AppFixture.Tap((await Row(SocialInsightsPlatform.YouTube)).ViewInsightsCommand);
            var insights = _App.Next<SocialInsightsViewModel>();
            // Posts becoming non-null is taken as the sign that the load is done.
            await Until(() => insights.Posts != null);

            var subscribers = insights.SocialInsightItems.Single(i => i.Title == "Total Subscribers");
            Assert.Equal(120, subscribers.Current);
            // 120 - 110 = 10 gives the change text.
            Assert.Equal("10 new subscribers", subscribers.ChangeText);
            Assert.Equal(SocialInsightsChange.Decrease, insights.SocialInsightItems.Single(i => i.Title == "Total Engagement").Change);
            // Popular videos are numbered in the order the server sent them.
            Assert.Equal(new[] { "1. Live", "2. Demo" }, insights.Posts[0].Items.Select(p => p.Description));
            // Posts[1], built from the empty LatestVideos list, shows the empty state.
            Assert.True(insights.Posts[1].NoPosts);

            insights.Posts[0].Items[0].ViewPostCommand.Execute(null);
            // Viewing a post opens the video's URL through the share plugin, which records every
            // URL it opens.
            Assert.Contains("https://www.youtube.com/v/v1", ((Plugin.Share.ShareStandIn)Plugin.Share.CrossShare.Current).OpenedUrls);
            // Back returns to the social list, and Next confirms that it is the screen shown.
            _App.Host.Back();
            _App.Next<SocialViewModel>();
        }

        [Fact]
        public async Task J59_SchedulesOneReminderPerDayAtTheTimeSet()
        {
            await _App.Subscribed();
            // Task A and the gig fall on this day, and task B on the day after.
            var day = DateTime.Today.AddDays(47);
            foreach (var (name, due) in new[] { ("Reminder task A", day), ("Reminder task B", day.AddDays(1)) })
            {
                await AppFixture.Tap((await _App.Open<DashboardViewModel>()).AddTaskCommand);
                var task = _App.Next<AddTaskViewModel>();
                (task.Name, task.DueDate) = (name, due);
                // Each task is added from the dashboard, with only a name and a due date.
                await AppFixture.Tap(task.AddCommand);
            }
            await AppFixture.Tap((await _App.Open<DashboardViewModel>()).AddEventCommand);
            var gig = _App.Next<AddEventViewModel>();
            (gig.Name, gig.Type, gig.Location, gig.Status, gig.StartDate, gig.StartTime) = ("Reminder gig", gig.Types[0], "Roxy", "Confirmed", day, new TimeSpan(20, 0, 0));
            // The gig starts at 20:00 on task A's day, using the first offered type.
            await AppFixture.Tap(gig.AddCommand);
            await AppFixture.Synced();

            var settings = await _App.Open<SettingsViewModel>();
            // The time picker is answered with 07:35 and cleared afterwards.
            AbstractUserDialogs.Answer = config => config is TimePromptConfig ? new TimeSpan(7, 35, 0) : null;
            try
            {
                await AppFixture.Tap(settings.LoadTimePickerCommand);
            }
            finally
            {
                AbstractUserDialogs.Answer = null;
            }
            // Saving the settings is what schedules the reminders.
            await AppFixture.Tap(settings.SaveCommand);

            var scheduled = ((Plugin.Notifications.NotificationsImpl)Mvx.IoCProvider.Resolve<Plugin.Notifications.INotifications>()).Repository.Scheduled;
            // A day's reminder is the scheduled notification at 07:35 on that day; SingleOrDefault
            // fails on a duplicate, so this also proves there is one per day.
            Plugin.Notifications.Notification Reminder(DateTime date) => scheduled.ToList().SingleOrDefault(n => n.Date == date.AddHours(7).AddMinutes(35));
            await Until(() => Reminder(day) != null && Reminder(day.AddDays(1)) != null);
            // Day 47 holds task A and the gig.
            Assert.Equal("You have 1 task due today and 1 event starting today", Reminder(day).Message);
            // Day 48 holds only task B, so its message stops after the task part, keeping the
            // trailing space.
            Assert.Equal("You have 1 task due today ", Reminder(day.AddDays(1)).Message);
            Assert.Equal("Renvevik: Items for today", Reminder(day).Title);
            // Every scheduled notification uses the time that was set.
            Assert.DoesNotContain(scheduled.ToList(), n => n.Date.Value.TimeOfDay != new TimeSpan(7, 35, 0));
        }

        /// <summary>The band-mate's phone: the shared account signed in elsewhere creates a task through the backend.</summary>
        private async Task<JObject> TaskMadeElsewhere(string name)
        {
            // Talks to the stub API directly at its first URL, in a session apart from the app's
            // own.
            using var http = new HttpClient { BaseAddress = new Uri(_App.Api.Urls.First() + ApiServer.BasePath + "/") };
            StringContent Json(object body) => new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            // A password grant for the shared account; the access_token of the reply becomes the
            // bearer header.
            var token = JObject.Parse(await (await http.PostAsync("Token", Json(new { Username = AppFixture.Email, AppFixture.Password, Grant_Type = "password" }))).Content.ReadAsStringAsync());
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)token["access_token"]);
            // A pending task due in three days with no users assigned; EnsureSuccessStatusCode
            // fails the test on an error reply, and the created task is returned as JSON.
            var response = await http.PostAsync($"Artists/{ArtistID}/Tasks", Json(new { Name = name, DueDate = DateTimeOffset.Now.AddDays(3), Status = "Pending", UserIDs = new string[0] }));
            return JObject.Parse(await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Builds a push like the server's: the param JSON carries the action, the type, the
        /// current user and artist, and the item itself, and it is handed straight to
        /// OnMessageReceived.
        /// </summary>
        private static void Push(string message, string updateAction, JObject item, string type = "Task") =>
            new CustomFirebaseNotificationService().OnMessageReceived(new Firebase.Messaging.RemoteMessage
            {
                Data = new Dictionary<string, string>
                {
                    ["message"] = message,
                    ["silent"] = "false",
                    ["param"] = new JObject { ["UpdateAction"] = updateAction, ["Type"] = type, ["UserID"] = UserProfile.Instance.User.ID, ["ArtistID"] = ArtistID, ["ReferenceID"] = null, ["Data"] = item }.ToString(),
                },
            });

        [Fact]
        public async Task J60_APushedChangeIsCachedAndItsTapOpensTheItem()
        {
            await _App.SignedIn();
            var task = await TaskMadeElsewhere("Pushed task 60");
            var posted = NotificationManagerCompat.Posted.Count;

            Push("Ann added a task", "Create", task);

            // The pushed task is added to the cache.
            await Until(() => UserProfile.Instance.User.CurrentArtist.Tasks.Any(t => t.ID == (string)task["ID"]));
            // A notification is posted, counted from the total before the push.
            await Until(() => NotificationManagerCompat.Posted.Count > posted);
            var notification = NotificationManagerCompat.Posted.Last();
            Assert.Equal("Ann added a task", notification.Extras.GetString("android.text"));
            try
            {
                // Sending the notification's content intent should open the pushed task's page.
                notification.ContentIntent.Send();
                var opened = _App.Next<TaskViewModel>(20);
                Assert.Equal("Pushed task 60", opened.Name);
            }
            finally
            {
                // Closes pages until home or the dashboard is in front, or until Close reports
                // false; it runs even when the check above fails.
                while (_App.Host.Current?.ViewModel is not HomeViewModel and not DashboardViewModel && await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(_App.Host.Current.ViewModel))
                {
                }
            }

            // A band-mate renames the band: the newer copy is kept and the change is told.
            var artist = UserProfile.Instance.User.CurrentArtist;
            var renamed = Unique("Renamed band");
            // The rename is made through OtherDevice, and its reply, carrying the new Version, is
            // what gets pushed.
            var pushed = await OtherDevice.Send("PUT", "", new JObject { ["DisplayName"] = renamed, ["DefaultCurrencyID"] = artist.DefaultCurrencyID, ["ArtistType"] = artist.ArtistType.ToString() });
            posted = NotificationManagerCompat.Posted.Count;
            Push("Ann renamed the band", "Update", pushed, "Artist");
            await Until(() => NotificationManagerCompat.Posted.Count > posted);
            // The cached artist takes both the new name and the server's version.
            Assert.Equal((renamed, (int)pushed["Version"]), (artist.DisplayName, artist.Version));
        }

        /// <summary>Waits for the app's error toast (ReportError shows the plain Android toast).</summary>

        [Fact]
        public async Task ConnectingAnEmptyOrUnknownNameOrAnAccountWithoutPagesSendsNothing()
        {
            await _App.Subscribed();
            // A blank name and an unknown name are both tried; only the unknown one is checked
            // against its toast.
            await Connect(SocialInsightsPlatform.LoudUp, " ");
            await Connect(SocialInsightsPlatform.LoudUp, "no such fan!");
            await Toasted("Sorry, looks like the LoudUp Username entered is invalid! Make sure you aren't using a fan profile.");
            // Nothing was stored for either attempt.
            Assert.Equal(JTokenType.Null, StoredSocial("LoudUp").Type);

            var instagram = await Row(SocialInsightsPlatform.Instagram);
            // With no sign-in hooks set, the login fails.
            await WithPopups(() => AppFixture.Tap(instagram.ConnectCommand), true);
            await Toasted("Sorry, login was unsuccessful");
            // With web and SDK sign-in succeeding but no pages query set, there is no page to
            // connect.
            WebAuthenticator.AuthenticateHook = (url, callback) => new WebAuthenticatorResult(new Dictionary<string, string> { ["access_token"] = "web-token" });
            CrossFacebookClient.SignIn = permissions => "sdk-token";
            try
            {
                await WithPopups(() => AppFixture.Tap(instagram.ConnectCommand), true);
                await Toasted("Sorry, we didn't get a Facebook page to connect to");
            }
            finally
            {
                (WebAuthenticator.AuthenticateHook, CrossFacebookClient.SignIn) = (null, null);
                // Hooks cleared and the client logged out for later tests.
                CrossFacebookClient.Current.Logout();
            }
            Assert.Equal(JTokenType.Null, StoredSocial("Instagram").Type);
            Assert.False(instagram.IsConnected);
        }

        [Fact]
        public async Task ARefusedDisconnectKeepsTheProfileAndInsightsWithNoneHeldShowTheEmptyState()
        {
            await _App.Subscribed();
            await Connect(SocialInsightsPlatform.SoundCloud, "eve-empty");
            var row = await Row(SocialInsightsPlatform.SoundCloud);
            // False refuses the confirmation, so the profile stays connected and stored.
            await WithPopups(() => AppFixture.Tap(row.DisconnectCommand), false);
            Assert.True(row.IsConnected);
            Assert.Equal("eve-empty", (string)StoredSocial("SoundCloud")["Username"]);

            await AppFixture.Tap(row.ViewInsightsCommand);
            var insights = _App.Next<SocialInsightsViewModel>();
            await Until(() => insights.Posts != null);
            // With no insights stored, every item shows 0 and every post group is empty.
            Assert.All(insights.SocialInsightItems, item => Assert.Equal(0, item.Current));
            Assert.All(insights.Posts, group => Assert.True(group.NoPosts));
            // The empty message of the first group names tracks for SoundCloud.
            Assert.Equal("You didn't have any tracks during this time period", insights.Posts[0].NoPostsMessage);
            // Returns to the social list.
            await _App.Open<SocialViewModel>();
        }

        [Fact]
        public async Task ACancelledTimePickerKeepsTheTimeAndAStalePushChangesNothing()
        {
            await _App.SignedIn();
            var settings = await _App.Open<SettingsViewModel>();
            var time = settings.DailyNotificationsTime;
            // With no answer set, the picker yields nothing and the time stays as it was.
            await AppFixture.Tap(settings.LoadTimePickerCommand);
            Assert.Equal(time, settings.DailyNotificationsTime);
            // Settings is closed before the push part of the test.
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(settings);

            var task = await TaskMadeElsewhere("Stale 60");
            Push("Ann added a task", "Create", task);
            await Until(() => UserProfile.Instance.User.CurrentArtist.Tasks.Any(t => t.ID == (string)task["ID"]));
            var posted = NotificationManagerCompat.Posted.Count;
            // Only the name changes, so the pushed copy keeps the same Version as the one already
            // cached.
            task["Name"] = "Renamed 60";
            Push("Ann changed a task", "Update", task);
            // A fixed wait, since the expected result is that nothing changes.
            await Task.Delay(500);
            // The stale update is ignored: the cached name stays and no notification is posted.
            Assert.Equal("Stale 60", UserProfile.Instance.User.CurrentArtist.Tasks.Single(t => t.ID == (string)task["ID"]).Name);
            Assert.Equal(posted, NotificationManagerCompat.Posted.Count);
        }

        [Fact]
        public async Task J61_FeedbackFaqPartnersAndShareGoToTheDevice()
        {
            await _App.SignedIn();
            await _App.Open<DashboardViewModel>();
            // The menu's view model is reached through the home activity's view model.
            var menu = ((HomeView)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity).ViewModel.MenuViewModel;
            var share = (Plugin.Share.ShareStandIn)Plugin.Share.CrossShare.Current;

            await AppFixture.Tap(menu.FeedbackCommand);
            await AppFixture.Tap(menu.FAQCommand);
            await AppFixture.Tap(menu.OurPartnersCommand);
            await AppFixture.Tap(menu.ShareAppCommand);

            var email = (MvxComposeEmailTask)Mvx.IoCProvider.Resolve<IMvxComposeEmailTask>();
            // Feedback opens an email with a fixed recipient and subject, and the body includes
            // the user's name.
            Assert.Equal(("hello@musicapp.example", "Feedback about your app"), (email.To, email.Subject));
            Assert.Contains("Name: Eve Ray<br />", email.Body);
            // FAQ and Partners open their URLs in that order, as the last two opened.
            Assert.Equal(new[] { Constants.FAQUrl, Constants.OurPartnersUrl }, share.OpenedUrls.TakeLast(2));
            // Share passes the app's share URL to the share plugin.
            Assert.Equal(Constants.ShareUrl, share.Shared.Last().Url);

            var payment = await _App.Open<PaymentViewModel>();
            await AppFixture.Tap(payment.TermsCommand);
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(payment);
            // Terms on the payment page opens the terms URL, checked after the page is closed.
            Assert.Equal(Constants.TermsUrl, share.OpenedUrls.Last());
        }
    }
}
