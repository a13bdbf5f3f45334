/*
 * Code-behind for a content view whose whole layout comes from its compiled XAML. The constructor
 * only loads that markup.
 */
using Renvevik.App.Core.Pages;
using Renvevik.App.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardCollectionView : ContentView
    {
        public DashboardCollectionView()
        {
            InitializeComponent();
        }
    }
}
