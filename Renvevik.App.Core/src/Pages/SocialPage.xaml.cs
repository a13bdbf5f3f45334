/*
 * Connects a SocialViewModel to this page's popup methods whenever the binding context changes,
 * then starts loading its social items. The view model gets delegates, not the page itself.
 */
using Renvevik.App.Core.Services;
using Renvevik.App.Core.ViewModels;
using MvvmCross;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
    public partial class SocialPage : ContentPage
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var popupService = Mvx.IoCProvider.Resolve<IPopupService>();

            // Only a SocialViewModel is wired up. Any other binding context is left as it is, and
            // nothing is loaded.
            if (BindingContext is SocialViewModel vm)
            {
                // Each delegate awaits one of this page's popup methods and returns its result to
                // the view model.
                vm.ShowConnectPopupAction = async (inputParams) =>
                {
                    return await SocialConnect(inputParams);
                };
                vm.ConfirmDisconnectAction = async () =>
                {
                    return await ConfirmDisconnectSocialAccount();
                };
                vm.ConfirmAction = async (inputParams) =>
                {
                    return await ConfirmPopup(inputParams);
                };
                vm.SelectAccountAction = async (inputParams) =>
                {
                    return await SelectAccount(inputParams);
                };

                // Items load only after all four delegates are assigned, so the page's handlers
                // are already in place when loading runs.
                vm.LoadSocialItems();
            }
        }
    }
}
