/*
 * Shows a toolkit popup on the navigation of the application's current main page and returns a
 * task that completes with the popup's result.
 */
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Renvevik.App.Core.Services
{
    public class PopupService : IPopupService
    {
        #region IPopupService Methods

        public PopupService() { }
		
        public virtual Task<T> ShowPopup<T>(Popup<T> popup)
        {
            var navigation = Application.Current.MainPage.Navigation;
            return navigation.ShowPopupAsync<T>(popup);
        }

        #endregion
    }
}
