using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialInsightsPage : ContentPage
    {
        private global::Renvevik.App.Core.Views.MenuButton MenuButton;

        private void __InitComponentRuntime()
        {
            // Loads the page's XAML at runtime; it must run before the FindByName call, which only
            // finds names once the XAML tree exists.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Renvevik.App.Core.Pages.SocialInsightsPage));
            // If the XAML declares no element named "MenuButton", MenuButton stays null.
            MenuButton = this.FindByName<global::Renvevik.App.Core.Views.MenuButton>("MenuButton");
        }
    }
}
