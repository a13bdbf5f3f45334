/*
 * Finance operations for an artist are passed straight through to the finance repository:
 * creating, editing, deleting and fetching expenses, income, balance and budget items, plus
 * uploading receipts and exporting transactions and budgets. The one piece of local state is a
 * small first-in-first-out cache of receipt files, shared by every GetReceipt call on this
 * instance. Separately, the publish methods post update messages through the MvvmCross messenger.
 * No repository call publishes anything itself, so callers choose when to send a message after a
 * change.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

using MvvmCross.Plugin.Messenger;

using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;

namespace Renvevik.App.Core.Services
{
    internal class FinanceService : IFinanceService
    {
        #region fields

        private IMvxMessenger _Messenger;
        private IFinanceRepository _FinanceRepository;
        
        /// <summary>
        /// Receipt files keyed by receipt ID; after each GetReceipt returns it holds at most five
        /// entries.
        /// </summary>
        private Dictionary<string, File> _CachedFiles;
        /// <summary>
        /// Receipt IDs in the order they were first cached, kept in step with _CachedFiles so the
        /// oldest key can be dequeued for eviction; a key is enqueued only on a cache miss, so each
        /// cached ID appears once.
        /// </summary>
        private Queue<string> _CachedFileKeys;

        #endregion

        #region initialization

        /// <summary>
        /// Both caches start empty for each new instance and are filled only by GetReceipt.
        /// </summary>
        public FinanceService(IMvxMessenger messenger, IFinanceRepository financeRepository)
        {
            _Messenger = messenger;
            _FinanceRepository = financeRepository;

            _CachedFiles = new Dictionary<string, File>();
            _CachedFileKeys = new Queue<string>();
        }

        #endregion

        #region public interface

        #region updates

        /// <summary>
        /// Each create, delete and edit method awaits the repository and returns its result
        /// unchanged; nothing is cached or published here, so a caller that wants listeners
        /// refreshed calls the matching Publish method afterwards.
        /// </summary>
        public async Task<Expense> CreateExpense(string artistID, Expense expense)
        {
            return await _FinanceRepository.CreateExpense(artistID, expense);
        }

        public async Task<IncomeItem> CreateIncomeItem(string artistID, IncomeItem incomeItem)
        {
            return await _FinanceRepository.CreateIncomeItem(artistID, incomeItem);
        }

        public async Task<BalanceItem> CreateBalanceItem(string artistID, BalanceItem balanceItem)
        {
            return await _FinanceRepository.CreateBalanceItem(artistID, balanceItem);
        }

        public async Task<BudgetIncomeItem> CreateBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem)
        {
            return await _FinanceRepository.CreateBudgetIncomeItem(artistID, budgetIncomeItem);
        }

        public async Task<BudgetExpenseItem> CreateBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem)
        {
            return await _FinanceRepository.CreateBudgetExpenseItem(artistID, budgetExpenseItem);
        }

        public async Task DeleteExpense(string artistID, string expenseID)
        {
            await _FinanceRepository.DeleteExpense(artistID, expenseID);
        }

        public async Task DeleteIncomeItem(string artistID, string incomeID)
        {
            await _FinanceRepository.DeleteIncomeItem(artistID, incomeID);
        }

        public async Task DeleteBalanceItem(string artistID, string balanceID)
        {
            await _FinanceRepository.DeleteBalanceItem(artistID, balanceID);
        }

        public async Task DeleteBudgetIncomeItem(string artistID, string budgetIncomeID)
        {
            await _FinanceRepository.DeleteBudgetIncomeItem(artistID, budgetIncomeID);
        }

        public async Task DeleteBudgetExpenseItem(string artistID, string budgetExpenseID)
        {
            await _FinanceRepository.DeleteBudgetExpenseItem(artistID, budgetExpenseID);
        }

        public async Task DeleteReceipt(string artistID, string receiptID)
        {
            await _FinanceRepository.DeleteReceipt(artistID, receiptID);
        }

        public async Task<Expense> EditExpense(string artistID, Expense expense)
        {
            return await _FinanceRepository.EditExpense(artistID, expense);
        }

        public async Task<IncomeItem> EditIncomeItem(string artistID, IncomeItem incomeItem)
        {
            return await _FinanceRepository.EditIncomeItem(artistID, incomeItem);
        }

        public async Task<BalanceItem> EditBalanceItem(string artistID, BalanceItem balanceItem)
        {
            return await _FinanceRepository.EditBalanceItem(artistID, balanceItem);
        }

        public async Task<BudgetIncomeItem> EditBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem)
        {
            return await _FinanceRepository.EditBudgetIncomeItem(artistID, budgetIncomeItem);
        }

        public async Task<BudgetExpenseItem> EditBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem)
        {
            return await _FinanceRepository.EditBudgetExpenseItem(artistID, budgetExpenseItem);
        }

        #endregion

        #region retrievals

        /// <summary>
        /// Every retrieval except GetReceipt goes to the repository on each call, so repeated calls
        /// fetch the data again.
        /// </summary>
        public async Task<Expense> GetExpense(string artistID, string expenseID)
        {
            return await _FinanceRepository.GetExpense(artistID, expenseID);
        }

        public async Task<IList<Expense>> GetExpenses(string artistID)
        {
            return await _FinanceRepository.GetExpenses(artistID);
        }

        public async Task<Finances> GetFinances(string artistID)
        {
            return await _FinanceRepository.GetFinances(artistID);
        }

        public async Task<IList<IncomeItem>> GetIncome(string artistID)
        {
            return await _FinanceRepository.GetIncome(artistID);
        }

        public async Task<IncomeItem> GetIncomeItem(string artistID, string incomeID)
        {
            return await _FinanceRepository.GetIncomeItem(artistID, incomeID);
        }

        public async Task<BalanceItem> GetBalanceItem(string artistID, string balanceID)
        {
            return await _FinanceRepository.GetBalanceItem(artistID, balanceID);
        }

        public async Task<IList<BalanceItem>> GetBalances(string artistID)
        {
            return await _FinanceRepository.GetBalances(artistID);
        }

        public async Task<BudgetIncomeItem> GetBudgetIncomeItem(string artistID, string budgetIncomeID)
        {
            return await _FinanceRepository.GetBudgetIncomeItem(artistID, budgetIncomeID);
        }

        public async Task<BudgetExpenseItem> GetBudgetExpenseItem(string artistID, string budgetExpenseID)
        {
            return await _FinanceRepository.GetBudgetExpenseItem(artistID, budgetExpenseID);
        }

        public async Task<Budget> GetBudget(string artistID)
        {
            return await _FinanceRepository.GetBudget(artistID);
        }

        /// <summary>
        /// Returns a receipt file, reading from the repository only on a cache miss and then
        /// evicting the oldest cached receipt once more than five are held.
        /// </summary>
        public async Task<File> GetReceipt(string artistID, string receiptID)
        {
            // A hit returns the stored file and leaves the queue order alone, so eviction follows
            // first insertion rather than last use; a null receiptID makes Dictionary.ContainsKey
            // throw ArgumentNullException before the repository is reached.
            if (_CachedFiles.ContainsKey(receiptID))
            {
                return _CachedFiles[receiptID];
            }
            File file = await _FinanceRepository.GetReceipt(artistID, receiptID);
            // Whatever the repository returns, including null, is stored under this ID and served
            // from the cache on later calls.
            _CachedFiles.Add(receiptID, file);

            _CachedFileKeys.Enqueue(receiptID);
            // Example: after receipts A to E are cached, fetching F raises the count to 6, so A,
            // the first key enqueued, is dequeued and removed, leaving B to F.
            if (_CachedFiles.Count > 5)
            {
                _CachedFiles.Remove(_CachedFileKeys.Dequeue());
            }

            return file;
        }

        #endregion

        #region messages
        
        /// <summary>
        /// Unlike the other publish methods, this message carries no ID or ClientID.
        /// </summary>
        public void PublishBalanceItemUpdate()
        {
            BalanceItemUpdatedMessage balanceItemUpdatedMessage = new BalanceItemUpdatedMessage(this);
            _Messenger.Publish(balanceItemUpdatedMessage);
        }

        /// <summary>
        /// ID and ClientID default to null and are copied onto the message before publishing, with
        /// this service set as the sender.
        /// </summary>
        public void PublishBudgetItemUpdate(string id = null, string clientID = null)
        {
            BudgetItemUpdatedMessage budgetItemUpdatedMessage = new BudgetItemUpdatedMessage(this);
            budgetItemUpdatedMessage.ID = id;
            budgetItemUpdatedMessage.ClientID = clientID;
            _Messenger.Publish(budgetItemUpdatedMessage);
        }

        public void PublishExpenseItemUpdate(string id = null, string clientID = null)
        {
            ExpenseItemUpdatedMessage expenseItemUpdatedMessage = new ExpenseItemUpdatedMessage(this);
            expenseItemUpdatedMessage.ID = id;
            expenseItemUpdatedMessage.ClientID = clientID;
            _Messenger.Publish(expenseItemUpdatedMessage);
        }

        public void PublishIncomeItemUpdate(string id = null, string clientID = null)
        {
            IncomeItemUpdatedMessage incomeItemUpdatedMessage = new IncomeItemUpdatedMessage(this);
            incomeItemUpdatedMessage.ID = id;
            incomeItemUpdatedMessage.ClientID = clientID;
            _Messenger.Publish(incomeItemUpdatedMessage);
        }

        #endregion

        /// <summary>
        /// The uploaded file is not added to the receipt cache; the first GetReceipt for it still
        /// goes to the repository.
        /// </summary>
        public async Task<File> UploadReceipt(string artistID, string filename, string dataString, string description)
        {
            return await _FinanceRepository.UploadReceipt(artistID, filename, dataString, description);
        }

        /// <summary>
        /// Both exports only await the repository call and return no result to the caller.
        /// </summary>
        public async Task ExportTransactions(string artistID, FinanceExportTransactionsModel export)
        {
            await _FinanceRepository.ExportTransactions(artistID, export);
        }

        public async Task ExportBudget(string artistID, FinanceExportBudgetModel export)
        {
            await _FinanceRepository.ExportBudget(artistID, export);
        }

        #endregion
    }
}
