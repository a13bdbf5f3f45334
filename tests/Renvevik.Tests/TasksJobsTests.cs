using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Renvevik.Api;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using Xunit;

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

        internal static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N").Substring(0, 6);

        internal static JObject OnServer(string list, string name) =>
            ApiServer.Store.GetArtistTree(UserProfile.Instance.User.CurrentArtist.ID)[list].OfType<JObject>().FirstOrDefault(o => (string)o["Name"] == name);

        internal static Task Cached(string name) => Until(() => UserProfile.Instance.User.CurrentArtist.Tasks.Any(t => t.Name == name));

        internal static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                await Task.Delay(100);
            }
            Assert.True(condition());
        }

        /// <summary>Adds a task as the dashboard's add button does (date as the picker would set it).</summary>
        internal async Task AddTask(string name, int dueInDays, string project = null)
        {
            await AppFixture.Tap((await _App.Open<DashboardViewModel>()).AddTaskCommand);
            var add = _App.Next<AddTaskViewModel>();
            (add.Name, add.DueDate) = (name, DateTime.Today.AddDays(dueInDays));
            add.Project = add.Projects.FirstOrDefault(p => p.Name == project) ?? add.Project;
            await AppFixture.Tap(add.MainActionCommand);
        }

        /// <summary>The Tasks screen's tab in front (PENDING), as the Projects tab's "all tasks" opens it.</summary>
        internal async System.Threading.Tasks.Task<TasksTabViewModel> PendingTab()
        {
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
            await Until(() => !dashboard.LoadingQuote);
            Assert.Contains(dashboard.DisplayTasks, t => t.Name == name);
            Assert.Equal("Good", dashboard.Greeting.Split(' ')[0]);
            Assert.Contains("£", dashboard.CurrencyBalance);
            await AppFixture.Tap(dashboard.AddCommand);
            var add = _App.Next<DashboardAddViewModel>();
            Assert.Equal(new[] { "New Task", "New Event", "New Goal", "New Income", "New Expense" }, add.Items.Select(i => i.Text));
            await AppFixture.Tap(add.ItemSelectedCommand, add.Items[0]);
            await AppFixture.Tap(_App.Next<AddTaskViewModel>().CloseCommand);
        }

        [Fact]
        public async Task J16_ReloadBringsAChangeMadeOnAnotherDevice()
        {
            await _App.Subscribed();
            var name = Unique("Call promoter");
            await OtherDevice.Send("POST", "/Tasks", new JObject { ["Name"] = name, ["DueDate"] = DateTimeOffset.Now.Date, ["UserIDs"] = new JArray() });
            var dashboard = await _App.Open<DashboardViewModel>();
            Assert.DoesNotContain(UserProfile.Instance.User.CurrentArtist.Tasks, t => t.Name == name);
            await AppFixture.Tap(dashboard.ReloadCommand);
            Assert.Contains(UserProfile.Instance.User.CurrentArtist.Tasks, t => t.Name == name && t.SyncedToServer);
            Assert.Contains(dashboard.DisplayTasks, t => t.Name == name);
        }

        [Fact]
        public async Task J17_InspirationLoadsAQuoteFromTheServer()
        {
            await _App.SignedIn();
            var dashboard = await _App.Open<DashboardViewModel>();
            await AppFixture.Tap(dashboard.LoadInspirationCommand);
            Assert.True(dashboard.HaveQuote);
            Assert.False(dashboard.HaveQuoteError);
            var quotes = JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "data.json")))["Quotes"];
            Assert.Contains(quotes, q => (string)q["Text"] == dashboard.Quote && "- " + q["Author"] == dashboard.QuoteAuthor);
        }
    }

    /// <summary>The shared user on another device: a call straight to stubs/Api under the current artist, with its own token.</summary>
    internal static class OtherDevice
    {
        public static async System.Threading.Tasks.Task<JObject> Send(string method, string path, JObject body = null)
        {
            var url = Environment.GetEnvironmentVariable("RENVEVIK_HOSTNAME") + ApiServer.BasePath;
            using var http = new HttpClient();
            var login = new JObject { ["grant_type"] = "password", ["username"] = AppFixture.Email, ["password"] = AppFixture.Password };
            var token = JObject.Parse(await (await http.PostAsync(url + "/Token", new StringContent(login.ToString(), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync());
            var request = new HttpRequestMessage(new HttpMethod(method), $"{url}/Artists/{UserProfile.Instance.User.CurrentArtist.ID}{path}");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", (string)token["access_token"]);
            request.Content = body == null ? null : new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            var response = await http.SendAsync(request);
            response.EnsureSuccessStatusCode();
            var text = await response.Content.ReadAsStringAsync();
            return text.Length > 0 ? JObject.Parse(text) : null;
        }
    }
}
