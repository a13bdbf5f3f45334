/*
 * Xamarin.Forms application class whose constructor loads its XAML markup, compiled at build time
 * per the XamlCompilation attribute.
 */
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Renvevik.App.Core.Converters;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormsApp : Xamarin.Forms.Application
    {
        public FormsApp()
        {
            // Generated from the paired XAML file; without this call nothing declared in that
            // markup is created.
            InitializeComponent();
        }
    }
}
