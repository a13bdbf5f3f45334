/*
 * Shows the current artist's finances as a balance text, one combined list of income, expense and
 * balance items, and a line chart of balance history, all read from UserProfile.Instance.User.
 * Initialize looks up the artist's default currency first, because PopulateFinances and the toasts
 * use its symbol. PopulateFinances then rebuilds the balance, the list and the chart. The four
 * messenger subscriptions run it again whenever an income, expense, balance or user-refresh
 * message arrives. Deletes are deferred: an item stays hidden in _DeletingFinanceItems for three
 * seconds, and an Undo toast can cancel the delete in that time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Acr.UserDialogs;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace Renvevik.App.Core.ViewModels
{
	public class FinanceOverviewViewModel : BaseViewModel
	{
		private IFinanceService _FinanceService;
		private ICurrencyService _CurrencyService;
		private IAppMessageService _AppMessageService;

		/// <summary>
		/// MvvmCross messenger subscriptions are held weakly by default, so these tokens are stored
		/// in fields to keep the four handlers subscribed for the life of the view model.
		/// </summary>
		private readonly MvxSubscriptionToken _IncomeToken;
		private readonly MvxSubscriptionToken _ExpenseToken;
		private readonly MvxSubscriptionToken _BalanceToken;
		private readonly MvxSubscriptionToken _UserRefreshedToken;

		private PlotModel _PlotModel;
		public PlotModel PlotModel { get { return _PlotModel; } set { SetProperty(ref _PlotModel, value); } }
		/// <summary>
		/// Invoked at the end of every LoadChart, after PlotModel has been replaced with the new
		/// chart.
		/// </summary>
		public Action ChartLoadedAction;

		/// <summary>
		/// The chart style properties take effect only on the next LoadChart, so a view has to set
		/// them before the chart is built or rebuilt.
		/// </summary>
		public string ChartFontName { get; set; }

		/// <summary>
		/// When null, the OxyPlot default font size is kept.
		/// </summary>
		public double? ChartFontSize { get; set; }

		/// <summary>
		/// When null, LoadChart uses a marker size of 4.
		/// </summary>
		public double? MarkerSize { get; set; }

		/// <summary>
		/// When null, LoadChart uses an interval length of 5 for the bottom axis.
		/// </summary>
		public int? ChartIntervalLengthBottom { get; set; }

		public OxyColor ChartBackgroundColor { get; set; }

		public OxyColor ChartPlotBackgroundColor { get; set; }

		private bool _HaveItems;
		public bool HaveItems
		{
			get { return _HaveItems; }
			set { SetProperty(ref _HaveItems, value); }
		}

		/// <summary>
		/// View models whose delete is still waiting out its three-second delay. LoadFinanceItems
		/// skips any item matching one of these, so a repopulate during that window does not bring
		/// the item back.
		/// </summary>
		private List<FinanceItemViewModel> _DeletingFinanceItems;

		public FinanceOverviewViewModel(IFinanceService financeService, ICurrencyService currencyService, IAppMessageService appMessageService, IMvxMessenger messenger)
		{
			_FinanceService = financeService;
			_CurrencyService = currencyService;
			_AppMessageService = appMessageService;

			_IncomeToken = messenger.Subscribe<IncomeItemUpdatedMessage>(OnIncomeItemUpdatedMessage);
			_ExpenseToken = messenger.Subscribe<ExpenseItemUpdatedMessage>(OnExpenseItemUpdatedMessage);
			_BalanceToken = messenger.Subscribe<BalanceItemUpdatedMessage>(OnBalanceItemUpdatedMessage);
			_UserRefreshedToken = messenger.Subscribe<UserRefreshedMessage>(OnUserRefreshedMessage);

			ChartFontName = "SourceSansPro-Regular";
			ChartPlotBackgroundColor = OxyColor.FromRgb(39, 39, 51);
			ChartBackgroundColor = OxyColors.Transparent;

			_DeletingFinanceItems = new List<FinanceItemViewModel>();

			// Reads UserProfile.Instance.User during construction, so a user must already be
			// loaded when this view model is created.
			SetHeaderText();
		}

		public async override Task Initialize()
		{
			await base.Initialize();
			var currencies = await _CurrencyService.GetCurrencies();
			var user = UserProfile.Instance.User;
			// Find returns null when no currency has the artist's default ID; the symbol is then
			// left out of the balance text and the toasts.
			_Currency = currencies.Find(c => c.ID == user.CurrentArtist.DefaultCurrencyID);
			PopulateFinances(user);
		}

		private string _CurrentBalance;
		public string CurrentBalance
		{
			get { return _CurrentBalance; }
			set { SetProperty(ref _CurrentBalance, value); }
		}

		private string _HeaderText;
		public string HeaderText
		{
			get { return _HeaderText; }
			set { SetProperty(ref _HeaderText, value); }
		}

		public ICommand AddCommand
		{
			get
			{
				return new MvxCommand(() => NavigationService.Navigate<AddFinanceItemViewModel>());
			}
		}

		public ICommand ExportCommand
		{
			get
			{
				return new MvxCommand(() => NavigationService.Navigate<ExportFinanceViewModel, ExportFinanceViewModelNavigation>(new ExportFinanceViewModelNavigation()
				{
					ExportType = "Overview"
				}));
			}
		}

		public ICommand ReloadCommand
		{
			get
			{
				// IsBusy stays true for the whole reload, so a busy indicator bound to it covers
				// both the fetch and the rebuild.
				return new MvxAsyncCommand(async () =>
				{
					IsBusy = true;
					await ReloadDataAsync();
					IsBusy = false;
				});
			}
		}

		private bool _IsBusy;
		public bool IsBusy
		{
			get { return _IsBusy; }
			set { SetProperty(ref _IsBusy, value); }
		}

		private Currency _Currency;
		private ObservableCollection<FinanceItemViewModel> _Items;
		public ObservableCollection<FinanceItemViewModel> Items
		{
			get { return _Items; }
			set { SetProperty(ref _Items, value); }
		}

		/// <summary>
		/// Awaits the service fetch for the current artist, then rebuilds everything from the user
		/// profile's data.
		/// </summary>
		private async Task ReloadDataAsync()
		{
			var user = UserProfile.Instance.User;
			var finances = await _FinanceService.GetFinances(user.CurrentArtist.ID).ConfigureAwait(false);
			PopulateFinances(user);
		}

		/// <summary>
		/// Rebuilds three things: the balance text, the item list and the chart, in that order.
		/// </summary>
		private void PopulateFinances(User user)
		{
			PopulateCurrentBalance(user);
			LoadFinanceItems(user);
			LoadChart(user);
		}

		private void LoadFinanceItems(User user)
		{
			// Merges income, expense and balance items into view models that share the cached
			// DeleteCommand. Items matching a pending delete by ID and ClientID are left out.
			// Balance items get the fixed title "Balance Update". The result is sorted newest Date
			// first, with ties ordered newest Timestamp first.
			var items =
				(from i in user.CurrentArtist.Finances.Income
				 where !_DeletingFinanceItems.Any(financeItemViewModel => i.Equals(financeItemViewModel.ID, financeItemViewModel.ClientID))
				 select new FinanceItemViewModel(i, DeleteCommand, _Currency))
				.Union
				(from e in user.CurrentArtist.Finances.Expenses
				 where !_DeletingFinanceItems.Any(financeItemViewModel => e.Equals(financeItemViewModel.ID, financeItemViewModel.ClientID))
				 select new FinanceItemViewModel(e, DeleteCommand, _Currency))
				.Union(
					from b in user.CurrentArtist.Finances.Balances
					 where !_DeletingFinanceItems.Any(financeItemViewModel => b.Equals(financeItemViewModel.ID, financeItemViewModel.ClientID))
					 select new FinanceItemViewModel(b, DeleteCommand, _Currency)
					 {
						 Title = "Balance Update"
					 })
				 .OrderByDescending(f => f.Date)
				 .ThenByDescending(f => f.Timestamp);

			// Replacing the whole collection raises a single Items property change instead of many
			// collection-change events.
			Items = new ObservableCollection<FinanceItemViewModel>(items);
			HaveItems = Items.Count > 0;
		}

		/// <summary>
		/// Plots balance against each month's position in the sorted keys, not against the date
		/// itself. For example, three history months give points at x = 0, 1 and 2, each labelled
		/// with its "MMM yy" text.
		/// </summary>
		public void LoadChart(User user)
		{
			var balanceHistory = user.CurrentArtist.Finances.BalanceHistory;
			var months = balanceHistory.Keys.OrderBy(d => d).ToList();
			PlotModel = new PlotModel();

			PlotModel.PlotAreaBorderColor = OxyColors.Transparent;
			PlotModel.DefaultFont = ChartFontName;
			PlotModel.Background = ChartBackgroundColor;
			if (ChartFontSize.HasValue)
			{
				PlotModel.DefaultFontSize = ChartFontSize.Value;
			}

			var lineSeries = new LineSeries();
			lineSeries.Color = OxyColor.FromRgb(226, 102, 40);
			lineSeries.Background = ChartPlotBackgroundColor;

			var labels = new Dictionary<double, string>();

			// Starting at the opposite extremes lets the first amount replace both min and max.
			decimal min = decimal.MaxValue;
			decimal max = decimal.MinValue;
			double maxIndex = 0;

			for (int i = 0; i < months.Count; i++)
			{
				var month = months[i];
				var amount = balanceHistory[month];

				lineSeries.Points.Add(new DataPoint(i, (double)amount));

				labels.Add(i, month.ToString("MMM yy"));

				min = Math.Min(min, amount);
				max = Math.Max(max, amount);
				maxIndex = Math.Max(maxIndex, i);
			}

			var balance = user.CurrentArtist.Finances.CurrentBalance;
			var lastDate = months.Last();
			// A point for today's current balance is added after the last month, unless the last
			// key is already today.
			if (lastDate != DateTime.Today)
			{
				// The gap since the last key is expressed as a fraction of the current month. For
				// example, 10 days since the last key in a 30-day month gives 0.333, so with three
				// months the "Today" point sits at x = 2.333.
				double xValue = (((DateTime.Today - lastDate).TotalDays) / (DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month)));
				var currentX = (lineSeries.Points.Count - 1) + xValue;
				lineSeries.Points.Add(new DataPoint((lineSeries.Points.Count - 1) + xValue, (double)balance));
				min = Math.Min(min, balance);
				max = Math.Max(max, balance);
				maxIndex = Math.Max(maxIndex, currentX);
				labels.Add(currentX, "Today");
			}

			lineSeries.StrokeThickness = 3;
			lineSeries.MarkerType = MarkerType.Circle;
			lineSeries.MarkerFill = OxyColor.FromRgb(39, 39, 51);
			lineSeries.MarkerStroke = OxyColor.FromRgb(226, 102, 40);
			lineSeries.MarkerStrokeThickness = 3;
			if (MarkerSize.HasValue)
			{
				lineSeries.MarkerSize = MarkerSize.Value;
			}
			else
			{
				lineSeries.MarkerSize = 4;
			}

			lineSeries.TrackerFormatString = "{0:1}";
			lineSeries.TextColor = OxyColors.White;
			lineSeries.CanTrackerInterpolatePoints = false;

			// The bottom axis is padded by 0.25 on each side. Its formatter labels only x values
			// that exactly match a point, so ticks that fall between points show no text.
			var intlenbottom = ChartIntervalLengthBottom.HasValue ? ChartIntervalLengthBottom.Value : 5;
			PlotModel.Axes.Add(new LinearAxis
			{
				Position = AxisPosition.Bottom,
				TicklineColor = OxyColors.Transparent,
				TextColor = OxyColors.Gray,
				Minimum = -0.25,
				Maximum = maxIndex + 0.25,
				IntervalLength = intlenbottom,
				LabelFormatter = val =>
				{
					return labels.ContainsKey(val) ? labels[val] : string.Empty;
				},
			});

			// The left axis is padded 5 units below the lowest value and 5 above the highest,
			// counting today's balance.
			PlotModel.Axes.Add(new LinearAxis
			{
				Position = AxisPosition.Left,
				TicklineColor = OxyColors.Transparent,
				TextColor = OxyColors.Gray,
				Minimum = (double)min - 5,
				Maximum = (double)max + 5,
				IntervalLength = 10,
			});

			PlotModel.Series.Add(lineSeries);

			// On touch, the nearest real point is found without interpolation, and a toast shows
			// its label, the currency symbol and its Y value. Month labels get a "1 " prefix; the
			// "Today" label gets none.
			PlotModel.TouchCompleted += (sender, e) =>
			{
				var result = lineSeries.GetNearestPoint(e.Position, false);
				var lab = labels[result.DataPoint.X];

				Toast($"{(lab == "Today" ? string.Empty : "1 ")}{lab}: {_Currency?.Symbol}{result.DataPoint.Y}");
			};

			ChartLoadedAction?.Invoke();
		}

		private void SetHeaderText()
		{
			HeaderText = "Hey " + UserProfile.Instance.User.FirstName + ", " + _AppMessageService.GetAppHeaderText(AppPageHeaderTypes.Finance);
		}

		private void PopulateCurrentBalance(User user)
		{
			var currencyText = _Currency?.Symbol;
			// "n2" gives two decimals with group separators for the current culture; for example,
			// 1234.5 shows as "1,234.50" under en-US.
			CurrentBalance = currencyText + user.CurrentArtist.Finances.CurrentBalance.ToString("n2");
		}

		private MvxCommand<FinanceItemViewModel> _DeleteCommand;
		public MvxCommand<FinanceItemViewModel> DeleteCommand
		{
			get
			{
				// Created once and cached, so every FinanceItemViewModel built by LoadFinanceItems
				// holds the same command instance.
				_DeleteCommand = _DeleteCommand ?? new MvxCommand<FinanceItemViewModel>(item =>
				{
					CheckSubscription(() => DeleteItem(item));
				});
				return _DeleteCommand;
			}
		}

		private MvxCommand<FinanceItemViewModel> _ViewItemCommand;
		public ICommand ViewItemCommand
		{
			get
			{
				// Tapping a balance item does nothing. Other items open their detail view,
				// identified by ID, ClientID and type.
				_ViewItemCommand = _ViewItemCommand ?? new MvxCommand<FinanceItemViewModel>(item =>
				{
					//For now, disabling balance item editing

					if (item.ItemType != FinanceItemType.Balance)
					{
						NavigationService.Navigate<FinanceItemViewModel, FinanceItemViewModelNavigation>(new FinanceItemViewModelNavigation(item.ID, item.ClientID, item.ItemType));
					}
				});
				return _ViewItemCommand;
			}
		}

		private MvxCommand _EditBalanceCommand;
		public ICommand EditBalanceCommand
		{
			get
			{
				// The prompt is prefilled with the current balance. Only Ok with text that parses
				// as a decimal creates a balance item dated today. Publishing the update then
				// reaches OnBalanceItemUpdatedMessage, which repopulates the screen. Cancel or
				// unparsable input changes nothing.
				_EditBalanceCommand = _EditBalanceCommand ?? new MvxCommand(async () => await CheckSubscription(async () =>
				{
					var user = UserProfile.Instance.User;
					var currentBalance = user.CurrentArtist.Finances.CurrentBalance.ToString("n2");
					var result = await UserDialogs.PromptAsync(new PromptConfig
					{
						InputType = InputType.DecimalNumber,
						OkText = "Save",
						Message = "Enter the new balance",
						Text = currentBalance
					});

					if (result.Ok)
					{
						if (decimal.TryParse(result.Value, out decimal amount))
						{
							var newBalance = new BalanceItem
							{
								Amount = amount,
								Date = Utility.ConvertDateTimeToOffset(DateTime.Today, 0),
								Timestamp = DateTimeOffset.UtcNow,
							};

							newBalance = await _FinanceService.CreateBalanceItem(user.CurrentArtist.ID, newBalance).ConfigureAwait(false);
							_FinanceService.PublishBalanceItemUpdate();
						}
					}
				}));

				return _EditBalanceCommand;
			}
		}

		/// <summary>
		/// The item is hidden from Items and added to the pending list at once, and the balance
		/// shows "--.--" until the delete finishes or is undone. The delayed work is set up first
		/// so the Undo action can cancel its token.
		/// </summary>
		private void DeleteItem(FinanceItemViewModel financeItemViewModel)
		{
			var user = UserProfile.Instance.User;
			CancellationTokenSource tokenSource = new CancellationTokenSource();
			CancellationToken cancellationToken = tokenSource.Token;
			// Start queues this delegate and DeleteItem returns without waiting for the delay or
			// the service call.
			var deleteItemTask = new Task<Task>(async () =>
			{
				await Task.Delay(3000);
				// Removed before the cancellation check, so in both branches the item is no longer
				// filtered out of later repopulates.
				_DeletingFinanceItems.Remove(financeItemViewModel);
				if (!cancellationToken.IsCancellationRequested)
				{
					if (financeItemViewModel.ItemType == FinanceItemType.Income)
					{
						// Items without a server ID are deleted by their ClientID. The published
						// update then triggers a repopulate through the message handlers.
						await _FinanceService.DeleteIncomeItem(UserProfile.Instance.User.CurrentArtist.ID, financeItemViewModel.ID ?? financeItemViewModel.ClientID).ConfigureAwait(false);
						var itemToRemove = user.CurrentArtist.Finances.Income.FirstOrDefault(i => i.ID == financeItemViewModel.ID);
						user.CurrentArtist.Finances.Income.Remove(itemToRemove);
						_FinanceService.PublishIncomeItemUpdate();
					}
					else if (financeItemViewModel.ItemType == FinanceItemType.Expense)
					{
						await _FinanceService.DeleteExpense(UserProfile.Instance.User.CurrentArtist.ID, financeItemViewModel.ID ?? financeItemViewModel.ClientID).ConfigureAwait(false);
						var itemToRemove = user.CurrentArtist.Finances.Expenses.FirstOrDefault(e => e.ID == financeItemViewModel.ID);
						user.CurrentArtist.Finances.Expenses.Remove(itemToRemove);
						_FinanceService.PublishExpenseItemUpdate();
					}
					else
					{
						await _FinanceService.DeleteBalanceItem(UserProfile.Instance.User.CurrentArtist.ID, financeItemViewModel.ID ?? financeItemViewModel.ClientID).ConfigureAwait(false);
						var itemToRemove = user.CurrentArtist.Finances.Balances.FirstOrDefault(b => b.ID == financeItemViewModel.ID);
						user.CurrentArtist.Finances.Balances.Remove(itemToRemove);
						_FinanceService.PublishBalanceItemUpdate();
					}
				}
				else
				{
					// Undo path: repopulating now shows the item again, because it was just
					// removed from the pending list.
					PopulateFinances(user);
					Toast("Phew...the " + financeItemViewModel.ItemType.ToString().ToLower() + " item has been resurrected!");
				}
			}, cancellationToken);

			_DeletingFinanceItems.Add(financeItemViewModel);
			Items.Remove(financeItemViewModel);

			var currencyText = _Currency?.Symbol;
			CurrentBalance = currencyText + "--.--";

			deleteItemTask.Start();

			// The Undo action only cancels the token. It changes the outcome only if pressed
			// before the three-second delay ends, because the token is checked after that delay.
			Toast(financeItemViewModel.ItemType.ToString() + " has been deleted", new ToastAction()
			{
				Text = "Undo",
				TextColor = System.Drawing.Color.CornflowerBlue,
				Action = () =>
				{
					tokenSource.Cancel();
				}
			});
		}

		#region Message Handlers

		/// <summary>
		/// Each handler ignores the message content and rebuilds everything from the current user
		/// profile.
		/// </summary>
		private void OnIncomeItemUpdatedMessage(IncomeItemUpdatedMessage obj)
		{
			PopulateFinances(UserProfile.Instance.User);
		}

		private void OnExpenseItemUpdatedMessage(ExpenseItemUpdatedMessage obj)
		{
			PopulateFinances(UserProfile.Instance.User);
		}

		private void OnBalanceItemUpdatedMessage(BalanceItemUpdatedMessage obj)
		{
			PopulateFinances(UserProfile.Instance.User);
		}

		private void OnUserRefreshedMessage(UserRefreshedMessage obj)
		{
			PopulateFinances(UserProfile.Instance.User);
		}

		#endregion
	}
}
