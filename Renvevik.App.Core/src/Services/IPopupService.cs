/*
 * Shows a Xamarin Community Toolkit Popup<T> and returns its T result.
 */
using Xamarin.CommunityToolkit.UI.Views;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface IPopupService
    {
        Task<T> ShowPopup<T>(Popup<T> popup);
    }
}
