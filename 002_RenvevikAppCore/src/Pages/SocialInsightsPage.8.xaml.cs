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
        /// Holds the subscription created by RefreshCharts. Each call replaces it.
        /// </summary>
        System.IDisposable _todayPostsDisposable = null;

        public SocialInsightsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The status bar is set to black only when the shell is the main page.
            if (Application.Current.MainPage is AppShell appShell)
            {
                appShell.StatusBarColor = (Color)Application.Current.Resources["Black"];
                appShell.StatusBarStyle = StatusBarThemeHelper.Instance.GetStatusBarStyleForColor((Color)Application.Current.Resources["Black"]);
            }

            // Nothing can be loaded until a view model is assigned.
            if (ViewModel is null)
                return;

            // Counters load only while the ranking is still null, so coming back to the page
            // doesn't reload data that is already present.
            if (ViewModel.SocialRanking is null)
                ViewModel.GetContatori();
        }

        public void RefreshCharts()
        {
            // The previous subscription is disposed first so that repeated refreshes don't stack
            // handlers on the same grid.
            _todayPostsDisposable?.Dispose();

            
            if (ViewModel?.OrganizationStats?.Last() != null)
            {
                todayPostsGrid.BindingContext = ViewModel.OrganizationStats.Last().LastPost;

                // Whenever the grid's BindingContext changes, for example by inheritance from the
                // page, this handler runs again. It is observed on the main thread because it
                // changes UI properties.
                _todayPostsDisposable = todayPostsGrid.Rx().PropertyChanged.ObserveOn(RxApp.MainThreadScheduler).Subscribe(s =>
                {
                    switch (s.EventArgs.PropertyName)
                    {
                        case nameof(BindingContext):
                            // IsVisible is set and tested in one step. The grid hides when the
                            // newest stats entry has no LastPost; otherwise its context is set
                            // back to that post so an inherited context doesn't replace it.
                            if (todayPostsGrid.IsVisible = ViewModel?.OrganizationStats?.Last()?.LastPost != null)
                                todayPostsGrid.BindingContext = ViewModel?.OrganizationStats?.Last()?.LastPost;
                            break;
                    }
                });
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public SocialInsightsPageViewModel ViewModel
        {
            get => (SocialInsightsPageViewModel)BindingContext;
            set => BindingContext = value;
        }

        /// <summary>
        /// Builds one row per post with four columns: description, date, views and engagement. On
        /// tablets the fixed column widths are doubled (60→120, 37→74, 55→110), and padding and
        /// font sizes grow too.
        /// </summary>
        static DataTemplate CreateSocialPostTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new OnIdiom<Thickness> { Phone = new Thickness(0, 8), Tablet = new Thickness(0, 16) },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions = new OnIdiom<ColumnDefinitionCollection>
                    {
                        Phone = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = 60 },
                            new ColumnDefinition { Width = 37 },
                            new ColumnDefinition { Width = 55 }
                        },
                        Tablet = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = 120 },
                            new ColumnDefinition { Width = 74 },
                            new ColumnDefinition { Width = 110 }
                        }
                    },
                    RowSpacing = 0
                };

                var grayText = (Color)Application.Current.Resources["GrayText"];
                // The "Knockout" resource is used as a font family name for the numeric columns.
                var knockout = (string)Application.Current.Resources["Knockout"];

                var descriptionLabel = new Label
                {
                    TextColor = grayText,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = new OnIdiom<double> { Phone = 11, Tablet = 20 },
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                descriptionLabel.SetBinding(Label.TextProperty, nameof(SocialPost.Description));
                var viewPostTap = new TapGestureRecognizer();
                // Only the description label is tappable. The tap runs the bound post's own
                // ViewPostCommand.
                viewPostTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SocialPost.ViewPostCommand));
                descriptionLabel.GestureRecognizers.Add(viewPostTap);
                Grid.SetColumn(descriptionLabel, 0);
                grid.Children.Add(descriptionLabel);

                var dateLabel = new Label
                {
                    TextColor = grayText,
                    FontSize = new OnIdiom<double> { Phone = 11, Tablet = 20 },
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // "{0:d}" gives the short date pattern of the current culture.
                dateLabel.SetBinding(Label.TextProperty, new Binding(nameof(SocialPost.CreatedDate), stringFormat: "{0:d}"));
                Grid.SetColumn(dateLabel, 1);
                grid.Children.Add(dateLabel);

                var viewsLabel = new Label
                {
                    TextColor = Color.FromHex("#2E7692"),
                    FontSize = new OnIdiom<double> { Phone = 12, Tablet = 22 },
                    FontFamily = knockout,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // "{0:n0}" adds group separators and no decimals, so 12345 becomes "12,345" in
                // en-US.
                viewsLabel.SetBinding(Label.TextProperty, new Binding(nameof(SocialPost.Views), stringFormat: "{0:n0}"));
                Grid.SetColumn(viewsLabel, 2);
                grid.Children.Add(viewsLabel);

                var engagementLabel = new Label
                {
                    TextColor = Color.FromHex("#C64897"),
                    FontSize = new OnIdiom<double> { Phone = 12, Tablet = 22 },
                    FontFamily = knockout,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                engagementLabel.SetBinding(Label.TextProperty, new Binding(nameof(SocialPost.Engagement), stringFormat: "{0:n0}"));
                Grid.SetColumn(engagementLabel, 3);
                grid.Children.Add(engagementLabel);

                return grid;
            });
        }
    }
}
