// Stands in for Xamarin.CommunityToolkit (not served here): ShowPopupAsync, which hands the popup to a host hook and awaits its result.
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        // The host answers a shown popup by calling Dismiss(result) or LightDismiss() on it
        // (now or later). With no handler the popup is light-dismissed at once (result default(T)).
        public static event Action<BasePopup> PopupShown;

        public static Task<T> ShowPopupAsync<T>(this INavigation navigation, Popup<T> popup)
        {
            var handler = PopupShown;
            if (handler == null)
            {
                popup.LightDismiss();
            }
            else
            {
                handler(popup);
            }
            return popup.Result;
        }
    }
}
