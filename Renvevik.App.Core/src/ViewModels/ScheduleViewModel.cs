/*
 * Reloads user details when constructed and again whenever a default-artist-changed message
 * arrives, and opens the add-event screen on command.
 */
using MvvmCross.Plugin.Messenger;
using System.Windows.Input;
using MvvmCross.Commands;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.ViewModels
{
    public class ScheduleViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept in a field because the messenger drops a subscription once its token is collected.
        /// </summary>
        private readonly MvxSubscriptionToken _DefaultArtistChangedToken;

        public ScheduleViewModel(IMvxMessenger messenger) : base()
        {
            _DefaultArtistChangedToken = messenger.Subscribe<DefaultArtistChangedMessage>(OnDefaultArtistChangedMessage);
            LoadUserDetails();
        }

        private void OnDefaultArtistChangedMessage(MvxMessage obj)
        {
            LoadUserDetails();
        }

        public ICommand ShowAddEventCommand => new MvxCommand(() => NavigationService.Navigate<AddEventViewModel>());
    }
}
