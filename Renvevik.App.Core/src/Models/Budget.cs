/*
 * Holds a budget's income and expense entries. The constructor creates both lists empty, so items
 * can be added straight away.
 */
using System.Collections.Generic;

namespace Renvevik.App.Core.Models
{
    public class Budget : SyncObject
    {
        public IList<BudgetIncomeItem> Income { get; set; }

        public IList<BudgetExpenseItem> Expenses { get; set; }

        public Budget() : base()
        {
            Income = new List<BudgetIncomeItem>();
            Expenses = new List<BudgetExpenseItem>();
        }
    }
}
