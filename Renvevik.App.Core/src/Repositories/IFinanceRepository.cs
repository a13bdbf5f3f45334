/*
 * Declares finance data access for one artist at a time: expenses, income, balances, budget income
 * and expense lines, receipts and exports. Create and edit calls take and return the whole model,
 * while get and delete calls take the item ID. It extends ISyncProvider, so sync items for these
 * records come through the same object.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Repositories
{
    public interface IFinanceRepository : ISyncProvider
    {
        /// <summary>
        /// Aggregate fetch returning one Finances model, separate from the per-kind list calls
        /// below.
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
        /// <summary>
        /// Budget lines can be fetched one at a time but have no list call, so GetBudget is the
        /// only way to get them all together.
        /// </summary>
        Task<BudgetIncomeItem> GetBudgetIncomeItem(string artistID, string budgetIncomeID);

        Task<BudgetExpenseItem> CreateBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem);
        Task<BudgetExpenseItem> EditBudgetExpenseItem(string artistID, BudgetExpenseItem budgetExpenseItem);
        Task DeleteBudgetExpenseItem(string artistID, string budgetExpenseID);
        Task<BudgetExpenseItem> GetBudgetExpenseItem(string artistID, string budgetExpenseID);

        Task<Budget> GetBudget(string artistID);

        /// <summary>
        /// The file content comes in as a string along with its name and description, and the
        /// stored File comes back.
        /// </summary>
        Task<File> UploadReceipt(string artistID, string filename, string dataString, string description);
        Task<File> GetReceipt(string artistID, string receiptID);
        Task DeleteReceipt(string artistID, string receiptID);

        /// <summary>
        /// Both exports return a plain Task, so the caller learns only whether the call completed
        /// or failed.
        /// </summary>
        Task ExportTransactions(string artistID, FinanceExportTransactionsModel export);
        Task ExportBudget(string artistID, FinanceExportBudgetModel export);
    }
}
