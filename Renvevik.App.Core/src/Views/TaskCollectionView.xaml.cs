/*
 * Code-behind for a XAML-compiled content view. Its constructor only loads the markup, which
 * defines all of its layout.
 */
using Renvevik.App.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskCollectionView : ContentView
    {
        public TaskCollectionView()
        {
            InitializeComponent();
        }
    }
}
