/*
 * Loads user details when constructed and again on each DefaultArtistChangedMessage, and offers
 * AddCommand, which opens AddGoalViewModel.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace Renvevik.App.Core.ViewModels
{
    public class GoalsViewModel : BaseViewModel
    {
        private readonly MvxSubscriptionToken _DefaultArtistChangedToken;

        public GoalsViewModel(IMvxMessenger messenger)
        {
            _DefaultArtistChangedToken = messenger.Subscribe<Models.DefaultArtistChangedMessage>(OnDefaultArtistChangedMessage);
            LoadUserDetails();
        }

        private void OnDefaultArtistChangedMessage(MvxMessage obj)
        {
            LoadUserDetails();
        }

        /// <summary>
        /// The property is expression-bodied, so each read returns a new command.
        /// </summary>
        public System.Windows.Input.ICommand AddCommand => new MvxCommand(
            () => NavigationService.Navigate<AddGoalViewModel>()
        );
    }
}
