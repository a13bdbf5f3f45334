using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Renvevik.Api;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using Xunit;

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
            var artistID = UserProfile.Instance.User.CurrentArtist.ID;
            return (JArray)ApiServer.Store.GetUserTree(AppFixture.Email)["Artists"].First(a => (string)a["ID"] == artistID)["Events"];
        }

        private static JObject Stored(string name) => StoredEvents().OfType<JObject>().SingleOrDefault(e => (string)e["Name"] == name);

        /// <summary>Opens the schedule (its upcoming tab in front).</summary>
        private async Task<ScheduleTabViewModel> Schedule()
        {
            await _App.Open<ScheduleViewModel>();
            return _App.Next<ScheduleTabViewModel>();
        }

        /// <summary>Adds an event from the schedule's tab as a user would (pickers answered); returns it once synced.</summary>
        private async Task<Event> AddEvent(string name, EventType type, int inDays, string note = null)
        {
            var day = DateTime.Today.AddDays(inDays);
            await AppFixture.Tap((await Schedule()).AddEventCommand);
            var add = _App.Next<AddEventViewModel>();
            AbstractUserDialogs.Answer = config => config is DatePromptConfig ? day : config is TimePromptConfig ? new TimeSpan(20, 0, 0) : null;
            try
            {
                await AppFixture.Tap(add.LoadStartDatePickerCommand);
                await AppFixture.Tap(add.LoadStartTimePickerCommand);
            }
            finally
            {
                AbstractUserDialogs.Answer = null;
            }
            await AppFixture.Tap(add.TypeUpdateCommand, add.Types.First(t => t.Type == type));
            (add.Name, add.Location, add.Address, add.Latitude, add.Longitude) = (name, "The Hall", "1 High St", 51.5, -0.12);
            (add.Status, add.Income, add.Notes) = (EventStatus.Tentative.ToString(), 250m, note);
            await AppFixture.Tap(add.MainActionCommand);
            await AppFixture.Synced();
            return UserProfile.Instance.User.CurrentArtist.Events.Single(e => e.Name == name);
        }

        [Fact]
        public async Task J27_AddEvent()
        {
            await _App.Subscribed();
            var name = "Gig " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var cached = await AddEvent(name, EventType.Gig, 10, "Bring the amps");

            var stored = Stored(name);
            Assert.Equal("Gig", (string)stored["Type"]);
            Assert.Equal("Tentative", (string)stored["Status"]);
            Assert.Equal("The Hall", (string)stored["Location"]);
            Assert.Equal(250m, (decimal)stored["Income"]);
            Assert.Equal("Bring the amps", (string)stored["Notes"][0]["Text"]);
            Assert.Equal(DateTime.Today.AddDays(10).AddHours(20), DateTimeOffset.Parse((string)stored["StartDate"]).LocalDateTime);
            Assert.Equal(DateTime.Today.AddDays(10).AddHours(22), DateTimeOffset.Parse((string)stored["EndDate"]).LocalDateTime);
            Assert.Equal((string)stored["ID"], cached.ID);
            Assert.True(cached.SyncedToServer);
        }
    }
}
