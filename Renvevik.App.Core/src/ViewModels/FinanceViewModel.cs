/*
 * Keeps the finance screen's user details in step with the selected artist: LoadUserDetails runs
 * once when the view model is built and again each time a DefaultArtistChangedMessage arrives
 * through the messenger.
 */
using System;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace Renvevik.App.Core.ViewModels
{
    public class FinanceViewModel : BaseViewModel
    {
        private readonly MvxSubscriptionToken _DefaultArtistChangedToken;

        public FinanceViewModel(IMvxMessenger messenger)
        {
            _DefaultArtistChangedToken = messenger.Subscribe<Models.DefaultArtistChangedMessage>(OnDefaultArtistChangedMessage);
            LoadUserDetails();
        }

        private void OnDefaultArtistChangedMessage(MvxMessage obj)
        {
            LoadUserDetails();
        }
    }
}
