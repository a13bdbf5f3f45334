/*
 * Holds three string options: item type, export type and budget period. They are set through
 * properties only.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class ExportFinanceViewModelNavigation
    {
        public string ItemType { get; set; }
        public string ExportType { get; set; }
        public string BudgetPeriod { get; set; }

        public ExportFinanceViewModelNavigation()
        {
        }
    }
}
