using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using MvvmCross.Commands;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;

namespace Renvevik.App.Core.ViewModels
{
    /// <summary>
    /// Allow the user to add different things quickly
    /// </summary>
    public class DashboardAddViewModel : BaseViewModel
    {
        private ObservableCollection<Models.MenuItem> _Items;
        public ObservableCollection<Models.MenuItem> Items
        {
            get { return _Items; }
            set { SetProperty(ref _Items, value); }
        }

        /// <summary>
        /// The action to close the dialog
        /// </summary>
        public Action CloseDialog { get; set; }

        /// <summary>
        /// Command to close the dialog.
        /// Close the dialog, then perform the action
        /// </summary>
        public new ICommand CloseCommand => new MvxCommand(() => { if (CloseDialog != null) CloseDialog?.Invoke(); else base.CloseCommand.Execute(null); });

        /// <summary>
        /// Fires when a menu item is selected and fires the associated action
        /// </summary>
        public ICommand ItemSelectedCommand => new MvxCommand<Models.MenuItem>(async (item) =>
        {
            try
            {
                if (CloseDialog != null)
                {
                    // When hosted as a dialog, the item's action runs before the dialog closes;
                    // otherwise the screen closes first and then the action runs.
                    await item.Action(NavigationService);
                    CloseCommand.Execute(null);
                }
                else
                {
                    CloseCommand.Execute(null);
                    await item.Action(NavigationService);
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged. Because the command is async void, an exception here is not
                // seen by whoever executed the command.
                throw;
            }
        });

        public DashboardAddViewModel()
        {
            Items = new ObservableCollection<Models.MenuItem>();
        }

        public override void Prepare()
        {
            base.Prepare();
        }

        /// <summary>
        /// Populate all the dashboard actions
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            //Tasks
            Items.Add(new Models.MenuItem
            {
                Text = "New Task",
                ViewModelType = typeof(AddTaskViewModel)
            });
            //Events
            Items.Add(new Models.MenuItem
            {
                Text = "New Event",
                ViewModelType = typeof(AddEventViewModel)
            });
            //GOALS
            Items.Add(new Models.MenuItem
            {
                Text = "New Goal",
                ViewModelType = typeof(AddGoalViewModel)
            });
            //Add finance item - it'll be an INCOME
            Items.Add(new MenuItem<NavigationModels.AddFinanceItemViewModelNavigation>
            {
                Text = "New Income",
                ViewModelType = typeof(AddFinanceItemViewModel),
                CommandArguments = new NavigationModels.AddFinanceItemViewModelNavigation
                {
                    Type = FinanceItemType.Income
                }
            });
            //Add finance item - is an EXPENSE
            Items.Add(new MenuItem<NavigationModels.AddFinanceItemViewModelNavigation>
            {
                Text = "New Expense",
                ViewModelType = typeof(AddFinanceItemViewModel),
                CommandArguments = new NavigationModels.AddFinanceItemViewModelNavigation
                {
                    Type = FinanceItemType.Expense
                }
            });


            //Band member
            //Only if the artist is in a Band
            if (UserProfile.Instance.User.CurrentArtist.ArtistType == ArtistType.Band)
            {
                Items.Add(new Models.MenuItem
                {
                    Text = "Invite Band Member",
                    ViewModelType = typeof(MembersViewModel)
                });

            }

        }
    }

}
