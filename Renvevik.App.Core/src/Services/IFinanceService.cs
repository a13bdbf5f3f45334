/*
 * Offers the finance operations of IFinanceRepository with the same signatures but without
 * ISyncProvider. It adds four publish methods for income, expense, budget and balance changes.
 */
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Services
{
    public interface IFinanceService
    {
        /// <summary>
        /// Aggregate fetch for all of an artist's finances, next to the per-kind calls.
        /// </summary>
        Task<Finances> GetFinances(string artistID);

        Task<Expense> CreateExpense(string artistID, Expense expense);
        Task<Expense> EditExpense(string artistID, Expense expense);
        Task DeleteExpense(string artistID, string expenseID);
        Task<Expense> GetExpense(string artistID, string expenseID);
        Task<IList<Expense>> GetExpenses(string artistID);

        Task<IncomeItem> CreateIncomeItem(string artistID, IncomeItem incomeItem);
        Task<IncomeItem> EditIncomeItem(string artistID, IncomeItem incomeItem);

        Task<IList<IncomeItem>> GetIncome(string artistID);
        Task<IncomeItem> GetIncomeItem(string artistID, string incomeID);
        Task DeleteIncomeItem(string artistID, string incomeID);

        Task<BalanceItem> CreateBalanceItem(string artistID, BalanceItem balanceItem);
        Task<BalanceItem> EditBalanceItem(string artistID, BalanceItem balanceItem);
        Task DeleteBalanceItem(string artistID, string balanceID);
        Task<BalanceItem> GetBalanceItem(string artistID, string balanceID);
        Task<IList<BalanceItem>> GetBalances(string artistID);

        Task<BudgetIncomeItem> CreateBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem);
        Task<BudgetIncomeItem> EditBudgetIncomeItem(string artistID, BudgetIncomeItem budgetIncomeItem);
        Task DeleteBudgetIncomeItem(string artistID, string budgetIncomeID);
        Task<BudgetIncomeItem> GetBudgetIncomeItem(string artistID, string budgetIncomeID);

        Task<BudgetExpenseItem> CreateBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem);
        Task<BudgetExpenseItem> EditBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem);
        Task DeleteBudgetExpenseItem(string artistID, string budgetExpenseID);
        Task<BudgetExpenseItem> GetBudgetExpenseItem(string artistID, string budgetExpenseID);

        /// <summary>
        /// Budget income and expense lines have no list call here either, so the whole set comes
        /// back through GetBudget.
        /// </summary>
        Task<Budget> GetBudget(string artistID);

        /// <summary>
        /// Receipt content is passed as a string together with a filename and description.
        /// </summary>
        Task<File> UploadReceipt(string artistID, string filename, string dataString, string description);
        Task<File> GetReceipt(string artistID, string receiptID);
        Task DeleteReceipt(string artistID, string receiptID);

        /// <summary>
        /// Exports return a plain Task and give back no data.
        /// </summary>
        Task ExportTransactions(string artistID, FinanceExportTransactionsModel export);
        Task ExportBudget(string artistID, FinanceExportBudgetModel export);

        /// <summary>
        /// id and clientID both default to null, so an update can name the item by either ID or by
        /// none; the expense and budget calls below follow the same pattern.
        /// </summary>
        void PublishIncomeItemUpdate(string id = null, string clientID = null);
        void PublishExpenseItemUpdate(string id = null, string clientID = null);
        void PublishBudgetItemUpdate(string id = null, string clientID = null);
        /// <summary>
        /// Balance updates take no IDs, unlike the other three publish calls.
        /// </summary>
        void PublishBalanceItemUpdate();
    }
}
