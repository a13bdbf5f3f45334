/*
 * Drives the app's finance screens through their view-model commands, as taps would, then checks
 * what reached the API server's store under the current artist's "Finances" tree and what the
 * app's own models and pages show. Overview, Item and Budget bring up a page from wherever the app
 * stands. AddItem, PickReceipt and SetBalance fill forms and answer dialogs and the photo picker
 * through static hooks, each cleared in a finally block. All tests share one running app and
 * server, so items carry Guid-suffixed titles, and store checks follow AppFixture.Synced.
 */
using System;
using System.IO;
using File = System.IO.File;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Renvevik.Api;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using Xunit;
using static Renvevik.Tests.AppFixture;

namespace Renvevik.Tests
{
    /// <summary>Finances (J39–J45): income, expenses, receipts, balance, budget and exports.</summary>
    [Collection("App")]
    public class FinanceJobsTests
    {
        // A 1×1 PNG: the receipt photo the media stand-in hands over.
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        /// <summary>
        /// Shared with every test in the "App" collection, so the page the app is on carries over
        /// from one test to the next.
        /// </summary>
        private readonly AppFixture _App;

        public FinanceJobsTests(AppFixture app)
        {
            _App = app;
        }

        /// <summary>
        /// Read afresh on each use, so it follows whichever artist is current when a check runs.
        /// </summary>
        private static string ArtistID => UserProfile.Instance.User.CurrentArtist.ID;

        /// <summary>
        /// Gives null when no item has the title. SingleOrDefault throws if two items share it,
        /// which the unique titles prevent.
        /// </summary>
        private static JObject Stored(string list, string title) =>
            ApiServer.Store.GetArtistTree(ArtistID)["Finances"][list].OfType<JObject>().SingleOrDefault(i => (string)i["Title"] == title);

        /// <summary>The finances tab's overview page, as the tab shows it.</summary>
        private async Task<FinanceOverviewViewModel> Overview()
        {
            // There are three starting points: already on the overview, it is reused; on the
            // budget page, the tab is switched; anywhere else, the finances screen is opened.
            if (_App.Host.Current?.ViewModel is FinanceOverviewViewModel shown)
            {
                return shown;
            }
            if (_App.Host.Current?.ViewModel is FinanceBudgetViewModel)
            {
                _App.Host.SelectTab("OVERVIEW");
                return _App.Next<FinanceOverviewViewModel>();
            }
            await _App.Open<FinanceViewModel>();
            return _App.Next<FinanceOverviewViewModel>();
        }

        /// <summary>Picks a photo for the receipt: the action sheet's "Choose a Picture", answered by the media hook.</summary>
        private static async Task PickReceipt(AddFinanceItemViewModel add)
        {
            // Each call uses a fresh file name, so no earlier receipt file can be picked up.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(path, Png);
            CrossMedia.PhotoPath = () => path;
            // Only the action sheet gets an answer, and every other dialog gets null.
            AbstractUserDialogs.Answer = config => config is ActionSheetConfig ? "Choose a Picture" : null;
            try
            {
                await AppFixture.Tap(add.AddReceiptCommand);
                // The receipt is attached after the command returns, so this polls every 100 ms
                // for up to 50 tries, about five seconds. It does not fail on timeout, leaving
                // later asserts to catch a missing receipt.
                for (var i = 0; i < 50 && !add.HaveReceipt; i++)
                {
                    await Task.Delay(100);
                }
            }
            finally
            {
                // Cleared even when a step throws, so no later dialog or photo request gets this
                // answer or file.
                CrossMedia.PhotoPath = null;
                AbstractUserDialogs.Answer = null;
                File.Delete(path);
            }
        }

        /// <summary>Adds an income or expense item from the overview's add button, as a user would.</summary>
        private async Task AddItem(bool expense, string title, decimal amount, bool receipt = false)
        {
            // Each call starts from the overview, whatever page the app was on.
            await AppFixture.Tap((await Overview()).AddCommand);
            var add = _App.Next<AddFinanceItemViewModel>();
            // The income or expense side is chosen through its command first, then title, amount
            // and today's date are set on the form.
            await AppFixture.Tap(expense ? add.SetExpensesCommand : add.SetIncomeCommand);
            (add.Title, add.Amount, add.Date) = (title, amount, DateTime.Today);
            if (receipt)
            {
                await PickReceipt(add);
            }
            await AppFixture.Tap(add.MainActionCommand);
            // The save is expected to land back on the overview, where the next helper call
            // starts.
            _App.Next<FinanceOverviewViewModel>();
        }

        [Fact]
        public async Task J39_AddsIncomeAndAnExpenseWithItsReceiptPhoto()
        {
            await _App.Subscribed();
            // Guid suffixes keep both titles unique on the shared server, so Stored finds exactly
            // this test's rows.
            var (gig, van) = ("Gig " + Guid.NewGuid().ToString("N"), "Van " + Guid.NewGuid().ToString("N"));

            await AddItem(false, gig, 250m);
            await AddItem(true, van, 80.5m, receipt: true);
            await AppFixture.Synced();

            var income = Stored("Income", gig);
            // AddItem sets no income type, so GigIncome is what the saved form carries, and an
            // item saved without a photo has an empty ReceiptIDs list.
            Assert.Equal((250m, "GigIncome", 0), ((decimal)income["Amount"], (string)income["Type"], income["ReceiptIDs"].Count()));
            var expense = Stored("Expenses", van);
            // An expense's amount is checked in its first Breakdown entry.
            Assert.Equal(80.5m, (decimal)expense["Breakdown"][0]["Amount"]);
            // The file stored under the receipt ID must hold exactly the PNG bytes that
            // PickReceipt wrote.
            Assert.Equal(Png, (byte[])ApiServer.Store.GetStoredFile(ArtistID, (string)expense["ReceiptIDs"].Single())["Data"]);
            // The local expense with the server's ID must be flagged as synced.
            Assert.Contains(UserProfile.Instance.User.CurrentArtist.Finances.Expenses, e => e.ID == (string)expense["ID"] && e.SyncedToServer);
            Assert.Contains((await Overview()).Items, i => i.Title == van && i.HaveReceipt);
        }

        /// <summary>Opens an item of the overview (its ViewItemCommand).</summary>
        private async Task<FinanceItemViewModel> Item(string title)
        {
            var overview = await Overview();
            // The row is passed as the command parameter. Single throws unless exactly one row has
            // the title.
            await AppFixture.Tap(overview.ViewItemCommand, overview.Items.Single(i => i.Title == title));
            return _App.Next<FinanceItemViewModel>();
        }

        /// <summary>Closes the shown view model, as the back button does.</summary>
        private static Task Back(IMvxViewModel viewModel) => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(viewModel);

        [Fact]
        public async Task J40_EditsAnExpenseReplacingThenRemovingItsReceipt()
        {
            await _App.Subscribed();
            // An edit made before the item's create has synced, beside another unsynced item, changes that item alone.
            var (door, merch) = (Unique("Door money"), Unique("Merch table"));
            // The two items are added with no sync between them, so the edit below runs while both
            // creates are still pending.
            await AddItem(false, door, 70m);
            await AddItem(false, merch, 210m);
            await AppFixture.Tap((await Item(merch)).EditCommand);
            var early = _App.Next<AddFinanceItemViewModel>();
            early.Amount = 222m;
            await AppFixture.Tap(early.MainActionCommand);
            // The save lands on the item page, which is closed so the next steps start from the
            // overview.
            await Back(_App.Next<FinanceItemViewModel>());
            await AppFixture.Synced();
            // door keeps its 70 while merch takes the edited 222, so the edit reached only its own
            // item.
            Assert.Equal((70m, 222m), ((decimal)Stored("Income", door)["Amount"], (decimal)Stored("Income", merch)["Amount"]));

            var title = "Strings " + Guid.NewGuid().ToString("N");
            await AddItem(true, title, 40m, receipt: true);
            await AppFixture.Synced();
            // The first photo's receipt ID, checked later to be gone from the server.
            var first = (string)Stored("Expenses", title)["ReceiptIDs"].Single();

            var item = await Item(title);
            await AppFixture.Tap(item.EditCommand);
            var edit = _App.Next<AddFinanceItemViewModel>();
            // The edit form opens titled for editing and prefilled with the expense's amount and
            // its receipt.
            Assert.Equal(("EDIT EXPENSE", 40m, true), (edit.TitleLabel, edit.Amount, edit.HaveReceipt));
            (edit.Amount, edit.ExpenseType) = (45m, ExpenseType.Equipment);
            await PickReceipt(edit);
            await AppFixture.Tap(edit.MainActionCommand);
            // Saving an edit returns to the very item page that was open, not a new one.
            Assert.Same(item, _App.Next<FinanceItemViewModel>());
            await AppFixture.Synced();
            var expense = Stored("Expenses", title);
            var second = (string)expense["ReceiptIDs"].Single();
            Assert.Equal((45m, "Equipment"), ((decimal)expense["Amount"], (string)expense["Breakdown"][0]["Type"]));
            // Replacing the photo deletes the old file on the server, and the new receipt ID holds
            // the new bytes.
            Assert.Null(ApiServer.Store.GetStoredFile(ArtistID, first));
            Assert.Equal(Png, (byte[])ApiServer.Store.GetStoredFile(ArtistID, second)["Data"]);

            await AppFixture.Tap(item.EditCommand);
            edit = _App.Next<AddFinanceItemViewModel>();
            // Removing the receipt and saving empties ReceiptIDs, deletes the stored file, and
            // clears the open item page's receipt flag.
            await AppFixture.Tap(edit.RemoveReceiptCommand);
            await AppFixture.Tap(edit.MainActionCommand);
            _App.Next<FinanceItemViewModel>();
            await AppFixture.Synced();
            Assert.Empty(Stored("Expenses", title)["ReceiptIDs"]);
            Assert.Null(ApiServer.Store.GetStoredFile(ArtistID, second));
            Assert.False(item.HaveReceipt);
            await Back(item);
        }

        /// <summary>Sets the balance from the overview's balance button, answering its prompt.</summary>
        private async Task SetBalance(string answer)
        {
            // Only the prompt with exactly this message is answered, so any other dialog the
            // balance button raises gets null.
            AbstractUserDialogs.Answer = config => config is PromptConfig prompt && prompt.Message == "Enter the new balance" ? answer : null;
            try
            {
                await AppFixture.Tap((await Overview()).EditBalanceCommand);
            }
            finally
            {
                AbstractUserDialogs.Answer = null;
            }
        }

        [Fact]
        public async Task J41_DeletesIncomeExpenseAndBalanceEntriesAfterTheUndoWindow()
        {
            await _App.Subscribed();
            var (fee, cab) = ("Fee " + Guid.NewGuid().ToString("N"), "Cab " + Guid.NewGuid().ToString("N"));
            // Random.Next(1, 99999) gives 1 to 99998, so the amount lies between 1000.01 and
            // 1999.98. The odd amount picks this test's balance row out from balances that other
            // tests set.
            var amount = 1000m + new Random().Next(1, 99999) / 100m;
            await AddItem(false, fee, 70m);
            await AddItem(true, cab, 12m);
            await SetBalance(amount.ToString());
            await AppFixture.Synced();
            var overview = await Overview();
            var balance = overview.Items.Single(i => i.ItemType == FinanceItemType.Balance && i.Amount == amount);

            // Deleting removes the row at once and shows an undo toast. The server delete only
            // follows once the undo window passes.
            await AppFixture.Tap(overview.DeleteCommand, overview.Items.Single(i => i.Title == fee));
            Assert.DoesNotContain(overview.Items, i => i.Title == fee);
            Assert.Equal("Income has been deleted", AbstractUserDialogs.LastToast.Message);
            // Half a second in, inside the window, the toast's undo action runs and the income
            // must reappear.
            await Task.Delay(500);
            AbstractUserDialogs.LastToast.Action.Action();
            await Until(() => overview.Items.Any(i => i.Title == fee));

            // Tapped a second apart, as a user would.
            await AppFixture.Tap(overview.DeleteCommand, overview.Items.Single(i => i.Title == cab));
            // The balance is deleted a second after the expense, so their undo windows overlap.
            await Task.Delay(1000);
            await AppFixture.Tap(overview.DeleteCommand, balance);
            // The deletes are queued once the 3 seconds pass, and synced by the app's own queue.
            await Until(() => Stored("Expenses", cab) == null && !ApiServer.Store.GetArtistTree(ArtistID)["Finances"]["Balances"].Any(b => (string)b["ClientID"] == balance.ClientID));
            // The undone income is still on the server after both other deletes have gone through.
            Assert.NotNull(Stored("Income", fee));
            Assert.DoesNotContain(overview.Items, i => i.Title == cab || i.ClientID == balance.ClientID);
        }

        [Fact]
        public async Task J43_ShowsTheOverviewTotalsChartAnItemAndItsReceipt()
        {
            await _App.Subscribed();
            var (tour, amp) = ("Tour " + Guid.NewGuid().ToString("N"), "Amp " + Guid.NewGuid().ToString("N"));
            // The expected totals are a 1000 balance, plus 300 income, minus a 120.25 expense,
            // which gives 1179.75.
            await SetBalance("1000");
            await AddItem(false, tour, 300m, receipt: true);
            await AddItem(true, amp, 120.25m);
            await AppFixture.Synced();

            var overview = await Overview();
            Assert.EndsWith("1,179.75", overview.CurrentBalance);
            // The chart has a single line series, and its last point is that balance.
            Assert.Equal(1179.75, ((OxyPlot.Series.LineSeries)overview.PlotModel.Series.Single()).Points.Last().Y);
            // Sorting by t != tour puts tour first, so this holds whenever each title appears in
            // exactly one row, whatever their order on the page.
            Assert.Equal(new[] { tour, amp }, overview.Items.Where(i => i.Title == tour || i.Title == amp).Select(i => i.Title).OrderBy(t => t != tour));

            var item = await Item(tour);
            Assert.Equal((300m, (object)IncomeType.GigIncome, true), (item.Amount, item.Type, item.HaveReceipt));
            // The receipt opens in an image page holding the PNG bytes. Both it and the item page
            // are then closed, leaving the app on the overview.
            await AppFixture.Tap(item.LoadReceiptCommand);
            var receipt = _App.Next<DisplayImageViewModel>();
            Assert.Equal(Png, receipt.Bytes);
            await Back(receipt);
            await Back(_App.Next<FinanceItemViewModel>());
        }

        /// <summary>The finances tab's budget page (its BUDGET tab tapped).</summary>
        private async Task<FinanceBudgetViewModel> Budget()
        {
            // The overview is brought up first, as the BUDGET tab is selected from the finances
            // screen.
            await Overview();
            _App.Host.SelectTab("BUDGET");
            return _App.Next<FinanceBudgetViewModel>();
        }

        /// <summary>
        /// Budget lines are matched by the enum's name, so ExpenseType.Marketing matches a stored
        /// Type of "Marketing".
        /// </summary>
        private static JObject StoredBudget(string side, object type) =>
            ApiServer.Store.GetArtistTree(ArtistID)["Finances"]["Budget"][side].OfType<JObject>().SingleOrDefault(b => (string)b["Type"] == type.ToString());

        [Fact]
        public async Task J44_AddsAnIncomeAndAnExpenseBudgetLineAndEditsOne()
        {
            await _App.Subscribed();
            var budget = await Budget();
            await AppFixture.Tap(budget.AddCommand);
            var dialog = _App.Next<DialogAddBudgetViewModel>();
            // The dialog's default type is kept, so the same line can be found again for editing
            // and in the store.
            var incomeType = dialog.Type;
            dialog.Amount = 500m;
            await AppFixture.Tap(dialog.SaveCommand);
            // Saving is expected to return to the same budget page instance.
            Assert.Same(budget, _App.Next<FinanceBudgetViewModel>());

            await AppFixture.Tap(budget.ExpensesSelectedCommand);
            await AppFixture.Tap(budget.AddCommand);
            dialog = _App.Next<DialogAddBudgetViewModel>();
            (dialog.Type, dialog.Amount) = (ExpenseType.Marketing, 80m);
            await AppFixture.Tap(dialog.SaveCommand);
            _App.Next<FinanceBudgetViewModel>();

            await AppFixture.Tap(budget.IncomeSelectedCommand);
            await AppFixture.Tap(budget.EditCommand, budget.Items.Single(i => i.Type.Equals(incomeType)));
            dialog = _App.Next<DialogAddBudgetViewModel>();
            // The edit dialog is titled for editing and prefilled with the saved 500.
            Assert.Equal(("EDIT BUDGET", 500m), (dialog.Title, dialog.Amount));
            dialog.Amount = 650m;
            await AppFixture.Tap(dialog.SaveCommand);
            _App.Next<FinanceBudgetViewModel>();
            await AppFixture.Synced();

            Assert.Equal(650m, (decimal)StoredBudget("Income", incomeType)["Amount"]);
            Assert.Equal(80m, (decimal)StoredBudget("Expenses", ExpenseType.Marketing)["Amount"]);
            // The page shows the planned amount with two decimals.
            Assert.EndsWith("650.00", budget.Items.Single(i => i.Type.Equals(incomeType)).Planned);
        }

        [Fact]
        public async Task J45_ExportsTransactionsAndTheBudgetByEmail()
        {
            await _App.Subscribed();
            // Only exports queued after this count are read at the end.
            var before = ApiServer.Store.GetExports().Count;
            await AppFixture.Tap((await Overview()).ExportCommand);
            var export = _App.Next<ExportFinanceViewModel>();
            // Only the date prompt is answered, with a fixed start date, and no end date is ever
            // picked.
            AbstractUserDialogs.Answer = config => config is DatePromptConfig ? new DateTime(2024, 1, 1) : null;
            try
            {
                await AppFixture.Tap(export.LoadStartDatePickerCommand);
            }
            finally
            {
                AbstractUserDialogs.Answer = null;
            }
            await AppFixture.Tap(export.SetFormatCommand, ExportFormat.PDF);
            await AppFixture.Tap(export.RequestExportCommand);
            Assert.Equal(("EXPORT TRANSACTIONS", true), (export.TitleText, export.ExportCompleted));
            // The confirmation message ends with the account's email address.
            Assert.EndsWith(AppFixture.Email, export.ExportConfirmationMessage);
            await Back(export);

            var budget = await Budget();
            await AppFixture.Tap(budget.ExpensesSelectedCommand);
            await AppFixture.Tap(budget.ExportCommand);
            export = _App.Next<ExportFinanceViewModel>();
            await AppFixture.Tap(export.SetFormatCommand, ExportFormat.CSV);
            await AppFixture.Tap(export.RequestExportCommand);
            Assert.Equal(("EXPORT BUDGET", true), (export.TitleText, export.ExportCompleted));
            await Back(export);

            // The two new exports, in request order: transactions first, then the budget.
            var exports = ApiServer.Store.GetExports().Skip(before).ToList();
            Assert.Equal(2, exports.Count);
            var (transactions, lines) = ((JObject)exports[0]["Request"], (JObject)exports[1]["Request"]);
            Assert.Equal(("Transactions", AppFixture.Email, ArtistID), ((string)exports[0]["Kind"], (string)exports[0]["Email"], (string)exports[0]["ArtistID"]));
            // Formats travel as numbers: PDF was chosen here and CSV for the budget, which reads
            // 0. The transactions request carries no item type and no end date, since neither was
            // set.
            Assert.Equal((2, JTokenType.Null, JTokenType.Null), ((int)transactions["Format"], transactions["ItemType"].Type, transactions["EndDate"].Type));
            Assert.StartsWith("2024-01-01", (string)transactions["StartDate"]);
            Assert.Equal(("Budget", 1, 2, 0), ((string)exports[1]["Kind"], (int)lines["ItemType"], (int)lines["BudgetPeriod"], (int)lines["Format"]));
        }

        [Fact]
        public async Task J42_SetsTheCurrentBalance()
        {
            await _App.Subscribed();
            await SetBalance("2500.75");
            await AppFixture.Synced();

            var overview = await Overview();
            // The overview formats the balance with a thousands separator.
            Assert.EndsWith("2,500.75", overview.CurrentBalance);
            // The newest balance on the server must carry the amount and today's date, and the
            // local model must hold the same ID.
            var stored = ApiServer.Store.GetArtistTree(ArtistID)["Finances"]["Balances"].Last();
            Assert.Equal((2500.75m, DateTime.Today), ((decimal)stored["Amount"], DateTimeOffset.Parse((string)stored["Date"]).Date));
            Assert.Contains(UserProfile.Instance.User.CurrentArtist.Finances.Balances, b => b.ID == (string)stored["ID"] && b.Amount == 2500.75m);
        }

        private static string LastMessage()
        {
            // The toast list is read while holding a lock on the list itself.
            lock (Android.Widget.Toast.Shown)
            {
                return Android.Widget.Toast.Shown.Last();
            }
        }

        [Fact]
        public async Task Mistakes_ShowTheAppsMessageAndSendNothing()
        {
            await _App.Subscribed();
            // The finances JSON and export count are snapshotted here. After every mistake and a
            // sync, both must be unchanged, proving nothing was sent.
            var (finances, exports) = (ApiServer.Store.GetArtistTree(ArtistID)["Finances"].ToString(), ApiServer.Store.GetExports().Count);

            await AppFixture.Tap((await Overview()).AddCommand);
            var add = _App.Next<AddFinanceItemViewModel>();
            add.Date = DateTime.Today;
            // A form with a date but no title or amount shows the message and stays the current
            // page.
            await AppFixture.Tap(add.AddCommand);
            Assert.Equal(("Looks like you forgot to enter the title and the amount", add), (LastMessage(), _App.Host.Current.ViewModel));
            await Back(add);
            // A non-numeric balance answer, checked only by the final snapshot.
            await SetBalance("lots");

            var budget = await Budget();
            await AppFixture.Tap(budget.AddCommand);
            var dialog = _App.Next<DialogAddBudgetViewModel>();
            // Clearing the dialog's default type makes the save fail with its message.
            dialog.Type = null;
            await AppFixture.Tap(dialog.SaveCommand);
            Assert.Equal("Looks like you forgot to enter the budget type", LastMessage());
            await AppFixture.Tap(dialog.CloseCommand);

            await AppFixture.Tap(budget.ExportCommand);
            var export = _App.Next<ExportFinanceViewModel>();
            // Requesting an export with no format chosen leaves ExportCompleted false.
            await AppFixture.Tap(export.RequestExportCommand);
            Assert.Equal(("Looks like you forgot to select the format", false), (LastMessage(), export.ExportCompleted));
            await Back(export);
            await AppFixture.Tap((await Overview()).ExportCommand);
            export = _App.Next<ExportFinanceViewModel>();
            (export.StartDate, export.EndDate) = (DateTime.Today, DateTime.Today.AddDays(-1));
            await AppFixture.Tap(export.SetFormatCommand, ExportFormat.Excel);
            await AppFixture.Tap(export.RequestExportCommand);
            Assert.Equal("The end date should be on or after the start date", LastMessage());
            await Back(export);

            await AppFixture.Synced();
            Assert.Equal((finances, exports), (ApiServer.Store.GetArtistTree(ArtistID)["Finances"].ToString(), ApiServer.Store.GetExports().Count));
        }

        [Fact]
        public async Task AnEditThatKeepsTheReceipt_KeepsItsOneReceipt()
        {
            await _App.Subscribed();
            var title = "Merch " + Guid.NewGuid().ToString("N");
            await AddItem(false, title, 90m, receipt: true);
            await AppFixture.Synced();
            var item = await Item(title);
            await AppFixture.Tap(item.EditCommand);
            var edit = _App.Next<AddFinanceItemViewModel>();
            edit.Amount = 95m;
            await AppFixture.Tap(edit.MainActionCommand);
            _App.Next<FinanceItemViewModel>();
            await AppFixture.Synced();
            // Editing only the amount leaves exactly one receipt ID on the server.
            Assert.Equal((95m, 1), ((decimal)Stored("Income", title)["Amount"], Stored("Income", title)["ReceiptIDs"].Count()));
            await Back(item);
        }

        [Fact]
        public async Task AnEditOfAnExpenseDeletedElsewhere_RemovesItWithTheAppsMessage()
        {
            await _App.Subscribed();
            var title = "Hire " + Guid.NewGuid().ToString("N");
            await AddItem(true, title, 30m);
            await AppFixture.Synced();
            // Another device of the same user deletes it.
            using (var http = new System.Net.Http.HttpClient { BaseAddress = new Uri(_App.Api.Urls.First() + ApiServer.BasePath + "/") })
            {
                // Logs in to the API with a password grant, then sends the Bearer token with a
                // direct delete, as another device would.
                var token = JObject.Parse(await (await http.PostAsync("Token", new System.Net.Http.StringContent(new JObject { ["Grant_Type"] = "password", ["Username"] = AppFixture.Email, ["Password"] = AppFixture.Password }.ToString(), System.Text.Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync());
                http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", (string)token["access_token"]);
                (await http.DeleteAsync($"Artists/{ArtistID}/Finances/Expenses/{(string)Stored("Expenses", title)["ID"]}")).EnsureSuccessStatusCode();
            }

            var item = await Item(title);
            await AppFixture.Tap(item.EditCommand);
            var edit = _App.Next<AddFinanceItemViewModel>();
            edit.Amount = 35m;
            // The edit is saved locally, and its sync meets the server-side deletion.
            await AppFixture.Tap(edit.MainActionCommand);
            await AppFixture.Synced();
            // The app reports the deletion in an alert and drops the expense locally, and the
            // server holds no such expense.
            var alert = _App.Next<AlertViewModel>();
            Assert.Contains("has already been deleted", alert.Message);
            Assert.DoesNotContain(UserProfile.Instance.User.CurrentArtist.Finances.Expenses, e => e.Title == title);
            Assert.Null(Stored("Expenses", title));
            // Closing the alert, then the item page, leaves the app on the overview.
            await Back(alert);
            await Back(_App.Next<FinanceItemViewModel>());
        }
    }
}
