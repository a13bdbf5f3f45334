/*
 * Stores an artist's finance records (expenses, income, balances, budget income and budget expense
 * lines, and the receipt IDs on expenses and income) inside the cached User, and later replays
 * each change to a REST server. The public Create, Edit and Delete methods call the base class
 * Save with an UpdateAction and a lambda that edits the matching list on the user. DoSync branches
 * on that same UpdateAction when a SyncItem comes back and calls the private Post, Put or Delete
 * variant. Items made offline carry a ClientID; when their create is replayed, AddCreatedID
 * records the server ID so later Put and Delete calls can find it in CreatedIDs. Reads take the
 * user from GetUser(ClientOrServer), except receipts, which are uploaded and fetched straight from
 * the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace Renvevik.App.Core.Repositories
{
    /// <summary>
    /// Serves callers through IFinanceRepository and, as an ISyncProvider, receives queued
    /// SyncItems through ShouldProcess and DoSync. The _RestClient, _SyncManager and _Messenger
    /// members used below are not declared in this class, so they come from BaseRepository.
    /// </summary>
    internal class FinanceRepository : BaseRepository, IFinanceRepository, ISyncProvider
    {
        /// <summary>
        /// Source of the User whose Artists hold every finance list read or edited here; it is also
        /// handed to Save and SyncComplete so they work on the same user.
        /// </summary>
        private IUserRepository _UserRepository;

        public FinanceRepository(IUserRepository userRepository)
        {
            _UserRepository = userRepository;
        }

        /// <summary>
        /// Appends the new expense through Save and returns whatever Save gives back. The server is
        /// not called here; the POST happens later, when DoSync replays the Create.
        /// </summary>
        public async Task<Expense> CreateExpense(string artistID, Expense expense)
        {
            try
            {
                expense = await Save(_UserRepository, artistID, UpdateAction.Create, (user, obj) =>
                {
                    // GetExpenseList uses First, so an artistID that matches none of the user's
                    // artists throws InvalidOperationException, and the catch below rethrows it
                    // unchanged.
                    var list = GetExpenseList(user, artistID);
                    list.Add(obj);
                }, expense);
                return expense;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Called only from DoSync's Create branch. The server's reply is deserialized and
        /// returned, and DoSync reads its ID to map the expense's ClientID to the server ID.
        /// </summary>
        private async Task<Expense> PostExpense(string artistID, Expense expense)
        {
            try
            {
                var content = await GetPostContent(expense);

                var responseContent = await _RestClient.Post(GetUrl($"/Artists/{artistID}/Finances/Expenses"), content);
                
                expense = await Deserialize<Expense>(responseContent);

                return expense;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The five list helpers all share the (User, string) shape so DoSync can pass them as
        /// delegates to SyncComplete. With the default null artistID, First matches only an artist
        /// whose ID is null and otherwise throws.
        /// </summary>
        private IList<Expense> GetExpenseList(User user, string artistID = null)
        {
            var artist = user.Artists.First(a => a.ID == artistID);
            return artist.Finances.Expenses;
        }

        /// <summary>
        /// Same lookup as GetExpenseList; returns the artist's Finances.Income list, which the
        /// income lambdas add to, replace in and remove from.
        /// </summary>
        private IList<IncomeItem> GetIncomeList(User user, string artistID = null)
        {
            var artist = user.Artists.First(a => a.ID == artistID);
            return artist.Finances.Income;
        }

        /// <summary>
        /// Same lookup; returns Finances.Balances, the list CreateBalanceItem keeps to one entry
        /// per calendar day.
        /// </summary>
        private IList<BalanceItem> GetBalanceList(User user, string artistID = null)
        {
            var artist = user.Artists.First(a => a.ID == artistID);
            return artist.Finances.Balances;
        }

        /// <summary>
        /// Same lookup, one level deeper: the budget's income lines live under Finances.Budget, so
        /// a null Budget makes this throw a NullReferenceException.
        /// </summary>
        private IList<BudgetIncomeItem> GetBudgetIncomeList(User user, string artistID = null)
        {
            var artist = user.Artists.First(a => a.ID == artistID);
            return artist.Finances.Budget.Income;
        }

        /// <summary>
        /// Mirror of GetBudgetIncomeList for Finances.Budget.Expenses, with the same null Budget
        /// case.
        /// </summary>
        private IList<BudgetExpenseItem> GetBudgetExpenseList(User user, string artistID = null)
        {
            var artist = user.Artists.First(a => a.ID == artistID);
            return artist.Finances.Budget.Expenses;
        }

        /// <summary>
        /// Same pattern as CreateExpense: the item is appended to the cached income list now and
        /// posted only when DoSync replays the Create.
        /// </summary>
        public async Task<IncomeItem> CreateIncomeItem(string artistID, IncomeItem incomeItem)
        {
            try
            {
                incomeItem = await Save(_UserRepository, artistID, UpdateAction.Create, (user, obj) =>
                {
                    var list = GetIncomeList(user, artistID);
                    list.Add(obj);
                }, incomeItem);
                return incomeItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Create-time POST for income, reached only from DoSync; the returned server copy supplies
        /// the ID recorded against the ClientID.
        /// </summary>
        private async Task<IncomeItem> PostIncomeItem(string artistID, IncomeItem incomeItem)
        {
            try
            {
                var content = await GetPostContent(incomeItem);

                var responseContent = await _RestClient.Post(GetUrl($"/Artists/{artistID}/Finances/Income"), content);

                incomeItem = await Deserialize<IncomeItem>(responseContent);

                return incomeItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the other creates, this one replaces any balance already recorded on the same
        /// calendar day instead of adding a second one.
        /// </summary>
        public async Task<BalanceItem> CreateBalanceItem(string artistID, BalanceItem balanceItem)
        {
            try
            {
                balanceItem = await Save(_UserRepository, artistID, UpdateAction.Create, (user, obj) =>
                {
                    var list = GetBalanceList(user, artistID);
                    // Remove any balance items with the same date (like muliple same date updates)
                    list.Remove(list.FirstOrDefault(b => b.Date.Date == obj.Date.Date));
                    list.Add(obj);
                }, balanceItem);
                return balanceItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Create-time POST for balances, reached only from DoSync. The server reply's ID becomes
        /// the mapping target for this item's ClientID.
        /// </summary>
        private async Task<BalanceItem> PostBalanceItem(string artistID, BalanceItem balanceItem)
        {
            try
            {
                var content = await GetPostContent(balanceItem);

                var responseContent = await _RestClient.Post(GetUrl($"/Artists/{artistID}/Finances/Balances"), content);

                balanceItem = await Deserialize<BalanceItem>(responseContent);

                return balanceItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same append-now, post-later pattern, applied to the budget income list under
        /// Finances.Budget.
        /// </summary>
        public async Task<BudgetIncomeItem> CreateBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem)
        {
            try
            {
                budgetIncomeItem = await Save(_UserRepository, artistID, UpdateAction.Create, (user, obj) =>
                {
                    var list = GetBudgetIncomeList(user, artistID);
                    list.Add(obj);
                }, budgetIncomeItem);
                return budgetIncomeItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Create-time POST to the budget income collection, reached only from DoSync's
        /// BudgetIncomeItem branch.
        /// </summary>
        private async Task<BudgetIncomeItem> PostBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem)
        {
            try
            {
                var content = await GetPostContent(budgetIncomeItem);

                var responseContent = await _RestClient.Post(GetUrl($"/Artists/{artistID}/Finances/Budget/Income"), content);

                budgetIncomeItem = await Deserialize<BudgetIncomeItem>(responseContent);

                return budgetIncomeItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same append-now, post-later pattern for budget expense lines.
        /// </summary>
        public async Task<BudgetExpenseItem> CreateBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem)
        {
            try
            {
                budgetExpenseItem = await Save(_UserRepository, artistID, UpdateAction.Create, (user, obj) =>
                {
                    var list = GetBudgetExpenseList(user, artistID);
                    list.Add(obj);
                }, budgetExpenseItem);
                return budgetExpenseItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Create-time POST to the budget expense collection, reached only from DoSync's
        /// BudgetExpenseItem branch.
        /// </summary>
        private async Task<BudgetExpenseItem> PostBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem)
        {
            try
            {
                var content = await GetPostContent(budgetExpenseItem);

                var responseContent = await _RestClient.Post(GetUrl($"/Artists/{artistID}/Finances/Budget/Expenses"), content);

                budgetExpenseItem = await Deserialize<BudgetExpenseItem>(responseContent);

                return budgetExpenseItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Public delete by a single ID string. If nothing matches, the method returns quietly with
        /// no Save and nothing queued. Otherwise the found expense is handed to Save with
        /// UpdateAction.Delete, and DoSync later sends the DELETE.
        /// </summary>
        public async Task DeleteExpense(string artistID, string expenseID)
        {
            try
            {
                var currentUser = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                // Equals receives expenseID for both arguments, the same lookup GetExpense uses,
                // so the caller may pass either the server ID or the ClientID.
                var expense = GetExpenseList(currentUser, artistID).FirstOrDefault(e => e.Equals(expenseID, expenseID));
                if (expense != null)
                {
                    expense = await Save(_UserRepository, artistID, UpdateAction.Delete, (user, obj) =>
                    {
                        var list = GetExpenseList(user, artistID);
                        // The lambda searches the list of the user that Save passes in, not
                        // currentUser, and uses both the ID and the ClientID of the item found
                        // above.
                        var match = list.FirstOrDefault(e => e.Equals(expense.ID, expense.ClientID));
                        list.Remove(match);
                    }, expense);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DoSync's Delete branch for expenses. An item that was created and deleted while offline
        /// has no ID of its own, so the ID is taken from the create mapping.
        /// </summary>
        private async Task DeleteExpense(string artistID, Expense expense)
        {
            try
            {
                // If not ID set, there must have been a create
                if (string.IsNullOrWhiteSpace(expense.ID))
                {
                    // This relies on the Create for the same ClientID having been replayed
                    // earlier, because DoSync's Create branch is where AddCreatedID fills
                    // CreatedIDs.
                    expense.ID = _SyncManager.CreatedIDs[expense.ClientID];
                }

                // A 404 from this call is swallowed below, so replaying a delete the server
                // already applied still counts as done and DoSync goes on to SyncComplete.
                await _RestClient.Delete(GetUrl($"/Artists/{artistID}/Finances/Expenses/{expense.ID}"));
            }
            catch (SimpleHttpResponseException rex)
            {
                // Ignore not found errors, item already deleted
                if (rex.StatusCode != HttpStatusCode.NotFound)
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Income counterpart of the public DeleteExpense: the lookup matches either the server ID
        /// or the ClientID, and a miss ends the call without queuing anything.
        /// </summary>
        public async Task DeleteIncomeItem(string artistID, string incomeID)
        {
            try
            {
                var currentUser = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                var incomeItem = GetIncomeList(currentUser, artistID).FirstOrDefault(i => i.Equals(incomeID, incomeID));
                if (incomeItem != null)
                {
                    incomeItem = await Save(_UserRepository, artistID, UpdateAction.Delete, (user, obj) =>
                    {
                        var list = GetIncomeList(user, artistID);
                        // Matches on the captured item's ID and ClientID inside the user that Save
                        // supplies.
                        var match = list.FirstOrDefault(i => i.Equals(incomeItem.ID, incomeItem.ClientID));
                        list.Remove(match);
                    }, incomeItem);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DoSync's Delete branch for income. The ID is filled from CreatedIDs when the item never
        /// had one, and a 404 is treated as already deleted.
        /// </summary>
        private async Task DeleteIncomeItem(string artistID, IncomeItem income)
        {
            try
            {
                // If not ID set, there must have been a create
                if (string.IsNullOrWhiteSpace(income.ID))
                {
                    // The mapping exists only if this item's queued Create was replayed first.
                    income.ID = _SyncManager.CreatedIDs[income.ClientID];
                }

                await _RestClient.Delete(GetUrl($"/Artists/{artistID}/Finances/Income/{income.ID}"));
            }
            catch (SimpleHttpResponseException rex)
            {
                // Ignore not found errors, item already deleted
                if (rex.StatusCode != HttpStatusCode.NotFound)
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Balance counterpart of the public deletes. An unknown balanceID does nothing and does
        /// not throw.
        /// </summary>
        public async Task DeleteBalanceItem(string artistID, string balanceID)
        {
            try
            {
                var currentUser = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                var balanceItem = GetBalanceList(currentUser, artistID).FirstOrDefault(b => b.Equals(balanceID, balanceID));
                if (balanceItem != null)
                {
                    balanceItem = await Save(_UserRepository, artistID, UpdateAction.Delete, (user, obj) =>
                    {
                        var list = GetBalanceList(user, artistID);
                        // Matches on the captured item's ID and ClientID, so an unsynced balance
                        // is found by its ClientID.
                        var match = list.FirstOrDefault(b => b.Equals(balanceItem.ID, balanceItem.ClientID));
                        list.Remove(match);
                    }, balanceItem);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DoSync's Delete branch for balances, with the same CreatedIDs fallback and 404 tolerance
        /// as the other replay deletes.
        /// </summary>
        private async Task DeleteBalanceItem(string artistID, BalanceItem balanceItem)
        {
            try
            {
                // If not ID set, there must have been a create
                if (string.IsNullOrWhiteSpace(balanceItem.ID))
                {
                    // Filled from the create mapping, so this depends on the balance's Create
                    // having synced before this Delete.
                    balanceItem.ID = _SyncManager.CreatedIDs[balanceItem.ClientID];
                }

                await _RestClient.Delete(GetUrl($"/Artists/{artistID}/Finances/Balances/{balanceItem.ID}"));
            }
            catch (SimpleHttpResponseException rex)
            {
                // Ignore not found errors, item already deleted
                if (rex.StatusCode != HttpStatusCode.NotFound)
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Budget income counterpart of the public deletes. It looks the item up in
        /// Finances.Budget.Income and queues nothing when the lookup misses.
        /// </summary>
        public async Task DeleteBudgetIncomeItem(string artistID, string budgetIncomeID)
        {
            try
            {
                var currentUser = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                var budgetIncomeItem = GetBudgetIncomeList(currentUser, artistID).FirstOrDefault(b => b.Equals(budgetIncomeID, budgetIncomeID));
                if (budgetIncomeItem != null)
                {
                    budgetIncomeItem = await Save(_UserRepository, artistID, UpdateAction.Delete, (user, obj) =>
                    {
                        var list = GetBudgetIncomeList(user, artistID);
                        // The match uses both identifiers of the item found above.
                        var match = list.FirstOrDefault(b => b.Equals(budgetIncomeItem.ID, budgetIncomeItem.ClientID));
                        list.Remove(match);
                    }, budgetIncomeItem);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DoSync's Delete branch for budget income lines, with the same CreatedIDs fallback and
        /// 404 tolerance as the other replay deletes.
        /// </summary>
        private async Task DeleteBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem)
        {
            try
            {
                // If not ID set, there must have been a create
                if (string.IsNullOrWhiteSpace(budgetIncomeItem.ID))
                {
                    // Depends on the budget income line's Create having been replayed first.
                    budgetIncomeItem.ID = _SyncManager.CreatedIDs[budgetIncomeItem.ClientID];
                }

                await _RestClient.Delete(GetUrl($"/Artists/{artistID}/Finances/Budget/Income/{budgetIncomeItem.ID}"));
            }
            catch (SimpleHttpResponseException rex)
            {
                // Ignore not found errors, item already deleted
                if (rex.StatusCode != HttpStatusCode.NotFound)
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Budget expense counterpart of the public deletes. It looks the item up in
        /// Finances.Budget.Expenses and queues nothing when the lookup misses.
        /// </summary>
        public async Task DeleteBudgetExpenseItem(string artistID, string budgetExpenseID)
        {
            try
            {
                var currentUser = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                var budgetExpenseItem = GetBudgetExpenseList(currentUser, artistID).FirstOrDefault(b => b.Equals(budgetExpenseID, budgetExpenseID));
                if (budgetExpenseItem != null)
                {
                    budgetExpenseItem = await Save(_UserRepository, artistID, UpdateAction.Delete, (user, obj) =>
                    {
                        var list = GetBudgetExpenseList(user, artistID);
                        // The match uses both identifiers of the item found above.
                        var match = list.FirstOrDefault(b => b.Equals(budgetExpenseItem.ID, budgetExpenseItem.ClientID));
                        list.Remove(match);
                    }, budgetExpenseItem);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DoSync's Delete branch for budget expense lines, with the same CreatedIDs fallback and
        /// 404 tolerance as the other replay deletes.
        /// </summary>
        private async Task DeleteBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem)
        {
            try
            {
                // If not ID set, there must have been a create
                if (string.IsNullOrWhiteSpace(budgetExpenseItem.ID))
                {
                    // Depends on the budget expense line's Create having been replayed first.
                    budgetExpenseItem.ID = _SyncManager.CreatedIDs[budgetExpenseItem.ClientID];
                }

                await _RestClient.Delete(GetUrl($"/Artists/{artistID}/Finances/Budget/Expenses/{budgetExpenseItem.ID}"));
            }
            catch (SimpleHttpResponseException rex)
            {
                // Ignore not found errors, item already deleted
                if (rex.StatusCode != HttpStatusCode.NotFound)
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Detaches a receipt from the cached finances and queues a File carrying only the receipt
        /// ID. When that File comes back through DoSync, it takes the File branch, which sends the
        /// DELETE.
        /// </summary>
        public async Task DeleteReceipt(string artistID, string receiptID)
        {
            try
            {
                var file = new Renvevik.App.Core.Models.File() { ID = receiptID };
                if (file != null)
                {
                    // The lambda searches expenses first and looks at income only if no expense
                    // holds the receipt. Only the first holder found loses the ID, and if neither
                    // list holds it, the user is left unchanged but the File is still passed to
                    // Save.
                    file = await Save(_UserRepository, artistID, UpdateAction.Delete, (user, obj) =>
                    {
                        var expenseList = GetExpenseList(user, artistID);
                        var expense = expenseList.FirstOrDefault(e => e.ReceiptIDs.Contains(receiptID));
                        if (expense != null)
                        {
                            expense.ReceiptIDs.Remove(receiptID);
                        }
                        else
                        {
                            var incomeList = GetIncomeList(user, artistID);
                            var income = incomeList.FirstOrDefault(i => i.ReceiptIDs.Contains(receiptID));
                            if (income != null)
                            {
                                income.ReceiptIDs.Remove(receiptID);
                            }
                        }
                    }, file);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the receipt DELETE during sync. Unlike the other replay deletes, file.ID is used
        /// as given, with no CreatedIDs lookup.
        /// </summary>
        private async Task DeleteReceipt(string artistID, Renvevik.App.Core.Models.File file)
        {
            try
            {
                await _RestClient.Delete(GetUrl($"/Artists/{artistID}/Finances/Receipts/{file.ID}"));
            }
            catch (SimpleHttpResponseException rex)
            {
                // Ignore not found errors, item already deleted
                if (rex.StatusCode != HttpStatusCode.NotFound)
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null when nothing matches. An unknown artistID throws instead, because
        /// GetExpenseList uses First.
        /// </summary>
        public async Task<Expense> GetExpense(string artistID, string expenseID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                // Matches the server ID or the client ID, so items still waiting for their create
                // to sync are found too.
                return GetExpenseList(user, artistID).FirstOrDefault(e => e.Equals(expenseID, expenseID));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike every other getter here, any failure, including a failed GetUser or an unknown
        /// artistID, is swallowed and an empty list is returned.
        /// </summary>
        public async Task<IList<Expense>> GetExpenses(string artistID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                return GetExpenseList(user, artistID);
            }
            catch (Exception)
            {
                return new List<Expense>();
            }
        }

        /// <summary>
        /// Returns the whole Finances object of the artist. First throws when the artistID is
        /// unknown, and the catch rethrows it.
        /// </summary>
        public async Task<Finances> GetFinances(string artistID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                var finances = user.Artists.First(a => a.ID == artistID).Finances;
                return finances;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the artist's income list from the user fetched with ClientOrServer; an unknown
        /// artist throws.
        /// </summary>
        public async Task<IList<IncomeItem>> GetIncome(string artistID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                return GetIncomeList(user, artistID);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up by either identifier, the same as GetExpense, and returns null on a miss.
        /// </summary>
        public async Task<IncomeItem> GetIncomeItem(string artistID, string incomeID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                return GetIncomeList(user, artistID).FirstOrDefault(i => i.Equals(incomeID, incomeID));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null when no balance matches balanceID as either its ID or its ClientID.
        /// </summary>
        public async Task<BalanceItem> GetBalanceItem(string artistID, string balanceID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                return GetBalanceList(user, artistID).FirstOrDefault(b => b.Equals(balanceID, balanceID));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the artist's balance list, which holds at most one entry per day when entries
        /// are added through CreateBalanceItem.
        /// </summary>
        public async Task<IList<BalanceItem>> GetBalances(string artistID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                return GetBalanceList(user, artistID);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads straight from the server, bypassing the cached user, so it needs the server
        /// reachable and throws on any HTTP or deserialization failure.
        /// </summary>
        public async Task<Renvevik.App.Core.Models.File> GetReceipt(string artistID, string receiptID)
        {
            try
            {
                var responseContent = await _RestClient.Get(GetUrl($"/Artists/{artistID}/Finances/Receipts/{receiptID}"));
                var file = await Deserialize<Renvevik.App.Core.Models.File>(responseContent);
                return file;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces the cached expense in place and queues an Update; the PUT happens later in
        /// PutExpense.
        /// </summary>
        public async Task<Expense> EditExpense(string artistID, Expense expense)
        {
            try
            {
                expense = await Save(_UserRepository, artistID, UpdateAction.Update, (user, obj) =>
                {
                    var list = GetExpenseList(user, artistID);
                    var match = list.FirstOrDefault(e => e.Equals(expense.ID, expense.ClientID));
                    // Assigning through IndexOf keeps the edited item at the position the old one
                    // held, rather than moving it to the end.
                    list[list.IndexOf(match)] = obj;
                }, expense);
                return expense;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update replay for expenses. It returns a tuple instead of throwing for 409 and 404, so
        /// DoSync can refresh the cache and notify listeners: Success carries the server's reply,
        /// Conflict carries the server's current copy taken from the error body, and NotFound
        /// carries null.
        /// </summary>
        private async Task<Tuple<Expense, SyncStatus>> PutExpense(string artistID, Expense expense)
        {
            try
            {
                // If not ID set, there must have been a create
                if (string.IsNullOrWhiteSpace(expense.ID))
                {
                    // An update queued after an offline create has no ID yet; the server ID comes
                    // from the mapping AddCreatedID stored when that create synced.
                    expense.ID = _SyncManager.CreatedIDs[expense.ClientID];
                }

                var content = await GetPostContent(expense);

                var responseContent = await _RestClient.Put(GetUrl($"/Artists/{artistID}/Finances/Expenses/{expense.ID}"), content);

                expense = await Deserialize<Expense>(responseContent);

                return new Tuple<Expense, SyncStatus>(expense, SyncStatus.Success);
            }
            catch (SimpleHttpResponseException rex)
            {
                if (rex.StatusCode == HttpStatusCode.Conflict)
                {
                    // Conflict (everyone can see, post the error and return the server object to the caller)
                    PublishSyncConflictError("Expense", await GetIdentifier(expense, artistID));

                    // On a 409 the response body is read as the server's version, and that version
                    // goes back to DoSync and SyncComplete in place of the local edit.
                    var existingExpense = await Deserialize<Expense>(rex.Content);

                    return new Tuple<Expense, SyncStatus>(existingExpense, SyncStatus.Conflict);
                }
                else if (rex.StatusCode == HttpStatusCode.NotFound)
                {
                    // Item not found (everyone can see, post the error and return no object to the caller)
                    PublishSyncNotFoundError("Expense", await GetIdentifier(expense, artistID));
                    return new Tuple<Expense, SyncStatus>(null, SyncStatus.NotFound);
                }
                else
                {
                    // Other, throw
                    throw;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the label shown in conflict and not-found errors. For example, with a type name
        /// T, Title "Train", symbol "$" and Amount 40, the result is "T : Train ($40)". Only
        /// Breakdown[0]'s type is used, so the expense needs at least one Breakdown entry. The
        /// label is built inside PutExpense's catch, so an exception here replaces the HTTP error.
        /// </summary>
        private async Task<string> GetIdentifier(Expense expense, string artistID)
        {
            var currencySymbol = await GetDefaultCurrencySymbol(artistID);
            
            return $"{Utility.GetExpenseTypeName(expense.Breakdown[0].Type)} : {expense.Title} ({currencySymbol}{expense.Amount})";
        }

        /// <summary>
        /// Income counterpart of EditExpense: replaces the cached item at its existing index and
        /// queues an Update.
        /// </summary>
        public async Task<IncomeItem> EditIncomeItem(string artistID, IncomeItem incomeItem)
        {
            try
            {
                incomeItem = await Save(_UserRepository, artistID, UpdateAction.Update, (user, obj) =>
                {
                    var list = GetIncomeList(user, artistID);
                    var match = list.FirstOrDefault(i => i.Equals(incomeItem.ID, incomeItem.ClientID));
                    list[list.IndexOf(match)] = obj;
                }, incomeItem);
                return incomeItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Update replay for income, with the same tuple outcomes as PutExpense: the server reply,
        /// the server copy from a 409 body, or null on 404. Any other HTTP status is rethrown.
        /// </summary>
        private async Task<Tuple<IncomeItem, SyncStatus>> PutIncomeItem(string artistID, IncomeItem incomeItem)
        {
            try
            {
                // If not ID set, there must have been a create
                if (string.IsNullOrWhiteSpace(incomeItem.ID))
                {
                    // Uses the create mapping when the income item was made offline and has not
                    // yet received its server ID.
                    incomeItem.ID = _SyncManager.CreatedIDs[incomeItem.ClientID];
                }

                var content = await GetPostContent(incomeItem);

                var responseContent = await _RestClient.Put(GetUrl($"/Artists/{artistID}/Finances/Income/{incomeItem.ID}"), content);

                incomeItem = await Deserialize<IncomeItem>(responseContent);

                return new Tuple<IncomeItem, SyncStatus>(incomeItem, SyncStatus.Success);
            }
            catch (SimpleHttpResponseException rex)
            {
                if (rex.StatusCode == HttpStatusCode.Conflict)
                {
                    // Conflict (everyone can see, post the error and return the server object to the caller)
                    PublishSyncConflictError("Income", await GetIdentifier(incomeItem, artistID));

                    // The 409 body is taken as the server's current income item and returned as
                    // the Conflict result.
                    var existingIncome = await Deserialize<IncomeItem>(rex.Content);

                    return new Tuple<IncomeItem, SyncStatus>(existingIncome, SyncStatus.Conflict);
                }
                else if (rex.StatusCode == HttpStatusCode.NotFound)
                {
                    // Item not found (everyone can see, post the error and return no object to the caller)
                    PublishSyncNotFoundError("Income", await GetIdentifier(incomeItem, artistID));
                    return new Tuple<IncomeItem, SyncStatus>(null, SyncStatus.NotFound);
                }
                else
                {
                    // Other, throw
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Conflict label for income, in the form "type name : Title (symbol Amount)". Unlike the
        /// expense label, the type comes straight from incomeItem.Type.
        /// </summary>
        private async Task<string> GetIdentifier(IncomeItem incomeItem, string artistID)
        {
            var currencySymbol = await GetDefaultCurrencySymbol(artistID);

            return $"{Utility.GetIncomeTypeName(incomeItem.Type)} : {incomeItem.Title} ({currencySymbol}{incomeItem.Amount})";
        }

        /// <summary>
        /// Balance counterpart of EditExpense; the index assignment keeps the balance's position in
        /// the list.
        /// </summary>
        public async Task<BalanceItem> EditBalanceItem(string artistID, BalanceItem balanceItem)
        {
            try
            {
                balanceItem = await Save(_UserRepository, artistID, UpdateAction.Update, (user, obj) =>
                {
                    var list = GetBalanceList(user, artistID);
                    var match = list.FirstOrDefault(b => b.Equals(balanceItem.ID, balanceItem.ClientID));
                    list[list.IndexOf(match)] = obj;
                }, balanceItem);
                return balanceItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Update replay for balances, with the same tuple outcomes as the other Put methods.
        /// </summary>
        private async Task<Tuple<BalanceItem, SyncStatus>> PutBalanceItem(string artistID, BalanceItem balanceItem)
        {
            try
            {
                // If not ID set, there must have been a create
                if (string.IsNullOrWhiteSpace(balanceItem.ID))
                {
                    // Uses the create mapping when the balance was made offline and has not yet
                    // received its server ID.
                    balanceItem.ID = _SyncManager.CreatedIDs[balanceItem.ClientID];
                }

                var content = await GetPostContent(balanceItem);

                var responseContent = await _RestClient.Put(GetUrl($"/Artists/{artistID}/Finances/Balances/{balanceItem.ID}"), content);

                balanceItem = await Deserialize<BalanceItem>(responseContent);

                return new Tuple<BalanceItem, SyncStatus>(balanceItem, SyncStatus.Success);
            }
            catch (SimpleHttpResponseException rex)
            {
                if (rex.StatusCode == HttpStatusCode.Conflict)
                {
                    // Conflict (everyone can see, post the error and return the server object to the caller)
                    PublishSyncConflictError("Balance", await GetIdentifier(balanceItem, artistID));

                    // The 409 body becomes the balance returned as the Conflict result.
                    var existingBalance = await Deserialize<BalanceItem>(rex.Content);

                    return new Tuple<BalanceItem, SyncStatus>(existingBalance, SyncStatus.Conflict);
                }
                else if (rex.StatusCode == HttpStatusCode.NotFound)
                {
                    // Item not found (everyone can see, post the error and return no object to the caller)
                    PublishSyncNotFoundError("Balance", await GetIdentifier(balanceItem, artistID));
                    return new Tuple<BalanceItem, SyncStatus>(null, SyncStatus.NotFound);
                }
                else
                {
                    // Other, throw
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Balance label made of the date and the amount only. "d" is the current culture's short
        /// date pattern, so 3 March 2021 shows as 3/3/2021 under en-US, and the label then reads
        /// "3/3/2021 : $250" for symbol "$" and Amount 250.
        /// </summary>
        private async Task<string> GetIdentifier(BalanceItem balanceItem, string artistID)
        {
            var currencySymbol = await GetDefaultCurrencySymbol(artistID);

            return $"{balanceItem.Date.ToString("d")} : {currencySymbol}{balanceItem.Amount}";
        }

        /// <summary>
        /// Budget income counterpart of EditExpense: in-place replacement in
        /// Finances.Budget.Income, then an Update is queued.
        /// </summary>
        public async Task<BudgetIncomeItem> EditBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem)
        {
            try
            {
                budgetIncomeItem = await Save(_UserRepository, artistID, UpdateAction.Update, (user, obj) =>
                {
                    var list = GetBudgetIncomeList(user, artistID);
                    var match = list.FirstOrDefault(b => b.Equals(budgetIncomeItem.ID, budgetIncomeItem.ClientID));
                    list[list.IndexOf(match)] = obj;
                }, budgetIncomeItem);
                return budgetIncomeItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Update replay for budget income lines, returning Success, Conflict with the server copy,
        /// or NotFound with null.
        /// </summary>
        private async Task<Tuple<BudgetIncomeItem, SyncStatus>> PutBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem)
        {
            try
            {
                // If not ID set, there must have been a create
                if (string.IsNullOrWhiteSpace(budgetIncomeItem.ID))
                {
                    // Uses the create mapping when the budget income line was made offline and has
                    // not yet received its server ID.
                    budgetIncomeItem.ID = _SyncManager.CreatedIDs[budgetIncomeItem.ClientID];
                }

                var content = await GetPostContent(budgetIncomeItem);

                var responseContent = await _RestClient.Put(GetUrl($"/Artists/{artistID}/Finances/Budget/Income/{budgetIncomeItem.ID}"), content);

                budgetIncomeItem = await Deserialize<BudgetIncomeItem>(responseContent);

                return new Tuple<BudgetIncomeItem, SyncStatus>(budgetIncomeItem, SyncStatus.Success);
            }
            catch (SimpleHttpResponseException rex)
            {
                if (rex.StatusCode == HttpStatusCode.Conflict)
                {
                    // Conflict (everyone can see, post the error and return the server object to the caller)
                    PublishSyncConflictError("Income Budget", await GetIdentifier(budgetIncomeItem, artistID));

                    // The 409 body becomes the budget income line returned as the Conflict result.
                    var existingBudgetIncomeItem = await Deserialize<BudgetIncomeItem>(rex.Content);

                    return new Tuple<BudgetIncomeItem, SyncStatus>(existingBudgetIncomeItem, SyncStatus.Conflict);
                }
                else if (rex.StatusCode == HttpStatusCode.NotFound)
                {
                    // Item not found (everyone can see, post the error and return no object to the caller)
                    PublishSyncNotFoundError("Income Budget", await GetIdentifier(budgetIncomeItem, artistID));
                    return new Tuple<BudgetIncomeItem, SyncStatus>(null, SyncStatus.NotFound);
                }
                else
                {
                    // Other, throw
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Budget lines have no title, so the label is just the income type name and the amount
        /// with the currency symbol.
        /// </summary>
        private async Task<string> GetIdentifier(BudgetIncomeItem budgetIncomeItem, string artistID)
        {
            var currencySymbol = await GetDefaultCurrencySymbol(artistID);

            return $"{Utility.GetIncomeTypeName(budgetIncomeItem.Type)} : {currencySymbol}{budgetIncomeItem.Amount}";
        }

        /// <summary>
        /// Budget expense counterpart of EditExpense: in-place replacement in
        /// Finances.Budget.Expenses, then an Update is queued.
        /// </summary>
        public async Task<BudgetExpenseItem> EditBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem)
        {
            try
            {
                budgetExpenseItem = await Save(_UserRepository, artistID, UpdateAction.Update, (user, obj) =>
                {
                    var list = GetBudgetExpenseList(user, artistID);
                    var match = list.FirstOrDefault(b => b.Equals(budgetExpenseItem.ID, budgetExpenseItem.ClientID));
                    list[list.IndexOf(match)] = obj;
                }, budgetExpenseItem);
                return budgetExpenseItem;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Update replay for budget expense lines, with the same tuple outcomes and rethrow of
        /// other HTTP errors as the other Put methods.
        /// </summary>
        public async Task<Tuple<BudgetExpenseItem, SyncStatus>> PutBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem)
        {
            try
            {
                // If not ID set, there must have been a create
                if (string.IsNullOrWhiteSpace(budgetExpenseItem.ID))
                {
                    // Uses the create mapping when the budget expense line was made offline and
                    // has not yet received its server ID.
                    budgetExpenseItem.ID = _SyncManager.CreatedIDs[budgetExpenseItem.ClientID];
                }

                var content = await GetPostContent(budgetExpenseItem);

                var responseContent = await _RestClient.Put(GetUrl($"/Artists/{artistID}/Finances/Budget/Expenses/{budgetExpenseItem.ID}"), content);

                budgetExpenseItem = await Deserialize<BudgetExpenseItem>(responseContent);

                return new Tuple<BudgetExpenseItem, SyncStatus>(budgetExpenseItem, SyncStatus.Success);
            }
            catch (SimpleHttpResponseException rex)
            {
                if (rex.StatusCode == HttpStatusCode.Conflict)
                {
                    // Conflict (everyone can see, post the error and return the server object to the caller)
                    PublishSyncConflictError("Expense Budget", await GetIdentifier(budgetExpenseItem, artistID));

                    // The 409 body becomes the budget expense line returned as the Conflict
                    // result.
                    var existingBudgetExpenseItem = await Deserialize<BudgetExpenseItem>(rex.Content);

                    return new Tuple<BudgetExpenseItem, SyncStatus>(existingBudgetExpenseItem, SyncStatus.Conflict);
                }
                else if (rex.StatusCode == HttpStatusCode.NotFound)
                {
                    // Item not found (everyone can see, post the error and return no object to the caller)
                    PublishSyncNotFoundError("Expense Budget", await GetIdentifier(budgetExpenseItem, artistID));
                    return new Tuple<BudgetExpenseItem, SyncStatus>(null, SyncStatus.NotFound);
                }
                else
                {
                    // Other, throw
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Used only to build the error labels. It fetches the user again and resolves
        /// ICurrencyRepository from the MvvmCross IoC container on each call, then finds the
        /// currency whose ID is the artist's DefaultCurrencyID.
        /// </summary>
        private async Task<string> GetDefaultCurrencySymbol(string artistID)
        {
            var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
            var currencyRepository = Mvx.IoCProvider.Resolve<ICurrencyRepository>();
            // Both First calls throw when nothing matches: one for an unknown artist, the other
            // for a default currency missing from GetCurrencies.
            var currencySymbol = (await currencyRepository.GetCurrencies()).First(c => c.ID == user.Artists.First(a => a.ID == artistID).DefaultCurrencyID).Symbol;
            return currencySymbol;
        }

        /// <summary>
        /// Budget expense label: the expense type name, then the symbol and amount, with no title.
        /// </summary>
        private async Task<string> GetIdentifier(BudgetExpenseItem budgetExpenseItem, string artistID)
        {
            var currencySymbol = await GetDefaultCurrencySymbol(artistID);

            return $"{Utility.GetExpenseTypeName(budgetExpenseItem.Type)} : {currencySymbol}{budgetExpenseItem.Amount}";
        }

        /// <summary>
        /// Uploads a receipt immediately rather than through Save and the sync queue, so it needs
        /// the server reachable. There is no try/catch, so any failure reaches the caller directly.
        /// The File returned is the server's record of the upload.
        /// </summary>
        public async Task<Renvevik.App.Core.Models.File> UploadReceipt(string artistID, string filename, string dataString, string description)
        {
            // The anonymous object's property names, filename, dataString and description, are the
            // member names handed to GetPostContent for the request body.
            var postContent = new { filename, dataString, description };

            var content = await GetPostContent(postContent);

            var responseContent = await _RestClient.Post(GetUrl($"/Artists/{artistID}/Finances/Receipts"), content);

            var file = await Deserialize<Renvevik.App.Core.Models.File>(responseContent);

            return file;
        }

        /// <summary>
        /// Returns null when no budget income line matches budgetIncomeID as either identifier.
        /// </summary>
        public async Task<BudgetIncomeItem> GetBudgetIncomeItem(string artistID, string budgetIncomeID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                return GetBudgetIncomeList(user, artistID).FirstOrDefault(b => b.Equals(budgetIncomeID, budgetIncomeID));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null when no budget expense line matches budgetExpenseID as either identifier.
        /// </summary>
        public async Task<BudgetExpenseItem> GetBudgetExpenseItem(string artistID, string budgetExpenseID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                return GetBudgetExpenseList(user, artistID).FirstOrDefault(b => b.Equals(budgetExpenseID, budgetExpenseID));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the artist's Budget object from the cached user; an unknown artistID throws from
        /// First.
        /// </summary>
        public async Task<Budget> GetBudget(string artistID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                var budget = user.Artists.First(a => a.ID == artistID).Finances.Budget;
                return budget;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Posts the export request immediately and ignores the response body; only a thrown error
        /// signals failure.
        /// </summary>
        public async Task ExportTransactions(string artistID, FinanceExportTransactionsModel export)
        {
            try
            {
                var content = await GetPostContent(export);

                var responseContent = await _RestClient.Post(GetUrl($"/Artists/{artistID}/Finances/Export/Transactions"), content);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same as ExportTransactions, sent to the budget export route; the response body is again
        /// ignored.
        /// </summary>
        public async Task ExportBudget(string artistID, FinanceExportBudgetModel export)
        {
            try
            {
                var content = await GetPostContent(export);

                var responseContent = await _RestClient.Post(GetUrl($"/Artists/{artistID}/Finances/Export/Budget"), content);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Replays one queued change against the server, then updates the cached copy through
        /// SyncComplete. Create records the server ID against the ClientID so later queued updates
        /// and deletes for an item made offline can find it. Only IncomeItem, Expense,
        /// BudgetIncomeItem, BudgetExpenseItem and BalanceItem are handled here, and a File, which is
        /// only ever queued as a receipt delete; any other item type falls through and nothing is
        /// done.
        /// </summary>
        public async Task DoSync(SyncItem syncItem)
        {
            if (syncItem.ItemType == typeof(IncomeItem))
            {
                // GetObject turns the SyncItem's stored payload back into the queued income item,
                // and that item is the old value handed to SyncComplete.
                var incomeItem = GetObject<IncomeItem>(syncItem);
                IncomeItem newIncomeItem = null;
                // Starts as Success and changes only in the Update branch, so Create and Delete
                // never publish a message below.
                var syncStatus = SyncStatus.Success;
                if (syncItem.UpdateAction == UpdateAction.Create)
                {
                    newIncomeItem = await PostIncomeItem(syncItem.ArtistID, incomeItem);
                    // Must run right after the POST succeeds, so that Update and Delete items for
                    // this ClientID still waiting in the queue can find the server ID.
                    await _SyncManager.AddCreatedID(incomeItem.ClientID, newIncomeItem.ID);
                }
                else if (syncItem.UpdateAction == UpdateAction.Update)
                {
                    var putResult = await PutIncomeItem(syncItem.ArtistID, incomeItem);
                    newIncomeItem = putResult.Item1;
                    syncStatus = putResult.Item2;
                }
                else if (syncItem.UpdateAction == UpdateAction.Delete)
                {
                    // Delete leaves newIncomeItem null, as does a NotFound update, so SyncComplete
                    // receives null as the new value in both cases.
                    await DeleteIncomeItem(syncItem.ArtistID, incomeItem);
                }
                // SyncComplete receives the queued item, the server's version or null, and
                // GetIncomeList, so it can locate the item in the user's income list.
                await SyncComplete<IncomeItem>(_UserRepository, syncItem, incomeItem, newIncomeItem, GetIncomeList);
                
                // Publish sync message if required
                if (syncStatus != SyncStatus.Success)
                {
                    if (syncStatus == SyncStatus.Conflict)
                    {
                        // On a conflict, listeners are told both the ClientID and the new server
                        // ID. newIncomeItem is not null here, because a Conflict result always
                        // carries the deserialized server copy.
                        _Messenger.Publish(new IncomeItemUpdatedMessage(this)
                        {
                            ClientID = incomeItem.ClientID,
                            ID = newIncomeItem.ID
                        });
                    }
                    else if (syncStatus == SyncStatus.NotFound)
                    {
                        // A not-found update has no server item, so the message is sent with no
                        // IDs.
                        _Messenger.Publish(new IncomeItemUpdatedMessage(this));
                    }
                }
            }
            else if (syncItem.ItemType == typeof(Expense))
            {
                // Expense replay follows the same steps as income: post and map IDs on Create, put
                // on Update, delete on Delete, then SyncComplete and an optional message.
                var expense = GetObject<Expense>(syncItem);
                Expense newExpense = null;
                var syncStatus = SyncStatus.Success;
                if (syncItem.UpdateAction == UpdateAction.Create)
                {
                    newExpense = await PostExpense(syncItem.ArtistID, expense);
                    // Records ClientID to server ID, so later queued edits or deletes of this
                    // expense resolve in PutExpense and the private DeleteExpense.
                    await _SyncManager.AddCreatedID(expense.ClientID, newExpense.ID);
                }
                else if (syncItem.UpdateAction == UpdateAction.Update)
                {
                    var putResult = await PutExpense(syncItem.ArtistID, expense);
                    newExpense = putResult.Item1;
                    syncStatus = putResult.Item2;
                }
                else if (syncItem.UpdateAction == UpdateAction.Delete)
                {
                    await DeleteExpense(syncItem.ArtistID, expense);
                }
                // Runs after every action, including a 404 delete that was swallowed, so the
                // cached expense list is always reconciled once the server call returns.
                await SyncComplete<Expense>(_UserRepository, syncItem, expense, newExpense, GetExpenseList);

                // Publish sync message if required
                if (syncStatus != SyncStatus.Success)
                {
                    if (syncStatus == SyncStatus.Conflict)
                    {
                        // A conflict message carries the ClientID and the server ID so a listener
                        // can match the expense it is showing.
                        _Messenger.Publish(new ExpenseItemUpdatedMessage(this)
                        {
                            ClientID = expense.ClientID,
                            ID = newExpense.ID
                        });
                    }
                    else if (syncStatus == SyncStatus.NotFound)
                    {
                        _Messenger.Publish(new ExpenseItemUpdatedMessage(this));
                    }
                }
            }
            else if (syncItem.ItemType == typeof(BudgetIncomeItem))
            {
                // Budget income lines follow the income pattern, but their messages are
                // BudgetItemUpdatedMessage, the same type budget expense lines publish.
                var budgetIncomeItem = GetObject<BudgetIncomeItem>(syncItem);
                BudgetIncomeItem newBudgetIncomeItem = null;
                var syncStatus = SyncStatus.Success;
                if (syncItem.UpdateAction == UpdateAction.Create)
                {
                    newBudgetIncomeItem = await PostBudgetIncomeItem(syncItem.ArtistID, budgetIncomeItem);
                    // Maps the budget income line's ClientID to the server ID returned by the
                    // POST.
                    await _SyncManager.AddCreatedID(budgetIncomeItem.ClientID, newBudgetIncomeItem.ID);
                }
                else if (syncItem.UpdateAction == UpdateAction.Update)
                {
                    var putResult = await PutBudgetIncomeItem(syncItem.ArtistID, budgetIncomeItem);
                    newBudgetIncomeItem = putResult.Item1;
                    syncStatus = putResult.Item2;
                }
                else if (syncItem.UpdateAction == UpdateAction.Delete)
                {
                    await DeleteBudgetIncomeItem(syncItem.ArtistID, budgetIncomeItem);
                }
                // Reconciles the budget income list with the server result through
                // GetBudgetIncomeList.
                await SyncComplete<BudgetIncomeItem>(_UserRepository, syncItem, budgetIncomeItem, newBudgetIncomeItem, GetBudgetIncomeList);

                // Publish sync message if required
                if (syncStatus != SyncStatus.Success)
                {
                    if (syncStatus == SyncStatus.Conflict)
                    {
                        _Messenger.Publish(new BudgetItemUpdatedMessage(this)
                        {
                            ClientID = budgetIncomeItem.ClientID,
                            ID = newBudgetIncomeItem.ID
                        });
                    }
                    else if (syncStatus == SyncStatus.NotFound)
                    {
                        _Messenger.Publish(new BudgetItemUpdatedMessage(this));
                    }
                }
            }
            else if (syncItem.ItemType == typeof(BudgetExpenseItem))
            {
                // Budget expense lines use the same replay steps and share
                // BudgetItemUpdatedMessage with budget income.
                var budgetExpenseItem = GetObject<BudgetExpenseItem>(syncItem);
                BudgetExpenseItem newBudgetExpenseItem = null;
                var syncStatus = SyncStatus.Success;
                if (syncItem.UpdateAction == UpdateAction.Create)
                {
                    newBudgetExpenseItem = await PostBudgetExpenseItem(syncItem.ArtistID, budgetExpenseItem);
                    // Maps the budget expense line's ClientID to the server ID returned by the
                    // POST.
                    await _SyncManager.AddCreatedID(budgetExpenseItem.ClientID, newBudgetExpenseItem.ID);
                }
                else if (syncItem.UpdateAction == UpdateAction.Update)
                {
                    var putResult = await PutBudgetExpenseItem(syncItem.ArtistID, budgetExpenseItem);
                    newBudgetExpenseItem = putResult.Item1;
                    syncStatus = putResult.Item2;
                }
                else if (syncItem.UpdateAction == UpdateAction.Delete)
                {
                    await DeleteBudgetExpenseItem(syncItem.ArtistID, budgetExpenseItem);
                }
                // Reconciles the budget expense list with the server result through
                // GetBudgetExpenseList.
                await SyncComplete<BudgetExpenseItem>(_UserRepository, syncItem, budgetExpenseItem, newBudgetExpenseItem, GetBudgetExpenseList);

                // Publish sync message if required
                if (syncStatus != SyncStatus.Success)
                {
                    if (syncStatus == SyncStatus.Conflict)
                    {
                        _Messenger.Publish(new BudgetItemUpdatedMessage(this)
                        {
                            ClientID = budgetExpenseItem.ClientID,
                            ID = newBudgetExpenseItem.ID
                        });
                    }
                    else if (syncStatus == SyncStatus.NotFound)
                    {
                        _Messenger.Publish(new BudgetItemUpdatedMessage(this));
                    }
                }
            }
            else if (syncItem.ItemType == typeof(BalanceItem))
            {
                // Balance replay matches the others except for the messages: conflict and
                // not-found both publish a bare BalanceItemUpdatedMessage, with no IDs.
                var balanceItem = GetObject<BalanceItem>(syncItem);
                BalanceItem newBalanceItem = null;
                var syncStatus = SyncStatus.Success;
                if (syncItem.UpdateAction == UpdateAction.Create)
                {
                    newBalanceItem = await PostBalanceItem(syncItem.ArtistID, balanceItem);
                    // Maps the balance's ClientID to the server ID returned by the POST.
                    await _SyncManager.AddCreatedID(balanceItem.ClientID, newBalanceItem.ID);
                }
                else if (syncItem.UpdateAction == UpdateAction.Update)
                {
                    var putResult = await PutBalanceItem(syncItem.ArtistID, balanceItem);
                    newBalanceItem = putResult.Item1;
                    syncStatus = putResult.Item2;
                }
                else if (syncItem.UpdateAction == UpdateAction.Delete)
                {
                    await DeleteBalanceItem(syncItem.ArtistID, balanceItem);
                }
                // Reconciles the balance list with the server result through GetBalanceList.
                await SyncComplete<BalanceItem>(_UserRepository, syncItem, balanceItem, newBalanceItem, GetBalanceList);

                // Publish sync message if required
                if (syncStatus != SyncStatus.Success)
                {
                    if (syncStatus == SyncStatus.Conflict)
                    {
                        _Messenger.Publish(new BalanceItemUpdatedMessage(this));
                    }
                    else if (syncStatus == SyncStatus.NotFound)
                    {
                        _Messenger.Publish(new BalanceItemUpdatedMessage(this));
                    }
                }
            }
            else if (syncItem.ItemType == typeof(Renvevik.App.Core.Models.File))
            {
                // Receipt Files reach DoSync only as deletes. The DELETE is sent and nothing else
                // follows: no SyncComplete call and no message.
                await DeleteReceipt(syncItem.ArtistID, GetObject<Renvevik.App.Core.Models.File>(syncItem));
            }
        }

        /// <summary>
        /// Routes to the generic ShouldProcess for the five finance types. Any other item type
        /// (a receipt's File) returns true and is processed.
        /// </summary>
        public bool ShouldProcess(SyncItem syncItem, IEnumerable<SyncItem> remainingSyncItems)
        {
            if (syncItem.ItemType == typeof(IncomeItem))
            {
                // Each finance type is routed to the generic ShouldProcess with its own type
                // argument, and the decision comes from that method, given the rest of the queue.
                return ShouldProcess<IncomeItem>(syncItem, remainingSyncItems);
            }
            else if (syncItem.ItemType == typeof(Expense))
            {
                return ShouldProcess<Expense>(syncItem, remainingSyncItems);
            }
            else if (syncItem.ItemType == typeof(BudgetIncomeItem))
            {
                return ShouldProcess<BudgetIncomeItem>(syncItem, remainingSyncItems);
            }
            else if (syncItem.ItemType == typeof(BudgetExpenseItem))
            {
                return ShouldProcess<BudgetExpenseItem>(syncItem, remainingSyncItems);
            }
            else if (syncItem.ItemType == typeof(BalanceItem))
            {
                return ShouldProcess<BalanceItem>(syncItem, remainingSyncItems);
            }

            return true;
        }
    }
}
