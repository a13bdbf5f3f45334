/*
 * Adds a private menu-button field to the social insights page, whose XAML is compiled rather than
 * parsed at runtime.
 */
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialInsightsPage : ContentPage
    {
        /// <summary>
        /// Private, so only code within this partial page class can reach it.
        /// </summary>
        private global::Renvevik.App.Core.Views.MenuButton MenuButton;
    }
}
