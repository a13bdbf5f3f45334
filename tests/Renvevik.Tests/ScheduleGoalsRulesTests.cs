using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Renvevik.Api;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using Xunit;

namespace Renvevik.Tests
{
    /// <summary>The rules and error paths J27–J38 rest on: the forms' checks, and a queued change the server refuses.</summary>
    [Collection("App")]
    public class ScheduleGoalsRulesTests
    {
        private readonly AppFixture _App;

        public ScheduleGoalsRulesTests(AppFixture app)
        {
            _App = app;
        }

        /// <summary>The shared user on another phone: signed in to stubs/Api with its own token.</summary>
        private static async Task<HttpClient> OtherPhone()
        {
            var client = new HttpClient();
            var body = new JObject { ["grant_type"] = "password", ["username"] = AppFixture.Email, ["password"] = AppFixture.Password };
            var answer = await client.PostAsync(Constants.BaseUrlAPI + "/Token", new StringContent(body.ToString(), Encoding.UTF8, "application/json"));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)JObject.Parse(await answer.Content.ReadAsStringAsync())["access_token"]);
            return client;
        }

        private static string ArtistUrl => Constants.BaseUrlAPI + "/Artists/" + UserProfile.Instance.User.CurrentArtist.ID;

        [Fact]
        public async Task AnEventWithAMissingNameOrAnEndBeforeItsStartIsToldAndNotSent()
        {
            await _App.Subscribed();
            var events = ApiServer.Store.GetArtistTree(UserProfile.Instance.User.CurrentArtist.ID)["Events"].Count();
            await AppFixture.Tap((await _App.Open<DashboardViewModel>()).AddEventCommand);
            var add = _App.Next<AddEventViewModel>();
            (add.Location, add.Status, add.StartDate, add.StartTime) = ("The Hall", "Confirmed", DateTime.Today.AddDays(3), new TimeSpan(20, 0, 0));
            await AppFixture.Tap(add.AddCommand);
            Assert.Equal("Looks like you forgot to enter the name", Android.Widget.Toast.Shown.Last());

            (add.Name, add.EndDate, add.EndTime) = ("Late show", DateTime.Today.AddDays(3), new TimeSpan(19, 0, 0));
            await AppFixture.Tap(add.AddCommand);
            Assert.Equal("The end date should be after the start date", Android.Widget.Toast.Shown.Last());

            Assert.Same(add, _App.Host.Current.ViewModel);
            Assert.False(MvvmCross.Mvx.IoCProvider.Resolve<Renvevik.App.Core.Services.ISyncService>().HaveItemsToSync);
            Assert.Equal(events, ApiServer.Store.GetArtistTree(UserProfile.Instance.User.CurrentArtist.ID)["Events"].Count());
            Assert.DoesNotContain(UserProfile.Instance.User.CurrentArtist.Events, e => e.Name == "Late show");
            await AppFixture.Tap(add.CloseCommand);
        }
    }
}
