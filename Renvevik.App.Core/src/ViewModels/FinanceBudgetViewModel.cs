/*
 * Drives a finance budget screen that shows either the income or the expense budget for the user's
 * current artist, comparing planned amounts with actual amounts for a chosen period. Initialize
 * resolves the artist's default currency, builds the four period filters and selects income; each
 * change of Income or Filter rebuilds the rows through PopulateBudget. PopulateBudget filters the
 * user's income or expense records by period, sums them per type against the budget entries, and
 * sets the totals and their colors. Messenger updates, reloads and the add and edit dialogs all
 * feed back into that same rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.ViewModels
{
	public class FinanceBudgetViewModel : BaseViewModel
	{
		#region Private Properties

		private readonly IFinanceService _FinanceService;
		private readonly ICurrencyService _CurrencyService;
		private readonly IAppMessageService _AppMessageService;

		/// <summary>
		/// The tokens are held in fields because the MvvmCross messenger keeps its subscriptions
		/// only as long as their tokens are referenced.
		/// </summary>
		private readonly MvxSubscriptionToken _BudgetToken;
		private readonly MvxSubscriptionToken _IncomeToken;
		private readonly MvxSubscriptionToken _ExpenseToken;
		private readonly MvxSubscriptionToken _UserRefreshedToken;

		#endregion

		#region Bindings

		private bool _Income;
		/// <summary>
		/// The setter also raises change events for the colors and labels derived from this flag,
		/// then rebuilds the rows, because the list switches between income and expense data.
		/// </summary>
		public bool Income
		{
			get { return _Income; }
			set
			{
				SetProperty(ref _Income, value, nameof(Income));
				RaisePropertyChanged(nameof(IncomeColor));
				RaisePropertyChanged(nameof(ExpensesColor));
				RaisePropertyChanged(nameof(PlannedLabel));
				RaisePropertyChanged(nameof(ActualLabel));
				PopulateBudget(UserProfile.Instance.User);
			}
		}

		public Color IncomeColor
		{
			get { return Income ? Color.FromArgb(232, 97, 42) : Color.FromArgb(144, 144, 154); }
		}

		public Color ExpensesColor
		{
			get { return Income ? Color.FromArgb(144, 144, 154) : Color.FromArgb(232, 97, 42); }
		}

		private Currency _Currency;

		private string _PlannedTotal;
		public string PlannedTotal
		{
			get { return _PlannedTotal; }
			set
			{
				SetProperty(ref _PlannedTotal, value, nameof(PlannedTotal));
			}
		}

		private string _ActualTotal;
		public string ActualTotal
		{
			get { return _ActualTotal; }
			set
			{
				SetProperty(ref _ActualTotal, value, nameof(ActualTotal));
			}
		}

		public string PlannedLabel
		{
			get { return string.Format("PLANNED {0}", (Income ? "INCOME" : "EXPENSES")); }
		}

		public string ActualLabel
		{
			get { return string.Format("ACTUAL {0}", (Income ? "INCOME" : "EXPENSES")); }
		}

		private Color _ActualColor;
		public Color ActualColor
		{
			get { return _ActualColor; }
			set
			{
				SetProperty(ref _ActualColor, value, nameof(ActualColor));
			}
		}

		private ObservableCollection<FinanceBudgetItemViewModel> _Items;
		public ObservableCollection<FinanceBudgetItemViewModel> Items
		{
			get { return _Items; }
			set
			{
				SetProperty(ref _Items, value, nameof(Items));
			}
		}

		/// <summary>
		/// Computed, so PopulateBudget raises its change event itself after replacing Items.
		/// </summary>
		public bool HaveItems
		{
			get { return Items?.Count > 0; }
		}
		#endregion

		#region Constructor

		public FinanceBudgetViewModel() : base()
		{
			_FinanceService = MvvmCross.Mvx.IoCProvider.Resolve<IFinanceService>();
			_CurrencyService = MvvmCross.Mvx.IoCProvider.Resolve<ICurrencyService>();
			_AppMessageService = MvvmCross.Mvx.IoCProvider.Resolve<IAppMessageService>();

			var messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();

			// All four messages lead to the same guarded rebuild in Reload.
			_IncomeToken = messenger.Subscribe<IncomeItemUpdatedMessage>(OnIncomeItemUpdatedMessage);
			_ExpenseToken = messenger.Subscribe<ExpenseItemUpdatedMessage>(OnExpenseItemUpdatedMessage);
			_BudgetToken = messenger.Subscribe<BudgetItemUpdatedMessage>(OnBudgetItemUpdatedMessage);
			_UserRefreshedToken = messenger.Subscribe<UserRefreshedMessage>(OnUserRefreshedMessage);

			SetHeaderText();
		}
		#endregion

		#region Methods

		public override async Task Initialize()
		{
			await base.Initialize();

			var currencies = await _CurrencyService.GetCurrencies();
			var user = UserProfile.Instance.User;

			// The currency must be set before PopulateFilters, because selecting the first filter
			// already calls PopulateBudget, which reads _Currency.Symbol.
			_Currency = currencies.Find(c => c.ID == user.CurrentArtist.DefaultCurrencyID);

			PopulateFilters();

			// Rebuilds a second time, now for the income side, after the filter selection has
			// already built the rows once.
			Income = true;
		}

		#endregion

		#region Filters

		private ObservableCollection<FilterViewModel<FinanceItemViewModel>> _Filters;
		public ObservableCollection<FilterViewModel<FinanceItemViewModel>> Filters
		{
			get { return _Filters; }
			set
			{
				SetProperty(ref _Filters, value, nameof(Filters));
			}
		}

		private FilterViewModel<FinanceItemViewModel> _Filter;
		/// <summary>
		/// Keeps exactly one filter marked Selected, then rebuilds the rows, since both the period
		/// and the monthly or yearly planned amounts depend on it.
		/// </summary>
		public FilterViewModel<FinanceItemViewModel> Filter
		{
			get { return _Filter; }
			set
			{
				SetProperty(ref _Filter, value, nameof(Filter));
				foreach (var filter in Filters.Where(f => f != Filter))
				{
					filter.Selected = false;
				}
				Filter.Selected = true;

				PopulateBudget(UserProfile.Instance.User);
			}
		}

		#endregion

		#region Commands

		public ICommand IncomeSelectedCommand
		{
			get { return new MvxCommand(() => Income = true); }
		}

		public ICommand ExpensesSelectedCommand
		{
			get { return new MvxCommand(() => Income = false); }
		}

		public ICommand ReloadCommand
		{
			// IsBusy brackets the fetch so the view can show progress while the budget is
			// downloaded and the rows are rebuilt.
			get { return new MvxAsyncCommand(async () => { IsBusy = true; await ReloadDataAsync(); IsBusy = false; }); }
		}

		private bool _IsBusy;
		public bool IsBusy
		{
			get { return _IsBusy; }
			set
			{
				SetProperty(ref _IsBusy, value, nameof(IsBusy));
			}
		}

		#endregion

		public MvxCommand<FinanceBudgetItemViewModel> EditCommand
		{
			get
			{
				// Opens the add-budget dialog in edit mode for an existing row, passing its
				// monthly planned amount.
				return new MvxCommand<FinanceBudgetItemViewModel>((item) =>
				{
					decimal planned;

					var itemType = item.Type is IncomeType ? FinanceItemType.Income : FinanceItemType.Expense;

					// The displayed text is turned back into a number by removing the currency
					// symbol; if parsing fails, planned stays zero.
					decimal.TryParse(item.Planned?.Replace(_Currency.Symbol, string.Empty), out planned);

					// Rows under a yearly filter show twelve times the monthly amount, so the
					// value is divided back: a displayed 3000 becomes 250 per month.
					if (Filter.Text.ToUpper().Contains("YEAR") && planned != decimal.Zero)
					{
						planned /= 12;
					}
					CheckSubscription(() => ShowAddDialogAction?.Invoke(new DialogAddBudgetViewModel(itemType, item.Type, false, _Currency.Symbol, planned)));
				});
			}
		}

		private string _HeaderText;
		public string HeaderText
		{
			get { return _HeaderText; }
			set { SetProperty(ref _HeaderText, value, nameof(HeaderText)); }
		}

		#region Private Methods

		private async Task ReloadDataAsync()
		{
			var user = UserProfile.Instance.User;

			// Stores the fetched budget on the shared user profile before rebuilding, so later
			// rebuilds from messages use it too.
			var budget = await _FinanceService.GetBudget(user.CurrentArtist.ID).ConfigureAwait(false);

			user.CurrentArtist.Finances.Budget = budget;

			PopulateBudget(user);
		}

		private void PopulateBudget(User user)
		{
			var financeItems = GetFinanceItems(user);

			var totalPlanned = decimal.Zero;
			var totalActual = decimal.Zero;

			var financeBudgetItems = new List<FinanceBudgetItemViewModel>();

			// Both "Current Year" and "Last Year" contain YEAR; the two month filters do not.
			var isYear = Filter.Text.ToUpper().Contains("YEAR");

			if (Income)
			{
				var incomeItems = user.CurrentArtist.Finances.Budget.Income;

				foreach (var item in incomeItems)
				{
					// Actual is the sum of all filtered records whose type matches this budget
					// entry; with no matching records it is zero.
					var actual = financeItems.Where(f => (IncomeType)f.Type == item.Type).Select(f => f.Amount).Sum();
					totalActual += actual;

					var planned = item.Amount;

					// Budget amounts are monthly, so a yearly period multiplies them: 250 becomes
					// 3000.
					if (isYear)
					{
						planned *= 12;
					}
					totalPlanned += planned;

					financeBudgetItems.Add(new FinanceBudgetItemViewModel(item.Type, planned, actual, GetActualColor(planned, actual), _Currency, EditCommand));
				}
			}
			else
			{
				var expenseItems = user.CurrentArtist.Finances.Budget.Expenses;

				foreach (var item in expenseItems)
				{

					var actual = financeItems.Where(f => (ExpenseType)f.Type == item.Type).Select(f => f.Amount).Sum();
					totalActual += actual;

					var planned = item.Amount;

					if (isYear)
					{
						planned *= 12;
					}
					totalPlanned += planned;

					financeBudgetItems.Add(new FinanceBudgetItemViewModel(item.Type, planned, actual, GetActualColor(planned, actual), _Currency, EditCommand));
				}
			}

			// Record types that have no budget entry still get a row, with a planned amount of
			// zero, so their spending or earnings count in the actual total.
			var userDefinedItems = financeItems.GroupBy(f => f.Type).Where(f => financeBudgetItems.Find(fb => fb.Type.Equals(f.Key)) == null);

			foreach (var item in userDefinedItems)
			{
				var type = item.Key;

				var actual = item.Sum(f => f.Amount);
				totalActual += actual;

				financeBudgetItems.Add(new FinanceBudgetItemViewModel(type, decimal.Zero, actual, GetActualColor(decimal.Zero, actual), _Currency, EditCommand));
			}

			// A new collection is assigned instead of changing the old one, so a single Items
			// change notifies the view.
			Items = new ObservableCollection<FinanceBudgetItemViewModel>(financeBudgetItems);

			// Totals use the "n2" format, two decimals with group separators, after the currency
			// symbol; 3000 becomes the symbol followed by 3,000.00.
			PlannedTotal = _Currency.Symbol + totalPlanned.ToString("n2");
			ActualTotal = _Currency.Symbol + totalActual.ToString("n2");
			ActualColor = GetActualColor(totalPlanned, totalActual);

			RaisePropertyChanged(nameof(HaveItems));
		}

		public ICommand AddCommand
		{
			get
			{
				return new MvxCommand(() =>
				{
					var itemType = Income ? FinanceItemType.Income : FinanceItemType.Expense;

					// Opens the same dialog in add mode, with no type chosen and a zero amount.
					CheckSubscription(() => ShowAddDialogAction?.Invoke(new DialogAddBudgetViewModel(itemType, null, true, _Currency.Symbol, decimal.Zero)));
				});
			}
		}

		public ICommand ExportCommand
		{
			get
			{
				// Sends the period text and the income or expense choice to the export screen as
				// strings.
				return new MvxCommand(() => NavigationService.Navigate<ExportFinanceViewModel, ExportFinanceViewModelNavigation>(new ExportFinanceViewModelNavigation { ExportType = "Budget", BudgetPeriod = Filter?.Text, ItemType = Income ? FinanceItemType.Income.ToString() : FinanceItemType.Expense.ToString() }));
			}
		}

		public Action<DialogAddBudgetViewModel> ShowAddDialogAction { get; set; }

		/// <summary>
		/// Equality counts as on target on both sides: income meeting its plan and expenses
		/// matching their plan both get the first color. For expenses, planned 0 with actual 50 is
		/// over budget and gets the other color.
		/// </summary>
		private Color GetActualColor(decimal planned, decimal actual)
		{
			if (Income)
			{
				if (actual >= planned)
				{
					return Color.FromArgb(134, 177, 2);
				}
				else
				{
					return Color.FromArgb(215, 65, 51);
				}
			}
			else
			{
				if (actual > planned)
				{
					return Color.FromArgb(215, 65, 51);
				}
				else
				{
					return Color.FromArgb(134, 177, 2);
				}
			}
		}

		/// <summary>
		/// Wraps each raw record in an item view model with the current currency, then applies the
		/// selected filter's period predicate.
		/// </summary>
		private IEnumerable<FinanceItemViewModel> GetFinanceItems(User user)
		{
			IEnumerable<FinanceItemViewModel> financeItems = null;

			if (Income)
			{
				financeItems = user.CurrentArtist.Finances.Income.Select(i => new FinanceItemViewModel(i, null, _Currency));
			}
			else
			{
				financeItems = user.CurrentArtist.Finances.Expenses.Select(e => new FinanceItemViewModel(e, null, _Currency));
			}

			return Filter.Action(financeItems);
		}

		private void PopulateFilters()
		{
			Filters = new ObservableCollection<FilterViewModel<FinanceItemViewModel>>();

			Filters.Add(new FilterViewModel<FinanceItemViewModel>
			{
				Text = "Current Month",
				Action = (items) => items.Where(i => i.Date.Month == DateTime.Today.Month && i.Date.Year == DateTime.Today.Year)
			});

			Filters.Add(new FilterViewModel<FinanceItemViewModel>
			{
				Text = "Last Month",
				Action = (items) => items.Where(i => i.Date.Month == DateTime.Today.AddMonths(-1).Month && i.Date.Year == DateTime.Today.AddMonths(-1).Year)
			});

			Filters.Add(new FilterViewModel<FinanceItemViewModel>
			{
				Text = "Current Year",
				Action = (items) => items.Where(i => i.Date.Year == DateTime.Today.Year)
			});

			Filters.Add(new FilterViewModel<FinanceItemViewModel>
			{
				Text = "Last Year",
				Action = (items) => items.Where(i => i.Date.Year == DateTime.Today.AddYears(-1).Year)
			});

			Filter = Filters[0];
		}
		private void SetHeaderText()
		{
			// Built once in the constructor from the user's first name and the finance page header
			// message.
			HeaderText = $"Hey {UserProfile.Instance.User.FirstName}, {_AppMessageService.GetAppHeaderText(AppPageHeaderTypes.Finance)}";
		}

		#endregion

		#region Message Hubs

		private void OnIncomeItemUpdatedMessage(IncomeItemUpdatedMessage obj)
		{
			Reload();
		}

		private void OnExpenseItemUpdatedMessage(ExpenseItemUpdatedMessage obj)
		{
			Reload();
		}

		private void OnBudgetItemUpdatedMessage(BudgetItemUpdatedMessage obj)
		{
			Reload();
		}

		private void OnUserRefreshedMessage(UserRefreshedMessage obj)
		{
			Reload();
		}

		/// <summary>
		/// Messages can arrive before Initialize has set the currency and filters that
		/// PopulateBudget needs, so rebuilding waits until the currency is known.
		/// </summary>
		private void Reload()
		{
			if (_Currency != null)
			{
				PopulateBudget(UserProfile.Instance.User);
			}
		}
		#endregion
	}
}
