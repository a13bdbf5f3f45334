/*
 * Provides an in-memory finance repository for tests that reads and writes an artist's balances,
 * budget lines, expenses and income directly on the Artist object reached through the user
 * repository. Each method that touches these lists first resolves the artist through
 * Utility.GetArtist, which finds the artist by ID among the current user's artists, and then reads
 * or changes the lists under artist.Finances. Create methods assign a fresh Guid ID, edit methods
 * swap an item in place by ID, and delete methods remove an item by ID. Receipts are kept apart in
 * a private dictionary that lasts only as long as this instance.
 */
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Tests.Mocks
{
    public class MockFinanceRepository : IFinanceRepository
    {
        /// <summary>
        /// Source of the artist objects that every finance method reads and mutates; stored changes
        /// carry over between calls only while GetUser keeps handing back the same Artist
        /// instances.
        /// </summary>
        IUserRepository _UserRepository;
        /// <summary>
        /// Uploaded receipts keyed by their generated ID; they are not linked to any artist, so the
        /// artistID arguments of the receipt methods play no part.
        /// </summary>
        Dictionary<string, File> _Receipts;

        /// <summary>
        /// The user repository must already hold a user whose Artists include the IDs tests pass,
        /// because GetArtist returns null for an unknown ID and the next member access then throws
        /// NullReferenceException.
        /// </summary>
        public MockFinanceRepository(IUserRepository userRepository)
        {
            _UserRepository = userRepository;
            _Receipts = new Dictionary<string, File>();
        }

        /// <summary>
        /// Overwrites any ID the caller set with a new Guid, appends the item and returns the same
        /// instance it was given, so the caller's object now carries the new ID; the other four
        /// create methods follow this pattern.
        /// </summary>
        public async Task<BalanceItem> CreateBalanceItem(string artistID, BalanceItem balanceItem)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            balanceItem.ID = Guid.NewGuid().ToString();
            artist.Finances.Balances.Add(balanceItem);
            return balanceItem;
        }

        public async Task<BudgetExpenseItem> CreateBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            budgetExpenseItem.ID = Guid.NewGuid().ToString();
            artist.Finances.Budget.Expenses.Add(budgetExpenseItem);
            return budgetExpenseItem;
        }

        public async Task<BudgetIncomeItem> CreateBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            budgetIncomeItem.ID = Guid.NewGuid().ToString();
            artist.Finances.Budget.Income.Add(budgetIncomeItem);
            return budgetIncomeItem;
        }

        public async Task<Expense> CreateExpense(string artistID, Expense expense)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            expense.ID = Guid.NewGuid().ToString();
            artist.Finances.Expenses.Add(expense);
            return expense;
        }

        public async Task<IncomeItem> CreateIncomeItem(string artistID, IncomeItem incomeItem)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            incomeItem.ID = Guid.NewGuid().ToString();
            artist.Finances.Income.Add(incomeItem);
            return incomeItem;
        }

        /// <summary>
        /// First throws InvalidOperationException when no balance has that ID, so deleting a
        /// missing item fails rather than doing nothing; with duplicate IDs only the earliest match
        /// is removed, and the other list deletes behave alike.
        /// </summary>
        public async Task DeleteBalanceItem(string artistID, string balanceID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            artist.Finances.Balances.Remove(artist.Finances.Balances.First(b => b.ID == balanceID));
        }

        public async Task DeleteBudgetExpenseItem(string artistID, string budgetExpenseID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            artist.Finances.Budget.Expenses.Remove(artist.Finances.Budget.Expenses.First(b => b.ID == budgetExpenseID));            
        }

        public async Task DeleteBudgetIncomeItem(string artistID, string budgetIncomeID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            artist.Finances.Budget.Income.Remove(artist.Finances.Budget.Income.First(b => b.ID == budgetIncomeID));
        }

        public async Task DeleteExpense(string artistID, string expenseID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            artist.Finances.Expenses.Remove(artist.Finances.Expenses.First(e => e.ID == expenseID));            
        }

        public async Task DeleteIncomeItem(string artistID, string incomeID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            artist.Finances.Income.Remove(artist.Finances.Income.First(i => i.ID == incomeID));
        }

        /// <summary>
        /// Unlike the list deletes, an unknown receipt ID passes quietly, since Dictionary.Remove
        /// just returns false.
        /// </summary>
        public Task DeleteReceipt(string artistID, string receiptID)
        {
            _Receipts.Remove(receiptID);
            return Task.FromResult(0);
        }

        public Task DoSync(SyncItem syncItem)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Replaces the stored item at the position of the first one with the same ID, so list
        /// order is kept; an absent ID makes First throw, so an edit never inserts. For example,
        /// with balances [A, B, C], an edited B' that shares B's ID leaves [A, B', C]. The other
        /// edit methods work the same way.
        /// </summary>
        public async Task<BalanceItem> EditBalanceItem(string artistID, BalanceItem balanceItem)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            int index = artist.Finances.Balances.IndexOf(artist.Finances.Balances.First(b => b.ID == balanceItem.ID));
            artist.Finances.Balances[index] = balanceItem;
            return balanceItem;
        }

        public async Task<BudgetExpenseItem> EditBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            int index = artist.Finances.Budget.Expenses.IndexOf(artist.Finances.Budget.Expenses.First(b => b.ID == budgetExpenseItem.ID));
            artist.Finances.Budget.Expenses[index] = budgetExpenseItem;
            return budgetExpenseItem;
        }

        public async Task<BudgetIncomeItem> EditBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            int index = artist.Finances.Budget.Income.IndexOf(artist.Finances.Budget.Income.First(b => b.ID == budgetIncomeItem.ID));
            artist.Finances.Budget.Income[index] = budgetIncomeItem;
            return budgetIncomeItem;
        }

        public async Task<Expense> EditExpense(string artistID, Expense expense)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            int index = artist.Finances.Expenses.IndexOf(artist.Finances.Expenses.First(e => e.ID == expense.ID));
            artist.Finances.Expenses[index] = expense;
            return expense;
        }

        public async Task<IncomeItem> EditIncomeItem(string artistID, IncomeItem incomeItem)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            int index = artist.Finances.Income.IndexOf(artist.Finances.Income.First(i => i.ID == incomeItem.ID));
            artist.Finances.Income[index] = incomeItem;
            return incomeItem;
        }

        public async Task ExportBudget(string artistID, FinanceExportBudgetModel export)
        {
            // Not implemented
            await Task.FromResult(0);
        }

        public Task ExportTransactions(string artistID, FinanceExportTransactionsModel export)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns null for an unknown balance ID, where edit and delete would throw; the other
        /// single-item getters work the same way.
        /// </summary>
        public async Task<BalanceItem> GetBalanceItem(string artistID, string balanceID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Finances.Balances.FirstOrDefault(b => b.ID == balanceID);
        }

        /// <summary>
        /// Returns the artist's live list, not a copy, so a caller that adds or removes through it
        /// changes what later calls see; the other list getters do the same.
        /// </summary>
        public async Task<IList<BalanceItem>> GetBalances(string artistID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Finances.Balances;
        }

        public async Task<Budget> GetBudget(string artistID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Finances.Budget;
        }

        public async Task<BudgetExpenseItem> GetBudgetExpenseItem(string artistID, string budgetExpenseID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Finances.Budget.Expenses.FirstOrDefault(b => b.ID == budgetExpenseID);
        }

        public async Task<BudgetIncomeItem> GetBudgetIncomeItem(string artistID, string budgetIncomeID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Finances.Budget.Income.FirstOrDefault(b => b.ID == budgetIncomeID);
        }

        public async Task<Expense> GetExpense(string artistID, string expenseID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Finances.Expenses.FirstOrDefault(e => e.ID == expenseID);
        }

        public async Task<IList<Expense>> GetExpenses(string artistID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Finances.Expenses;
        }

        public async Task<Finances> GetFinances(string artistID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Finances;
        }

        public async Task<IList<IncomeItem>> GetIncome(string artistID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Finances.Income;
        }

        public async Task<IncomeItem> GetIncomeItem(string artistID, string incomeID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Finances.Income.FirstOrDefault(i => i.ID == incomeID);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an ID that was never uploaded or
        /// has already been deleted.
        /// </summary>
        public Task<File> GetReceipt(string artistID, string receiptID)
        {
            return Task.FromResult(_Receipts[receiptID]);
        }

        public bool ShouldProcess(SyncItem syncItem, IEnumerable<SyncItem> remainingSyncItems)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// dataString must be Base64, because Convert.FromBase64String throws FormatException
        /// otherwise; the decoded bytes, the filename, a new Guid ID and the current time go into
        /// the File.
        /// </summary>
        public Task<File> UploadReceipt(string artistID, string filename, string dataString, string description)
        {
            var file = new File(
                Guid.NewGuid().ToString(),
                0L,
                DateTimeOffset.Now,
                filename,
                Convert.FromBase64String(dataString),
                new FileMeta());
            // Keyed by the freshly generated ID, so GetReceipt and DeleteReceipt need the ID read
            // from the returned File.
            _Receipts.Add(file.ID, file);
            return Task.FromResult(file);
        }
    }
}
