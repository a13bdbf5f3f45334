/*
 * Drives the add/edit goal screen for the current artist. Prepare stores the goal identifiers from
 * navigation, and Initialize either loads that goal from the cached artist data or fills defaults
 * for a new one. Changing Type or IsLinkedToSocialProfile recomputes the social-profile properties
 * and can overwrite Initial, Current and LinkedSocialProfileID. MainActionCommand picks AddAsync
 * or SaveAsync from NewGoal. Each of those validates, calls the goal service, publishes the
 * update, tracks analytics and closes the screen; on an exception it logs, shows a toast and
 * leaves the screen open.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmValidation;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.ViewModels
{
    public class AddGoalViewModel : BaseViewModel, ISubscriptionRequired, IMvxViewModel<AddGoalViewModelNavigation>
    {
        private readonly IGoalService _GoalService;

        /// <summary>
        /// Maps each GoalType to the platform it is measured on, or null for goals with no
        /// platform; it is built in Initialize, so the social properties cannot be read before
        /// that.
        /// </summary>
        private Dictionary<GoalType, SocialInsightsPlatform?> _GoalSocialMappings;
        private bool _NewGoal;
        private ObservableCollection<GoalType> _Types;
        private GoalType _Type;
        private string _ActionTitle;
        private int _Initial;
        private DateTime _TargetDate;
        private int _Target;
        private int _Current;
        private string _Title;
        private bool _IsLinkedToSocialProfile;

        public string ID { get; set; }
        public string ClientID { get; set; }

        public AddGoalViewModel(IGoalService goalService)
        {
            _GoalService = goalService;
        }

        /// <summary>
        /// A null parameter or null identifiers leave both IDs null, which Initialize treats as a
        /// new goal.
        /// </summary>
        public void Prepare(AddGoalViewModelNavigation parameter)
        {
            ID = parameter?.ID;
            ClientID = parameter?.ClientID;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Types holds every enum value in declaration order, and TypeDisplayNames is built
            // from it so both lists share indices.
            Types = new ObservableCollection<GoalType>((GoalType[])Enum.GetValues(typeof(GoalType)));
            TypeDisplayNames = new ObservableCollection<string>(Types.Select(t => Utility.GetGoalTypeName(t)));
            // Must run after Types is assigned, because it reads Types, and before Type is set,
            // because the Type setter notifies the properties that read the mapping.
            SetGoalSocialMappings();

            if (ID != null || ClientID != null)
            {
                Title = "EDIT GOAL";
                // NewGoal is set to false before Type so that the Type setter does not reset
                // Initial and the link flag while an existing goal is being loaded.
                NewGoal = false;
                ActionTitle = "SAVE";

                // Looks up the goal in the cached goals of the current artist using both
                // identifiers; the following lines assume a match is found.
                var goal = UserProfile.Instance.User.CurrentArtist.Goals.FirstOrDefault(g => g.Equals(ID, ClientID));
                Type = Types.First(t => t == goal.Type);
                Initial = goal.Initial;
                TargetDate = goal.TargetDate.Date;
                Target = goal.Target;
                Current = goal.Current;
                LinkedSocialProfileID = goal.LinkedSocialProfileID;
                // With true, the setter replaces the LinkedSocialProfileID assigned above with the
                // profile's ID and overwrites Current with the profile's live count when it has
                // one; with false, it clears the ID.
                IsLinkedToSocialProfile = goal.IsLinkedToSocialProfile;
                AnalyticsManager.TrackEvent("Edit Goal Launched");
            }
            else
            {
                Title = "NEW GOAL";
                NewGoal = true;
                ActionTitle = "ADD";
                // The Type setter resets Initial to 0 and the link flag to false here, because
                // NewGoal is already true.
                Type = Types[0];
                IsLinkedToSocialProfile = false;
                AnalyticsManager.TrackEvent("Add Goal Launched");
            }
        }

        private void SetGoalSocialMappings()
        {
            _GoalSocialMappings = new Dictionary<GoalType, SocialInsightsPlatform?>()
            {
                { GoalType.FacebookLikes, SocialInsightsPlatform.Facebook },
                { GoalType.InstagramFollowers, SocialInsightsPlatform.Instagram },
                { GoalType.LoudUpConnections, SocialInsightsPlatform.LoudUp },
                { GoalType.SoundCloudPlays, SocialInsightsPlatform.SoundCloud },
                { GoalType.TwitterFollowers, SocialInsightsPlatform.Twitter },
                { GoalType.YouTubeViews, SocialInsightsPlatform.YouTube },
            };

            // Every GoalType value without a platform gets a null entry, so the indexer lookups on
            // Type never miss a key.
            IEnumerable<GoalType> otherGoals = Types.Where(t => !_GoalSocialMappings.ContainsKey(t));
            foreach (GoalType otherGoal in otherGoals)
            {
                _GoalSocialMappings.Add(otherGoal, null);
            }
        }

        #region Binding Properties

        public bool NewGoal
        {
            get
            {
                return _NewGoal;
            }
            set
            {
                SetProperty(ref _NewGoal, value);
            }
        }

        public ObservableCollection<GoalType> Types
        {
            get
            {
                return _Types;
            }
            set
            {
                SetProperty(ref _Types, value);
            }
        }

        public ObservableCollection<string> TypeDisplayNames { get; set; }

        public GoalType Type
        {
            get
            {
                return _Type;
            }
            set
            {
                SetProperty(ref _Type, value);
                RaisePropertyChanged(nameof(HaveSocialProfile));
                RaisePropertyChanged(nameof(IsSocial));
                RaisePropertyChanged(nameof(SocialProfile));
                RaisePropertyChanged(nameof(SocialPlatformName));
                RaisePropertyChanged(nameof(SocialPlatformUsername));

                // Only a new goal discards the link and the starting value when its type changes;
                // an edited goal keeps its figures.
                if (NewGoal)
                {
                    IsLinkedToSocialProfile = false;
                    Initial = 0;
                }
            }
        }

        public string ActionTitle
        {
            get
            {
                return _ActionTitle;
            }
            set
            {
                SetProperty(ref _ActionTitle, value);
            }
        }

        /// <summary>
        /// True when the selected type maps to a platform.
        /// </summary>
        public bool IsSocial => _GoalSocialMappings[Type] != null;

        public bool HaveSocialProfile => SocialProfile?.IsConfigured ?? false;

        public SocialProfile SocialProfile
        {
            get
            {
                if (IsSocial)
                {
                    // Returns the artist's profile for the platform that Type maps to; non-social
                    // types give null.
                    return UserProfile.Instance.User.CurrentArtist.Social.GetByPlatform(_GoalSocialMappings[Type].Value);
                }

                return null;
            }
        }

        public string SocialPlatformName => IsSocial ? _GoalSocialMappings[Type].Value.ToString() : string.Empty;

        public string SocialPlatformUsername
        {
            get
            {
                // Prefers the handle, so a Username of "band" shows as "@band"; an empty Username
                // falls back to the profile Name, and a non-social or unconfigured profile gives
                // an empty string.
                return IsSocial && HaveSocialProfile
                    ? !string.IsNullOrEmpty(SocialProfile.Username)
                        ? $"@{ SocialProfile.Username }"
                        : SocialProfile.Name
                    : string.Empty;
            }
        }

        public int Initial
        {
            get
            {
                return _Initial;
            }
            set
            {
                SetProperty(ref _Initial, value);
            }
        }

        public DateTime TargetDate
        {
            get
            {
                return _TargetDate;
            }
            set
            {
                SetProperty(ref _TargetDate, value);
            }
        }

        public int Target
        {
            get
            {
                return _Target;
            }
            set
            {
                SetProperty(ref _Target, value);
            }
        }

        public int Current
        {
            get
            {
                return _Current;
            }
            set
            {
                SetProperty(ref _Current, value);
            }
        }

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetProperty(ref _Title, value);
            }
        }

        public bool IsLinkedToSocialProfile
        {
            get
            {
                return _IsLinkedToSocialProfile;
            }
            set
            {
                SetProperty(ref _IsLinkedToSocialProfile, value);
                // Linking copies the profile's count: into Initial for a new goal, or into Current
                // for an edited one. The cast to int drops any fraction.
                if (value)
                {
                    if (SocialProfile != null)
                    {
                        LinkedSocialProfileID = SocialProfile.ID;

                        if (NewGoal && SocialProfile.Current.HasValue)
                        {
                            Initial = (int)SocialProfile.Current.Value;
                        }
                        else if (!NewGoal && SocialProfile.Current.HasValue)
                        {
                            Current = (int)SocialProfile.Current.Value;
                        }
                    }
                    else
                    {
                        LinkedSocialProfileID = null;
                    }
                } 
                else
                {
                    LinkedSocialProfileID = null;
                }
            }
        }

        public string LinkedSocialProfileID { get; set; }

        #endregion Binding Properties

        public ICommand LoadDatePickerCommand
        {
            get
            {
                // A new command is built on each get. A TargetDate still at DateTime.MinValue
                // means no date has been chosen, so the picker opens on today, and dates before
                // today cannot be picked.
                return new MvxAsyncCommand(async () =>
                {
                    var dateResult = await UserDialogs.DatePromptAsync(new DatePromptConfig
                    {
                        MinimumDate = DateTime.Today,
                        Title = "Select a date",
                        OkText = "OK",
                        CancelText = "Cancel",
                        SelectedDate = TargetDate == DateTime.MinValue ? DateTime.Today : TargetDate,
                    });

                    UpdateDate(dateResult);
                });
            }
        }

        private void UpdateDate(DatePromptResult dateResult)
        {
            // A cancelled prompt leaves TargetDate unchanged.
            if (dateResult.Ok)
            {
                TargetDate = dateResult.SelectedDate;
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return new MvxAsyncCommand(AddAsync);
            }
        }

        private async Task AddAsync()
        {
            // Invalid input leaves the screen open and creates nothing.
            if (!Validate())
            {
                return;
            }

            var user = UserProfile.Instance.User;

            try
            {
                // A new goal starts with Current equal to Initial.
                var goal = new Goal
                {
                    Type = Type,
                    Initial = Initial,
                    Current = Initial,
                    Target = Target,
                    TargetDate = TargetDate.ConvertDateTimeToOffset(),
                    Timestamp = DateTimeOffset.UtcNow,
                    LinkedSocialProfileID = LinkedSocialProfileID,
                };

                goal = await _GoalService.CreateGoal(user.CurrentArtist.ID, goal)
                    .ConfigureAwait(false);

                _GoalService.PublishGoalUpdate();
                AnalyticsManager.TrackEvent("New Goal Created", new Dictionary<string, object> { { "Type", Type.ToString() } });

                // The congratulation is shown only when the artist has exactly one goal and no
                // tasks.
                if (user.CurrentArtist.Goals.Count == 1 && user.CurrentArtist.Tasks.Count == 0)
                {
                    // The delayed toast is not awaited, so the screen closes without waiting for
                    // it.
                    Task.Delay(1000)
                        .ContinueWith(t => Toast("Congratulations on setting your 1st goal, you are well on your way to world domination!", null, true, 3));
                }

                // Closing happens only after a successful create; a failure keeps the screen open,
                // so the user can retry.
                await NavigationService.Close(this);
            }
            catch (Exception exception)
            {
                LogException(exception);
                Toast("Sorry, something went wrong. Could you please try again?", null, true, 3);
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return new MvxAsyncCommand(SaveAsync);
            }
        }

        private async Task SaveAsync()
        {
            if (!Validate())
            {
                return;
            }

            var user = UserProfile.Instance.User;

            try
            {
                // Updates the cached goal object in place before sending it to the service.
                var goal = user.CurrentArtist.Goals.FirstOrDefault(g => g.Equals(ID, ClientID));
                goal.Type = Type;
                goal.Initial = Initial;
                goal.Target = Target;
                goal.TargetDate = TargetDate.ConvertDateTimeToOffset();

                // LastUpdated is stamped only when the progress value actually changes.
                if (goal.Current != Current)
                {
                    goal.LastUpdated = DateTimeOffset.UtcNow;
                }

                // Computed before goal.Current is overwritten, but after Target is updated. With
                // old Current 80, Target 100 and new Current 100, it is true and the toast says
                // "meeting"; with 120 it says "exceeding". A goal already at or above its target
                // gives false.
                var completedGoal = goal.Current < goal.Target && Current >= goal.Target;

                goal.Current = Current;
                goal.LinkedSocialProfileID = LinkedSocialProfileID;

                goal = await _GoalService.EditGoal(user.CurrentArtist.ID, goal)
                    .ConfigureAwait(false);

                _GoalService.PublishGoalUpdate(goal.ID, goal.ClientID);
                AnalyticsManager.TrackEvent("Goal Updated", new Dictionary<string, object> { { "Type", Type.ToString() }, { "Completed", completedGoal.ToString() } });

                if (completedGoal)
                {
                    Toast($"Congratulations on {(goal.Current == goal.Target ? "meeting" : "exceeding")} your goal!", null, true, 3);
                }

                await NavigationService.Close(this);
            }
            catch (Exception exception)
            {
                LogException(exception);
                Toast("Sorry, something went wrong. Could you please try again?", null, true, 3);
            }
        }

        public ICommand MainActionCommand
        {
            get
            {
                // Re-evaluated on each get, so the button follows the current NewGoal value.
                if (NewGoal)
                {
                    return AddCommand;
                }

                return SaveCommand;
            }
        }

        public ICommand GoToSocialProfileCommand
        {
            get
            {
                // For a non-social type, GetValueOrDefault passes the enum's default value, and
                // SocialProfile is null.
                return new MvxCommand(() => Utility.GoToSocialPage(_GoalSocialMappings[Type].GetValueOrDefault(), SocialProfile));
            }
        }

        public ICommand GoToSocialPageCommand
        {
            get
            {
                return new MvxCommand(() => NavigationService.Navigate<SocialViewModel>(null, default(CancellationToken)));
            }
        }

        protected override void SetValidationRules()
        {
            this.Validator.AddRequiredRule(() => Type, "Looks like you forgot to enter the goal type");
            this.Validator.AddRule(() => TargetDate, () => RuleResult.Assert(TargetDate != DateTime.MinValue, "Looks like you forgot to enter the target date"));

            // The past-date rule is added only when NewGoal is true at the time the rules are set,
            // so an edited goal can keep a target date that has already passed.
            if (NewGoal)
            {
                this.Validator.AddRule(() => TargetDate, () => RuleResult.Assert(TargetDate >= DateTime.Today, "The target date cannot be a date in the past"));
            }

            this.Validator.AddRule(() => Target, () => RuleResult.Assert(Target > 0, "Looks like you forgot to enter the target"));
            // Initial 500 with Target 500 fails, because the target must be strictly above the
            // starting value.
            this.Validator.AddRule(() => Target, () => RuleResult.Assert(Target > Initial, "Looks like you have already hit your target"));
        }
    }
}
