/*
 * Code-behind for a social statistics page. On appearing, it sets the shell status bar to the
 * "Black" resource colour and calls GetContatori if no ranking is loaded yet. RefreshCharts binds
 * a grid to the newest stats entry's last post and keeps at most one subscription to that grid's
 * property changes.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Reactive.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MvvmCross;
using MvvmCross.Base;
using MvvmCross.ViewModels;

using Microcharts;
using Microcharts.Forms;

using SkiaSharp;

using Splat;

using Acr.UserDialogs;

using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Controls;
using Renvevik.App.Core.Utilities;

namespace Renvevik.App.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialInsightsPage : ContentPage
    {
        /// <summary>
        /// Holds the live grid subscription so RefreshCharts can dispose it before creating
        /// another.
        /// </summary>
        System.IDisposable _todayPostsDisposable = null;

        public SocialInsightsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Application.Current.MainPage is AppShell appShell)
            {
                appShell.StatusBarColor = (Color)Application.Current.Resources["Black"];
                appShell.StatusBarStyle = StatusBarThemeHelper.Instance.GetStatusBarStyleForColor((Color)Application.Current.Resources["Black"]);
            }

            if (ViewModel is null)
                return;

            if (ViewModel.SocialRanking is null)
                ViewModel.GetContatori();
        }

        public void RefreshCharts()
        {
            // Disposing first stops repeated refreshes from stacking subscriptions; with no stats,
            // the grid stays unsubscribed.
            _todayPostsDisposable?.Dispose();

            
            if (ViewModel?.OrganizationStats?.LastOrDefault() != null)
            {
                todayPostsGrid.BindingContext = ViewModel.OrganizationStats.Last().LastPost;

                _todayPostsDisposable = todayPostsGrid.Rx().PropertyChanged.ObserveOn(RxApp.MainThreadScheduler).Subscribe(s =>
                {
                    switch (s.EventArgs.PropertyName)
                    {
                        case nameof(BindingContext):
                            // The assignment's result both sets visibility and decides the rebind;
                            // an empty stats list hides the grid and keeps its old context.
                            if (todayPostsGrid.IsVisible = ViewModel?.OrganizationStats?.LastOrDefault()?.LastPost != null)
                                todayPostsGrid.BindingContext = ViewModel?.OrganizationStats?.LastOrDefault()?.LastPost;
                            break;
                    }
                });
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// A null BindingContext yields null, but any other type makes the cast throw.
        /// </summary>
        public SocialInsightsPageViewModel ViewModel
        {
            get => (SocialInsightsPageViewModel)BindingContext;
            set => BindingContext = value;
        }
    }
}
