/*
 * Wraps one Goal for display: LoadGoal copies the model's fields into change-notifying properties,
 * and the descriptions, percentages and status are worked out from them on each read. Setting Type
 * to Profit starts an async currency lookup whose symbol later prefixes amounts, and
 * CurrencySymbol's setter re-raises the two texts that embed it. A GoalsUpdatedMessage naming this
 * goal's ID or ClientID reloads it from the goals on UserProfile's current artist. Editing
 * navigates with both identifiers, while deleting is handed to the command supplied by whoever
 * created this view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.ViewModels
{
    public class GoalViewModel : BaseViewModel
    {
        /// <summary>
        /// The messenger subscription lasts only as long as this token is held, so it is kept for
        /// the object's lifetime.
        /// </summary>
        private readonly MvxSubscriptionToken _Token;
        private GoalType _Type;
        private int _Initial;
        private int _Target;
        private int _Current;
        private DateTime _TargetDate;
        private DateTime _LastUpdated;
        private ObservableCollection<GoalHistory> _History;
        private string _CurrencySymbol;
        private MvxCommand<GoalViewModel> _DeleteCommand;

        public string ID { get; set; }

        public GoalType Type
        {
            get { return _Type; }
            set
            {
                SetProperty(ref _Type, value);
                // Only profit goals show a currency. The lookup is started without being awaited,
                // so CurrencySymbol arrives after this setter returns, while other types clear it
                // at once.
                if (value == GoalType.Profit)
                {
                    LoadCurrency();
                }
                else
                {
                    CurrencySymbol = null;
                }
            }
        }

        /// <summary>
        /// Looks up the current artist's DefaultCurrencyID among the currencies the service
        /// returns. If nothing matches, the symbol is left null.
        /// </summary>
        private async Task LoadCurrency()
        {
            var currencyService = Mvx.IoCProvider.Resolve<ICurrencyService>();
            var currencies = await currencyService.GetCurrencies();

            var user = UserProfile.Instance.User;

            var currency = currencies.Find(c => c.ID == user.CurrentArtist.DefaultCurrencyID);
            CurrencySymbol = currency?.Symbol;
        }

        public int Initial
        {
            get { return _Initial; }
            set { SetProperty(ref _Initial, value); }
        }

        public int Target
        {
            get { return _Target; }
            set { SetProperty(ref _Target, value); }
        }

        public int Current
        {
            get { return _Current; }
            set { SetProperty(ref _Current, value); }
        }

        public DateTime TargetDate
        {
            get { return _TargetDate; }
            set { SetProperty(ref _TargetDate, value); }
        }

        public DateTime LastUpdated
        {
            get { return _LastUpdated; }
            set { SetProperty(ref _LastUpdated, value); }
        }

        public ObservableCollection<GoalHistory> History
        {
            get { return _History; }
            set { SetProperty(ref _History, value); }
        }

        public string GoalDesc => $"{GetActionWord()} {Utility.GetGoalTypeName(Type)}";

        /// <summary>
        /// Example: Initial 100, Target 500 and symbol $ give "Get from 100 to $500 " followed by
        /// the type name. With Initial 0 the "from" part is dropped.
        /// </summary>
        public string GoalDescInclTarget => $"Get {(Initial != 0 ? $"from {Initial} " : string.Empty)}to {CurrencySymbol}{Target} {Utility.GetGoalTypeName(Type)}";

        private string GetActionWord()
        {
            return Type == GoalType.Profit ? "Make" : "Get";
        }

        /// <summary>
        /// Gives the signed change since Initial, e.g. Initial 10 and Current 7 give " (- 3)". It
        /// is empty whenever Initial is 0.
        /// </summary>
        private string Movement
        {
            get
            {
                string movement = string.Empty;

                if (Initial != 0)
                {
                    if (Current >= Initial)
                    {
                        movement = $" (+ {Current - Initial})";
                    }
                    else if (Current < Initial)
                    {
                        movement = $" (- {Initial - Current})";
                    }
                }

                return movement;
            }
        }

        /// <summary>
        /// Gives the fraction of the distance from Initial to Target covered so far: Initial 20,
        /// Target 120 and Current 70 give 50 / 100 = 0.5. A Target of 0 yields 0, and a Target
        /// equal to a nonzero Initial yields 100.
        /// </summary>
        public double GoalPercentageDecimal
        {
            get
            {
                if (Target == 0)
                {
                    return Target;
                }
                else if ((Target - Initial) == 0)
                {
                    return 100;
                }

                return (double)(Current - Initial) / (Target - Initial);
            }
        }

        /// <summary>
        /// Scales the fraction to percent, so 0.5 becomes 50. Status and OnTarget compare against
        /// this value.
        /// </summary>
        public double GoalPercentage => GoalPercentageDecimal * 100;

        public string GoalProgressDesc => $"{CurrencySymbol}{Current} out of {CurrencySymbol}{Target}";

        /// <summary>
        /// Counts whole days from today until TargetDate, truncated toward zero, and turns negative
        /// once the date has passed.
        /// </summary>
        public int DaysLeft => (int)(TargetDate - DateTime.Today).TotalDays;

        public DateTime Timestamp { get; set; }
        /// <summary>
        /// The goal counts as Completed as soon as GoalPercentage reaches 100, for example when
        /// Current reaches or passes a Target above Initial.
        /// </summary>
        public GoalStatus Status => GoalPercentage >= 100 ? GoalStatus.Completed : GoalStatus.Active;
        public bool Completed => Status == GoalStatus.Completed;
        /// <summary>
        /// Compares progress with a straight-line schedule from Timestamp to TargetDate: 10 days
        /// into a 40-day goal expects 25%, so 30% is on target. Zero progress never counts as on
        /// target.
        /// </summary>
        public bool OnTarget
        {
            get
            {
                var totalDays = (int)(TargetDate - Timestamp.Date).TotalDays;
                var daysElapsed = (DateTime.UtcNow - Timestamp).TotalDays;
                var expectedPercentage = daysElapsed / totalDays * 100;

                return GoalPercentage != 0 && GoalPercentage >= expectedPercentage;
            }
        }

        public string ProgressText
        {
            get
            {
                if (Status == GoalStatus.Completed)
                {
                    return "KILLED IT!";
                }
                else
                {
                    // Counts whole UTC calendar days, so a goal that isn't completed and was
                    // created today reads as early days whatever its progress.
                    var daysElapsed = (DateTime.UtcNow.Date - Timestamp.Date).TotalDays;
                    if (daysElapsed < 1)
                    {
                        return "EARLY DAYS...";
                    }
                    else if (OnTarget)
                    {
                        return "KILLING IT!";
                    }
                    else
                    {
                        return "SLACKING OFF...";
                    }
                }
            }
        }

        public string CurrencySymbol
        {
            get => _CurrencySymbol;
            // GoalDescInclTarget and GoalProgressDesc embed the symbol, so their bindings are told
            // to read them again here.
            set
            {
                SetProperty(ref _CurrencySymbol, value);
                RaisePropertyChanged(nameof(GoalDescInclTarget));
                RaisePropertyChanged(nameof(GoalProgressDesc));
            }
        }
        public string ClientID { get; set; }

        public GoalViewModel(Goal goal, MvxCommand<GoalViewModel> deleteCommand)
        {
            LoadGoal(goal);

			var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
			_Token = messenger.Subscribe<GoalsUpdatedMessage>(OnGoalsUpdatedMessage);
            _DeleteCommand = deleteCommand;
        }

        /// <summary>
        /// Finds the goal on the current artist by ID and ClientID. If none matches, the current
        /// values stay as they are.
        /// </summary>
        private void LoadGoal(string id, string clientID)
        {
            var goal = UserProfile.Instance.User.CurrentArtist.Goals.FirstOrDefault(g => g.Equals(id, clientID));

            if (goal != null)
            {
                LoadGoal(goal);
            }
        }

        private void LoadGoal(Goal goal)
        {
            ID = goal.ID;
            ClientID = goal.ClientID;
            // Setting Type here also starts or clears the currency lookup.
            Type = goal.Type;
            Initial = goal.Initial;
            Target = goal.Target;
            Current = goal.Current;
            // DateTimeOffset values are stored as UTC DateTimes, which OnTarget and ProgressText
            // compare with DateTime.UtcNow.
            TargetDate = goal.TargetDate.UtcDateTime;
            LastUpdated = goal.LastUpdated.UtcDateTime;
            // History is copied into a new collection rather than sharing the model's list.
            History = new ObservableCollection<GoalHistory>(goal.History);
            Timestamp = goal.Timestamp.UtcDateTime;
        }

        public ICommand EditCommand => new MvxCommand(() => NavigationService.Navigate<AddGoalViewModel, AddGoalViewModelNavigation>(new AddGoalViewModelNavigation(ID, ClientID)));
        /// <summary>
        /// Ignores the command parameter and passes this view model to the owner's delete command.
        /// Nothing happens if no command was supplied.
        /// </summary>
        public MvxCommand<GoalViewModel> DeleteCommand => new MvxCommand<GoalViewModel>((vm) => _DeleteCommand?.Execute(this));

        public ICommand DetailsCommand => new MvxCommand(() =>
        {
            // A LastUpdated whose date is DateTime.MinValue is treated as unset, so the creation
            // Timestamp is shown instead.
            Toast($"Initial: {CurrencySymbol}{Initial}, Current: {CurrencySymbol}{Current}{Environment.NewLine}Last Updated: {(LastUpdated.Date == DateTime.MinValue ? Timestamp.ToString("d") : LastUpdated.ToString("d"))}", null, false, 3);
        });

        private void OnGoalsUpdatedMessage(GoalsUpdatedMessage obj)
        {
            // Reacts when either identifier is non-null and matches, which also covers goals known
            // only by ClientID. The reload then looks the goal up by the message's own pair.
            if (StringExtensions.IsNotNullAndEquals(obj.ID, ID) || StringExtensions.IsNotNullAndEquals(obj.ClientID, ClientID))
            {
                LoadGoal(obj.ID, obj.ClientID);
            }
        }
    }
}
