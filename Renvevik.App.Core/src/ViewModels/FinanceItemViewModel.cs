/*
 * Backs one income, expense or balance entry for display and editing. It is filled in one of two
 * ways: through navigation, where Prepare stores the IDs and type and Initialize finds the entry
 * among the current artist's finances, or through a constructor that takes the model and a delete
 * command directly. Only the navigated instance subscribes to the income and expense update
 * messages and reloads itself when they arrive. Editing either opens the add/edit screen for
 * income and expenses or prompts for a new balance and posts it.
 */
using System;
using System.Drawing;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using MvvmCross;
using System.Windows.Input;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Linq;
using System.Collections.Generic;

namespace Renvevik.App.Core.ViewModels {
    public class FinanceItemViewModel : BaseViewModel<FinanceItemViewModelNavigation> {
        #region Private variables

        /// <summary>
        /// The subscription tokens are held for the view model's lifetime because the messenger
        /// subscription only lasts while its token is kept; the model-based constructors never set
        /// these, so those instances receive no update messages.
        /// </summary>
        private readonly MvxSubscriptionToken _IncomeToken;
        private readonly MvxSubscriptionToken _ExpenseToken;
        private FinanceItemType _ItemType;
        private DateTime _Date;
        private string _TitleLabel;
        private string _Title;
        private string _Description;
        private decimal _Amount;
        /// <summary>
        /// Holds the first breakdown type for an expense or the item's own type for income; a
        /// balance leaves it unset.
        /// </summary>
        private object _Type;
        private string _ReceiptID;

        #endregion

        #region Public Properties


        /// <summary>
        /// Changing the type raises AmountColor and recalculates TitleLabel, so the colour and
        /// heading follow any LoadItem call.
        /// </summary>
        public FinanceItemType ItemType {
            get => _ItemType;
            set {
                SetProperty(ref _ItemType, value);
                RaisePropertyChanged(nameof(AmountColor));
                SetTitle();
            }
        }
        /// <summary>
        /// Income and expense each get their own colour, and any other type, such as a balance,
        /// falls back to dark gray.
        /// </summary>
        public Color AmountColor {
            get {
                if(ItemType == FinanceItemType.Income) {
                    return Color.FromArgb(134, 177, 2);
                } else if(ItemType == FinanceItemType.Expense) {
                    return Color.FromArgb(215, 65, 51);
                } else {
                    return Color.DarkGray;
                }
            }
        }
        public string ID { get; set; }
        public string ClientID { get; set; }
        public DateTime Date {
            get => _Date;
            set => SetProperty(ref _Date, value);
        }
        public string TitleLabel {
            get => _TitleLabel;
            set => SetProperty(ref _TitleLabel, value);
        }
        public string Title {
            get => _Title;
            set => SetProperty(ref _Title, value);
        }
        public string Description {
            get => _Description;
            set => SetProperty(ref _Description, value);
        }
        public decimal Amount {
            get => _Amount;
            set {
                SetProperty(ref _Amount, value);
                RaisePropertyChanged(nameof(AmountFormatted));
            }
        }
        /// <summary>
        /// Depends on CurrencySymbol, which raises no change notification, so callers set it before
        /// Amount; for example symbol "(€)" and Amount 1234.5 give "(€)1,234.50", with the group
        /// separator taken from the current culture.
        /// </summary>
        public string AmountFormatted {
            get {
                return CurrencySymbol + Amount.ToString("n2");
            }
        }
        public string CurrencySymbol { get; set; }
        public object Type {
            get => _Type;
            set => SetProperty(ref _Type, value);
        }
        public string ReceiptID {
            get => _ReceiptID;
            set {
                SetProperty(ref _ReceiptID, value);
                RaisePropertyChanged(nameof(HaveReceipt));
            }
        }
        public bool HaveReceipt => !string.IsNullOrWhiteSpace(ReceiptID);
        /// <summary>
        /// Kept so a balance edit can send the original timestamp back with the new amount.
        /// </summary>
        public DateTime Timestamp { get; set; }

        #endregion

        #region Commands
        /// <summary>
        /// Supplied by the model-based constructors; a navigated instance leaves it null.
        /// </summary>
        public MvxCommand<FinanceItemViewModel> DeleteCommand { get; set; }
        /// <summary>
        /// A new command is built on every read, so it always reflects the current ItemType.
        /// </summary>
        public ICommand EditCommand {
            get {
                //If it is an Income/Expense edit the details
                if(ItemType == FinanceItemType.Income || ItemType == FinanceItemType.Expense) {
                    return new MvxCommand(() => {
                        //navigate to edit the details
                        NavigationService.Navigate<AddFinanceItemViewModel, AddFinanceItemViewModelNavigation>(new AddFinanceItemViewModelNavigation(ID, ClientID, ItemType));
                    });
                } else {
                    //Otherwise, just allow the user to edit the balance
                    return new MvxCommand(async () => await CheckSubscription(async () => {
                        // The user is read before the prompt so the artist ID comes from the user
                        // at the time of the tap.
                        User user = UserProfile.Instance.User;
                        // The prompt is prefilled with the current amount in n2 format, which
                        // decimal.TryParse accepts back, thousands separators included.
                        PromptResult result = await UserDialogs.PromptAsync(new PromptConfig() {
                            InputType = InputType.DecimalNumber,
                            OkText = "Save",
                            Message = "Enter the updated balance",
                            Text = Amount.ToString("n2")
                        });

                        // Cancelling the prompt or entering text that doesn't parse does nothing,
                        // and no request is sent.
                        if(result.Ok) {
                            if(decimal.TryParse(result.Value, out decimal amount)) {
                                // Only the amount changes; the date and timestamp are copied from
                                // this entry.
                                var balanceItem = new BalanceItem {
                                    Amount = amount,
                                    Date = Utility.ConvertDateTimeToOffset(Date),
                                    Timestamp = Timestamp
                                };

                                // Because of ConfigureAwait(false), the publish call that follows
                                // may run off the UI thread.
                                IFinanceService financeService = Mvx.IoCProvider.Resolve<IFinanceService>();
                                //Update the balance on the server
                                balanceItem = await financeService.CreateBalanceItem(user.CurrentArtist.ID, balanceItem).ConfigureAwait(false);
                                //publish an update
                                financeService.PublishBalanceItemUpdate();
                            }
                        }
                    }));
                }
            }
        }
        public ICommand LoadReceiptCommand {
            get {
                return new MvxCommand(() => {
                    NavigationService.Navigate<DisplayImageViewModel, DisplayImageViewModelNavigation>(new DisplayImageViewModelNavigation() {
                        ID = ReceiptID
                    });
                });
            }
        }
        #endregion
        #region Lifecycle
        /// <summary>
        /// ID and ClientID are only overwritten by non-blank values; ItemType must be set here
        /// because Initialize uses it to pick the collection to search.
        /// </summary>
        public override void Prepare(FinanceItemViewModelNavigation parameter) {
            if(!string.IsNullOrWhiteSpace(parameter?.ID)) {
                ID = parameter.ID;
            }
            if(!string.IsNullOrWhiteSpace(parameter?.ClientID)) {
                ClientID = parameter?.ClientID;
            }

            ItemType = parameter.Type;
        }

        public override async Task Initialize() {
            await base.Initialize();

            User user = UserProfile.Instance.User;

            //If the navigation didn't have any parameters, there is nothing to do
            if(!string.IsNullOrWhiteSpace(ID) || !string.IsNullOrWhiteSpace(ClientID)) {
                ICurrencyService currencyService = Mvx.IoCProvider.Resolve<ICurrencyService>();
                List<Currency> currencies = await currencyService.GetCurrencies();
                // The default currency's symbol is wrapped in parentheses, giving "()" if no
                // currency matches; the symbol is set before LoadItem so the Amount change raises
                // AmountFormatted with it in place.
                CurrencySymbol = "(" + currencies.Find(c => c.ID == user.CurrentArtist.DefaultCurrencyID)?.Symbol + ")";

                if(ItemType == FinanceItemType.Income) {
                    IncomeItem item = user.CurrentArtist.Finances.Income.FirstOrDefault(i => i.Equals(ID, ClientID));
                    LoadItem(item);
                } else {
                    Expense item = user.CurrentArtist.Finances.Expenses.FirstOrDefault(e => e.Equals(ID, ClientID));
                    LoadItem(item);
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Only the first breakdown entry supplies Type and only the first receipt ID is kept;
        /// dates are converted to UTC DateTime values.
        /// </summary>
        private void LoadItem(Expense item) {
            // ItemType is set first so SetTitle and AmountColor update before the other fields.
            ItemType = FinanceItemType.Expense;
            ID = item.ID;
            ClientID = item.ClientID;
            Type = item.Breakdown[0].Type;
            Amount = item.Amount;
            Date = item.Date.UtcDateTime;
            ReceiptID = item.ReceiptIDs.Count > 0 ? item.ReceiptIDs[0] : null;
            Title = item.Title;
            Description = item.Description;
            Timestamp = item.Timestamp.UtcDateTime;
        }
        private void LoadItem(IncomeItem item) {
            ItemType = FinanceItemType.Income;
            ID = item.ID;
            ClientID = item.ClientID;
            Type = item.Type;
            Amount = item.Amount;
            Date = item.Date.UtcDateTime;
            ReceiptID = item.ReceiptIDs?.Count > 0 ? item.ReceiptIDs[0] : null;
            Title = item.Title;
            Description = item.Description;
            Timestamp = item.Timestamp.UtcDateTime;
        }
        /// <summary>
        /// A balance carries no type, receipt, title or description, so those properties keep
        /// whatever values they had.
        /// </summary>
        private void LoadItem(BalanceItem item) {
            ItemType = FinanceItemType.Balance;
            ID = item.ID;
            ClientID = item.ClientID;
            Amount = item.Amount;
            Date = item.Date.UtcDateTime;
            Timestamp = item.Timestamp.UtcDateTime;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Only this constructor subscribes to updates, and the model-based constructors don't
        /// chain to it.
        /// </summary>
        public FinanceItemViewModel() {
            //Subscribe to income/expense updated message
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _IncomeToken = messenger.Subscribe<IncomeItemUpdatedMessage>(OnIncomeItemUpdatedMessage);
            _ExpenseToken = messenger.Subscribe<ExpenseItemUpdatedMessage>(OnExpenseItemUpdatedMessage);
        }
        private void SetTitle() {
            // Both arms of the ID test give the same result, so the label depends only on
            // ItemType: "INCOME" for income and "EXPENSE" for every other type.
            TitleLabel = ID == null ? ItemType == FinanceItemType.Income ? "INCOME" : "EXPENSE" : ItemType == FinanceItemType.Income ? "INCOME" : "EXPENSE";
        }
        private void OnIncomeItemUpdatedMessage(IncomeItemUpdatedMessage obj) {
            // The message is matched on either identifier, then the entry is read again from the
            // current artist's income list so the screen shows the stored values; if it is no
            // longer there, nothing changes.
            if(obj.ID.IsNotNullAndEquals(ID) || obj.ClientID.IsNotNullAndEquals(ClientID)) {
                //Here, we have to look into the collection to pull out the income item, use it to update the screen and refreash the
                //cell on the finance screen
                IncomeItem incomeItem = UserProfile.Instance.User.CurrentArtist.Finances.Income.FirstOrDefault(i => i.Equals(obj.ID, obj.ClientID));
                if(incomeItem != null) {
                    LoadItem(incomeItem);
                }
            }
        }
        private void OnExpenseItemUpdatedMessage(ExpenseItemUpdatedMessage obj) {
            // Same as the income handler, but searches the expense list and reloads through the
            // expense overload.
            if(obj.ID.IsNotNullAndEquals(ID) || obj.ClientID.IsNotNullAndEquals(ClientID)) {
                //Here, we have to look into the collection to pull out the expense item, use it to update the screen and refreash the
                //cell on the finance screen
                Expense expenseItem = UserProfile.Instance.User.CurrentArtist.Finances.Expenses.FirstOrDefault(e => e.Equals(obj.ID, obj.ClientID));
                if(expenseItem != null) {
                    LoadItem(expenseItem);
                }
            }
        }
        /// <summary>
        /// This constructor is called from the AddIncome/ExpenseViewModel. This doesnt cause a navigation
        /// </summary>
        /// <param name="incomeItem"></param>
        /// <param name="deleteCommand"></param>
        public FinanceItemViewModel(IncomeItem incomeItem, MvxCommand<FinanceItemViewModel> deleteCommand, Currency currency) {
            // The symbol is taken as given, without the parentheses Initialize adds, and is set
            // before LoadItem so the formatted amount uses it.
            CurrencySymbol = currency?.Symbol;
            LoadItem(incomeItem);
            DeleteCommand = deleteCommand;
        }
        /// <summary>
        /// This constructor is called from the AddIncome/ExpenseViewModel. This doesnt cause a navigation
        /// </summary>
        /// <param name="expense"></param>
        /// <param name="deleteCommand"></param>
        public FinanceItemViewModel(Expense expense, MvxCommand<FinanceItemViewModel> deleteCommand, Currency currency) {
            CurrencySymbol = currency?.Symbol;
            LoadItem(expense);
            DeleteCommand = deleteCommand;
        }
        /// <summary>
        /// Builds a balance row, whose EditCommand then goes through the balance prompt instead of
        /// navigating.
        /// </summary>
        public FinanceItemViewModel(BalanceItem balanceItem, MvxCommand<FinanceItemViewModel> deleteCommand, Currency currency) {
            CurrencySymbol = currency?.Symbol;
            LoadItem(balanceItem);
            DeleteCommand = deleteCommand;
        }
        #endregion
    }
}
