/*
 * Dialog model for adding or editing one income or expense entry in the current artist's budget.
 * The constructor sets the item kind, chosen type, mode, currency symbol and amount, then calls
 * Prepare itself, which fills Types from the matching enum and picks a default. SaveCommand checks
 * that a type is chosen. It then creates or edits the budget item through the finance service,
 * publishes the item's ID, records analytics and closes the dialog through the CloseDialog action
 * supplied by the host.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmValidation;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.ViewModels
{
    public class DialogAddBudgetViewModel : BaseViewModel, ISubscriptionRequired
    {
        /// <summary>
        /// Set by whoever shows the dialog; CloseCommand does nothing when it is null.
        /// </summary>
        public Action CloseDialog { get; set; }
        public ICommand CloseCommand
        {
            get
            {
                return new MvxCommand(() => {
                    CloseDialog?.Invoke();
                });
            }
        }

        private FinanceItemType _ItemType;
        public FinanceItemType ItemType => _ItemType;

        private string _Title;
        public string Title
        {
            get => _Title;
            set => SetProperty(ref _Title, value);
        }


        /// <summary>
        /// Holds a boxed IncomeType or ExpenseType value taken from Types. AddEditBudget unboxes it
        /// to the enum that matches ItemType, so a value of the other enum would fail the cast.
        /// </summary>
        private object _Type;
        public object Type
        {
            get => _Type;
            set => SetProperty(ref _Type, value);
        }

        private ObservableCollection<object> _Types;
        public ObservableCollection<object> Types
        {
            get => _Types;
            set => SetProperty(ref _Types, value);
        }

        private string _CurrencySymbol;
        public string CurrencySymbol
        {
            get => _CurrencySymbol;
            set => SetProperty(ref _CurrencySymbol, value);
        }

        private decimal _Amount;
        public decimal Amount
        {
            get => _Amount;
            set => SetProperty(ref _Amount, value);
        }

        public bool NewBudget { get; set; }

        public DialogAddBudgetViewModel(FinanceItemType itemType, object type, bool newBudget, string currencySymbol, decimal amount = 0)
        {
            _ItemType = itemType;
            Type = type;
            NewBudget = newBudget;
            Title = newBudget ? "NEW BUDGET" : "EDIT BUDGET";
            CurrencySymbol = currencySymbol;
            Amount = amount;
            // NewBudget must be assigned before this call because Prepare filters the type list by
            // it.
            Prepare();
        }

        public override void Prepare()
        {
            base.Prepare();
            var budget = UserProfile.Instance.User.CurrentArtist.Finances.Budget;
            // In new-budget mode, each type that already has an entry in the artist's budget is
            // left out, so the same type cannot be offered twice. In edit mode every enum value is
            // listed. For example, if the income budget already has one entry, a new income dialog
            // lists every income type except that one.
            if (_ItemType == FinanceItemType.Income)
            {
                Types = new ObservableCollection<object>(Enum.GetValues(typeof(IncomeType)).Cast<IncomeType>().ToList()
                    .Where(e => !NewBudget || budget.Income.FirstOrDefault(b => b.Type == e) == null).Cast<object>());
            }
            else
            {
                Types = new ObservableCollection<object>(Enum.GetValues(typeof(ExpenseType)).Cast<ExpenseType>().ToList()
                    .Where(e => !NewBudget || budget.Expenses.FirstOrDefault(b => b.Type == e) == null).Cast<object>());
            }
            // A type passed to the constructor is kept; otherwise the first listed type is chosen.
            // When every type is already budgeted, the list is empty, Type stays null, and the
            // required rule blocks saving.
            if(Type==null && Types.Count>0)
            {
                Type = Types[0];
            }
            this.AnalyticsManager.TrackEvent("Add/Edit Budget Launched");
        }

        public ICommand SaveCommand
        {
            get
            {
                return new MvxAsyncCommand(AddEditBudget);
            }
        }

        private async Task AddEditBudget()
        {
            // If validation fails, nothing is saved and the dialog stays open.
            if (Validate())
            {
                var user = UserProfile.Instance.User;
                var service = Mvx.IoCProvider.Resolve<IFinanceService>();
                string itemID;
                if (_ItemType == FinanceItemType.Income)
                {
                    var incomeType = (IncomeType)Type;
                    // The lookup is by type, so a save creates an entry only when the budget has
                    // none of that type, and otherwise edits the existing one.
                    var budgetIncomeItem = user.CurrentArtist.Finances.Budget.Income.FirstOrDefault(i => i.Type == incomeType);
                    if (budgetIncomeItem == null)
                    {
                        budgetIncomeItem = await service.CreateBudgetIncomeItem(user.CurrentArtist.ID, new BudgetIncomeItem
                        {
                            Amount = Amount,
                            Date = DateTimeOffset.UtcNow,
                            Type = (IncomeType)Type
                        });
                        itemID = budgetIncomeItem.ID;

                    }
                    else
                    {
                        // The amount is written onto the cached entry before the edit call, and
                        // the local variable is then replaced by the entry the service returns.
                        budgetIncomeItem.Amount = Amount;
                        budgetIncomeItem = await service.EditBudgetIncomeItem(user.CurrentArtist.ID, budgetIncomeItem);
                        itemID = budgetIncomeItem.ID;
                    }
                }
                else
                {
                    var expenseType = (ExpenseType)Type;
                    var budgetExpenseItem = user.CurrentArtist.Finances.Budget.Expenses.FirstOrDefault(e => e.Type == expenseType);
                    if (budgetExpenseItem == null)
                    {
                        budgetExpenseItem = await service.CreateBudgetExpenseItem(user.CurrentArtist.ID, new BudgetExpenseItem
                        {
                            Amount = Amount,
                            Date = DateTimeOffset.UtcNow,
                            Type = (ExpenseType)Type
                        });
                        itemID = budgetExpenseItem.ID;
                    }
                    else
                    {
                        budgetExpenseItem.Amount = Amount;
                        budgetExpenseItem = await service.EditBudgetExpenseItem(user.CurrentArtist.ID, budgetExpenseItem);
                        itemID = budgetExpenseItem.ID;
                    }
                }
                // Only the ID is published, with null as the second argument, after either branch
                // has produced it.
                service.PublishBudgetItemUpdate(itemID, null);
                this.AnalyticsManager.TrackEvent("Budget Item Created/Updated", new Dictionary<string, object> {
                    { "Item Type", _ItemType.ToString() },
                    { "Type", Type.ToString() }
                });
                CloseCommand.Execute(null);
            }
        }

        protected override void SetValidationRules()
        {
            Validator.AddRequiredRule(() => Type, "Looks like you forgot to enter the budget type");
        }
    }
}
