/*
 * Sets up the projects page from its compiled XAML and makes a menu-button tap open the master
 * page's menu through a static reference on the base view model.
 */
using MvvmCross.Forms.Presenters.Attributes;
using Renvevik.App.Core.ViewModels;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Renvevik.App.Core.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace Renvevik.App.Core.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectsPage : ContentPage {
        public ProjectsPage() {
            // Runs before the handler is attached because it creates the named elements such as
            // MenuButton.
            InitializeComponent();

            // Menu button events.
            MenuButton.MenuTapped += (s, e) => {

                // Show the main page's menu.
                BaseViewModel.MasterPage.ShowMenu();
            };
        }
    }
}
