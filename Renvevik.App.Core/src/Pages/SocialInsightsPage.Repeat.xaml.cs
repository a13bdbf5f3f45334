using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using Microcharts;
using Plugin.Share.Abstractions;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialInsightsPage : ContentPage
    {
    }
}
