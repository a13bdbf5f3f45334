/*
 * Collects the settings for a finance export, checks them, and asks the finance service to produce
 * it, in one of two modes. Transaction mode takes an optional date range and format. Budget mode
 * takes an item type, budget period and format. Prepare reads the navigation parameter to pick the
 * mode and preset the item type and period. RequestExportAsync runs the validation built in
 * SetValidationRules, then calls the matching service method. ExportCompleted turns true only
 * after a call that returns without throwing, and every failure becomes a message for the user.
 */
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Acr.UserDialogs;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Repositories;
using Renvevik.App.Core.Services;
using MvvmCross.Commands;
using MvvmValidation;

namespace Renvevik.App.Core.ViewModels
{
    public class ExportFinanceViewModel : BaseViewModel<ExportFinanceViewModelNavigation>, ISubscriptionRequired
    {
        IFinanceService _FinanceService;
        private DateTime? _StartDate;
        private DateTime? _EndDate;
        private ExportFormat? _Format;
        private FinanceItemType? _ItemType;
        private BudgetPeriod? _BudgetPeriod;
        private bool _ExportCompleted;

        public DateTime? StartDate 
        {
            get => _StartDate;
            set => this.SetProperty(ref _StartDate, value);
        }
        public DateTime? EndDate 
        { 
            get => _EndDate;
            set => this.SetProperty(ref _EndDate, value);
        }
        public ExportFormat? Format
        {
            get => _Format;
            set => this.SetProperty(ref _Format, value);
        }
        public BudgetPeriod? BudgetPeriod
        {
            get => _BudgetPeriod;
            set => this.SetProperty(ref _BudgetPeriod, value);
        }

        /// <summary>
        /// Starts true in the constructor; only Prepare changes it, and TitleText and the
        /// validation rules follow it.
        /// </summary>
        public bool TransactionExport { get; private set; }

        public bool ExportCompleted
        {
            get => _ExportCompleted;
            private set => this.SetProperty(ref _ExportCompleted, value);
        }

        public string ExportConfirmationMessage
        {
            // Built on every read from the signed-in user's current email, not stored.
            get => "Your export has been generated and emailed to you at " + UserProfile.Instance.User.Email;
        }

        public string TitleText
        {
            get
            {
                return TransactionExport ? "EXPORT TRANSACTIONS" : "EXPORT BUDGET";
            }
        }

        #region -- Commands -- 

        /// <summary>
        /// Format gets a value only through this command, because Prepare clears it.
        /// </summary>
        public ICommand SetFormatCommand
        {
            get => new MvxCommand<ExportFormat>(format => Format = format);
        }
        public ICommand RequestExportCommand
        {
            get => new MvxAsyncCommand(async () =>
                     await RequestExportAsync());
        }
        public ICommand LoadStartDatePickerCommand
        {
            get => new MvxAsyncCommand(async () =>
            {
                var dateResult = await UserDialogs.DatePromptAsync(new DatePromptConfig
                { 
                    Title = "Select a date",
                    OkText = "OK",
                    CancelText = "Cancel",
                    SelectedDate = StartDate == DateTime.MinValue || StartDate == null ? DateTime.Today : StartDate
                });
                UpdateStartDate(dateResult);
            });
        }

        private void UpdateStartDate(DatePromptResult dateResult)
        {
            // Cancelling the dialog leaves the previous date in place.
            if (dateResult.Ok)
            {
                StartDate = dateResult.SelectedDate;
            }
        }

        public ICommand LoadEndDatePickerCommand
        {
            get => new MvxAsyncCommand(async () =>
            {
                var dateResult = await UserDialogs.DatePromptAsync(new DatePromptConfig
                { 
                    Title = "Select a date",
                    OkText = "OK",
                    CancelText = "Cancel",
                    SelectedDate = EndDate == DateTime.MinValue || EndDate == null ? DateTime.Today : EndDate
                });
                UpdateEndDate(dateResult);
            });
        }

        private void UpdateEndDate(DatePromptResult dateResult)
        {
            if (dateResult.Ok)
            {
                EndDate = dateResult.SelectedDate;
            }
        }

        #endregion

        public ExportFinanceViewModel(IFinanceService financeService)
        {
            _FinanceService = financeService;
            TransactionExport = true;
            ExportCompleted = false;
        }

        public override void Prepare(ExportFinanceViewModelNavigation parameter)
        {
            // ExportType only switches modes when it is present: an Overview value gives
            // transaction mode, any other non-blank value gives budget mode, and a missing or
            // blank value keeps the constructor default of true.
            if (!String.IsNullOrWhiteSpace(parameter?.ExportType))
                TransactionExport = parameter.ExportType == FinanceExportType.Overview.ToString();
            if (!String.IsNullOrWhiteSpace(parameter?.ItemType))
                _ItemType = (FinanceItemType) Enum.Parse(typeof(FinanceItemType), parameter.ItemType);
            if (!String.IsNullOrWhiteSpace(parameter?.BudgetPeriod))
                _BudgetPeriod = (BudgetPeriod)Enum.Parse(typeof(BudgetPeriod), parameter.BudgetPeriod.Replace(" ", ""));

            // Clearing the format means the format must be picked again each time the screen is
            // prepared.
            Format = null;
        }

        private async Task RequestExportAsync()
        {
            // On failure nothing is sent and ExportCompleted stays false.
            if (!Validate()) return;

            try
            {
                // The loading dialog is disposed when the using block exits, so it is hidden
                // before any catch block shows its error.
                using (UserDialogs.Loading("Exporting"))
                {
                    if (TransactionExport)
                    {
                        // Either date may be null and the item type is optional here. Format.Value
                        // needs Format to be set, which the required rule in SetValidationRules
                        // covers.
                        var export = new FinanceExportTransactionsModel
                        {
                            StartDate = StartDate,
                            EndDate = EndDate,
                            Format = Format.Value,
                            ItemType = _ItemType,
                            IncludeDescriptions = true
                        };
                        await _FinanceService.ExportTransactions(UserProfile.Instance.User.CurrentArtistID, export);
                    }
                    else
                    {
                        // ItemType and BudgetPeriod go through .Value, which matches the required
                        // rules declared for them in budget mode.
                        var export = new FinanceExportBudgetModel
                        {
                            ItemType = _ItemType.Value,
                            BudgetPeriod = BudgetPeriod.Value,
                            Format = Format.Value
                        };
                        await _FinanceService.ExportBudget(UserProfile.Instance.User.CurrentArtistID, export);
                    }
                    // Set only after the service call returns, so a throwing export never shows
                    // the confirmation.
                    ExportCompleted = true;
                }
            }
            catch (OfflineException e)
            {
                ReportError("It looks like you're currently offline, please connect to the " +
                        "internet to be able to request an export");
            }
            catch (HostUnreachableException e)
            {
                ReportError("It looks like we can't connect to the server, please check your " +
                        "connection and try again");
            }
            catch (SimpleHttpResponseException e)
            {
                // A 400 response is reported as invalid input; any other status gets the general
                // message.
                if (e.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    ReportError("Sorry, the data you entered wasn't valid");
                else
                    ReportError("Sorry, something went wrong!");
            }
            catch (Exception e)
            {
                // Only unexpected exceptions are logged. Offline, unreachable-host and HTTP
                // failures are shown to the user without logging.
                LogException(e);
                ReportError("Sorry, something went wrong!");
            }
        }

        #region -- Validation --

        protected override void SetValidationRules()
        {
            // Format is required in both modes.
            Validator.AddRequiredRule(() => Format, "Looks like you forgot to select the format");

            if (TransactionExport)
            {
                // The order check is added only when both dates are set. For example, a start of
                // the 10th with no end date passes, while a start of the 10th and an end of the
                // 9th fails.
                if (StartDate != null && EndDate != null)
                {
                    Validator.AddRule(() => EndDate, () =>
                        RuleResult.Assert(EndDate >= StartDate, "The end date should be on or after the start date"));
                }
            }
            else
            {
                // Budget mode requires an item type and a budget period, and adds no date rules.
                Validator.AddRequiredRule(() => _ItemType, "Looks like you forgot to enter the item type");
                Validator.AddRequiredRule(() => BudgetPeriod, "Looks like you forgot to enter the budget period");
            }
        }

        #endregion
    }
}
