/*
 * Shows this page's popups (social connect, confirmation and account selection) and returns each
 * popup's typed result to the awaiting caller. Every method builds its view on the main thread
 * through MainThread.InvokeOnMainThreadAsync, hands it to the popup service resolved at call time,
 * and awaits the value the popup produces.
 */
using MvvmCross;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
    public partial class SocialPage : ContentPage
    {
        /// <summary>
        /// The popup service is resolved from the IoC container on every access, not cached, so
        /// each popup uses whatever IPopupService is registered at that moment.
        /// </summary>
        public IPopupService _popupService => Mvx.IoCProvider.Resolve<IPopupService>();

        /// <summary>
        /// Callers may run off the UI thread, because both creating the view and showing the popup
        /// are marshalled to the main thread.
        /// </summary>
        private async Task<string> SocialConnect(SocialConnectInputParams socialConnectModel)
            => await MainThread.InvokeOnMainThreadAsync(async () => await _popupService.ShowPopup<string>(new SocialConnectPopupView(socialConnectModel)));

        /// <summary>
        /// Uses fixed texts, height 200, plain text and no link.
        /// </summary>
        private async Task<bool> ConfirmDisconnectSocialAccount()
            => await MainThread.InvokeOnMainThreadAsync(async () => await _popupService.ShowPopup<bool>(new ConfirmationView("Are you sure?", "Once disconnected, any insights loaded will be deleted", "OK", 200, false, null)));

        /// <summary>
        /// Passes the fields of confirmParams in the same positional order as the fixed dialog
        /// above.
        /// </summary>
        private async Task<bool> ConfirmPopup(ConfirmParams confirmParams)
            => await MainThread.InvokeOnMainThreadAsync(async () => await _popupService.ShowPopup<bool>(new ConfirmationView(
                confirmParams.Title,
                confirmParams.Message,
                confirmParams.OkText,
                confirmParams.Height,
                confirmParams.IsHtml,
                confirmParams.Link)
                )
            );

        /// <summary>
        /// The popup's result is typed as a FacebookUserAccount.
        /// </summary>
        private async Task<FacebookUserAccount> SelectAccount(SelectAccountParams selectAccountParams)
            => await MainThread.InvokeOnMainThreadAsync(async () => await _popupService.ShowPopup<FacebookUserAccount>(new SocialSelectAccountView(selectAccountParams.ArtistType, selectAccountParams.Platform, selectAccountParams.Accounts)));
    }
}
