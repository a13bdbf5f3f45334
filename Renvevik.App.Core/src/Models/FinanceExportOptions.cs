/*
 * Option sets for exporting finance data, one for a transaction list and one for a budget.
 */
using System;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;

using MvvmCross;
using SkiaSharp;

namespace Renvevik.App.Core.Models
{
    public class FinanceExportTransactionsModel
    {
        /// <summary>
        /// Because these are nullable, a transaction export can leave the item type or either end
        /// of the date range unset.
        /// </summary>
        public FinanceItemType? ItemType { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public ExportFormat Format { get; set; }
        public bool IncludeDescriptions { get; set; }
    }

    public class FinanceExportBudgetModel
    {
        /// <summary>
        /// Unlike the transaction model, the budget export always has an item type and a period.
        /// </summary>
        public FinanceItemType ItemType { get; set; }
        public BudgetPeriod BudgetPeriod { get; set; }
        public ExportFormat Format { get; set; }
    }
}
