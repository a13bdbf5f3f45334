/*
 * Lists the current artist's goals with one status, active or completed, read from
 * UserProfile.Instance. Setting Status, usually from the "Status" bundle entry, rebuilds Goals,
 * the empty text and the header. Goals is rebuilt again on GoalsUpdated and UserRefreshed messages
 * and after ReloadCommand. Deleting is deferred: the goal is hidden at once and tracked in
 * _DeletingGoals. After three seconds a background task either deletes it through the goal service
 * or, if Undo cancelled it, rebuilds the list.
 */
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Xamarin.Essentials;

namespace Renvevik.App.Core.ViewModels
{
    public class GoalsTabViewModel : BaseViewModel
    {
        private readonly MvxSubscriptionToken _GoalsUpdatedToken;
        private readonly MvxSubscriptionToken _UserRefreshedToken;
        private IGoalService _GoalService;
        private IAppMessageService _AppMessageService;
        private ObservableCollection<GoalViewModel> _Goals;
        private GoalStatus _Status;
        private string _EmptyText;
        private string _TitleText;
        private string _HeaderText;
        private bool _NoGoals;
        /// <summary>
        /// Goals that are waiting out the undo window. PopulateGoals leaves them out, so a rebuild
        /// during the delay does not bring them back.
        /// </summary>
        private List<GoalViewModel> _DeletingGoals;
        private MvxCommand<GoalViewModel> _EditGoalCommand;
        private bool _IsBusy;
        private MvxCommand<GoalViewModel> _DeleteCommand;

        public ObservableCollection<GoalViewModel> Goals
        {
            get { return _Goals; }
            set { SetProperty(ref _Goals, value); }
        }

        public GoalStatus Status
        {
            get { return _Status; }
            // The three refresh calls run on every assignment, even when the value is the same as
            // before.
            set
            {
                SetProperty(ref _Status, value);
                PopulateGoals();
                SetEmptyText();
                SetHeaderText();
            }
        }

        public string EmptyText
        {
            get { return _EmptyText; }
            set { SetProperty(ref _EmptyText, value); }
        }

        public string TitleText
        {
            get { return _TitleText; }
            set { SetProperty(ref _TitleText, value); }
        }

        public string HeaderText
        {
            get { return _HeaderText; }
            set { SetProperty(ref _HeaderText, value); }
        }

        public bool NoGoals
        {
            get { return _NoGoals; }
            set { SetProperty(ref _NoGoals, value); }
        }

        public GoalsTabViewModel()
        {
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _GoalsUpdatedToken = messenger.Subscribe<GoalsUpdatedMessage>(OnGoalsUpdatedMessage);
            _UserRefreshedToken = messenger.Subscribe<UserRefreshedMessage>(OnUserRefreshedMessage);

            _GoalService = Mvx.IoCProvider.Resolve<IGoalService>();
            _AppMessageService = Mvx.IoCProvider.Resolve<IAppMessageService>();
            _DeletingGoals = new List<GoalViewModel>();
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            if (parameters.Data.ContainsKey("Status"))
            {
                // Enum.Parse is case-sensitive here and throws if the string names no GoalStatus
                // member.
                Status = (GoalStatus)Enum.Parse(typeof(GoalStatus), parameters.Data["Status"]);
            }

            base.InitFromBundle(parameters);
        }

        private void SetEmptyText()
        {
            EmptyText = Status == GoalStatus.Active ?
                _AppMessageService.GetAppMessage(Common.Enums.AppMessageType.NoActiveGoals) :
                _AppMessageService.GetAppMessage(Common.Enums.AppMessageType.NoCompletedGoals);
        }

        private void SetHeaderText()
        {
            // Joins the user's first name with the header text for the current status, for example
            // "Hey " + name + ", " + active-goals header.
            HeaderText = "Hey " + UserProfile.Instance.User.FirstName + ", " + (Status == GoalStatus.Active ?
                _AppMessageService.GetAppHeaderText(Common.Enums.AppPageHeaderTypes.GoalsActive) :
                _AppMessageService.GetAppHeaderText(Common.Enums.AppPageHeaderTypes.GoalsCompleted));
        }

        private void PopulateGoals()
        {
            // Leaves out goals pending deletion, matched on both ID and ClientID. It wraps each
            // remaining goal with the shared DeleteCommand, keeps those whose status matches, and
            // sorts by TargetDate ascending. For example, active goals due in March and January
            // come out January first.
            var source = UserProfile.Instance.User.CurrentArtist.Goals
                .Where(goal => !_DeletingGoals.Any(goalViewModel => goal.Equals(goalViewModel.ID, goalViewModel.ClientID)))
                .Select(g => new GoalViewModel(g, DeleteCommand))
                .Where(g => g.Status == Status)
                .OrderBy(g => g.TargetDate);

            // A new collection replaces the old one, so bindings get a single property change
            // rather than item-level updates.
            Goals = new ObservableCollection<GoalViewModel>(source);

            NoGoals = Goals.Count == 0;
        }

        public ICommand EditGoalCommand
        {
            get
            {
                // Created on first read and reused after that, unlike AddCommand and
                // ViewGoalCommand, which build a new command on each read.
                _EditGoalCommand = _EditGoalCommand ?? new MvxCommand<GoalViewModel>(goal =>
                {
                    NavigationService.Navigate<AddGoalViewModel, AddGoalViewModelNavigation>(new AddGoalViewModelNavigation(goal.ID, goal.ClientID));
                });

                return _EditGoalCommand;
            }
        }

        public ICommand AddCommand
        {
            get { return new MvxCommand(() => NavigationService.Navigate<AddGoalViewModel>()); }
        }

        public ICommand ViewGoalCommand
        {
            get
            {
                return new MvxCommand<GoalViewModel>(goal =>
                {
                    goal.DetailsCommand.Execute(null);
                });
            }
        }

        private void OnGoalsUpdatedMessage(GoalsUpdatedMessage obj)
        {
            PopulateGoals();
        }

        private void OnUserRefreshedMessage(UserRefreshedMessage obj)
        {
            PopulateGoals();
        }

        public ICommand ReloadCommand => new MvxAsyncCommand(
            async () =>
            {
                // The finally block resets IsBusy even when the reload throws.
                IsBusy = true;
                try
                {
                    await ReloadDataAsync();
                }
                finally
                {
                    IsBusy = false;
                }
            }
        );

        public bool IsBusy
        {
            get { return _IsBusy; }
            set { SetProperty(ref _IsBusy, value); }
        }

        private async Task ReloadDataAsync()
        {
            var user = UserProfile.Instance.User;
            // The goals returned here are not used; PopulateGoals reads from UserProfile.Instance
            // instead. Because of ConfigureAwait(false), PopulateGoals may run on a thread-pool
            // thread.
            var goals = await _GoalService.GetGoals(user.CurrentArtist.ID).ConfigureAwait(false);
            PopulateGoals();
        }

        public MvxCommand<GoalViewModel> DeleteCommand
        {
            get
            {
                _DeleteCommand = _DeleteCommand ?? new MvxCommand<GoalViewModel>(goal =>
                {
                    CheckSubscription(() => DeleteGoal(goal));
                });

                return _DeleteCommand;
            }
        }

        private void DeleteGoal(GoalViewModel goalViewModel)
        {
            // Each deletion gets its own token source, so Undo cancels only this goal.
            var tokenSource = new CancellationTokenSource();
            var cancellationToken = tokenSource.Token;
            // The outer Task<Task> finishes at the first await, so Start returns at once. The
            // token is checked only after the three-second delay.
            var task = new Task<Task>(async () =>
            {
                await Task.Delay(3000);
                // The goal is taken off the pending list before either branch, so PopulateGoals in
                // the undo branch shows it again.
                _DeletingGoals.Remove(goalViewModel);
                if (!cancellationToken.IsCancellationRequested)
                {
                    // Uses the server ID when there is one, otherwise the ClientID.
                    await _GoalService.DeleteGoal(UserProfile.Instance.User.CurrentArtist.ID, goalViewModel.ID ?? goalViewModel.ClientID);
                    _GoalService.PublishGoalUpdate();
                }
                else
                {
                    PopulateGoals();
                    Toast("Phew...the goal has been resurrected!", durationSecs: 3);
                }
            }, cancellationToken);

            // The goal is added to the pending list before it is removed and the task is started,
            // so any PopulateGoals call in between still hides it.
            _DeletingGoals.Add(goalViewModel);
            Goals.Remove(goalViewModel);
            task.Start();

            Toast("Goal has been deleted", new ToastAction
            {
                Text = "Undo",
                TextColor = Color.CornflowerBlue,
                Action = () =>
                {
                    // Undo works only if it is pressed before the delay ends and the token is
                    // checked; after that the delete goes ahead.
                    tokenSource.Cancel();
                }
            }, durationSecs: 3);

            NoGoals = Goals.Count == 0;
        }
    }
}
