/*
 * Builds the page's view tree in code: an iOS-only header with a menu button and bound artist
 * name, over a list bound to Items, one column on phones, two otherwise.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Views;
using iOSPage = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace Renvevik.App.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialPage : ContentPage
    {
        private MenuButton MenuButton;

        public SocialPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bindings give only property names, so they resolve against whatever BindingContext the
        /// page is given later.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.FromHex("#32313F");
            iOSPage.SetUseSafeArea(this, true);

            var root = new StackLayout
            {
                Margin = new OnPlatform<Thickness>
                {
                    iOS = new Thickness(0),
                    Android = new Thickness(0, 0, 0, 60)
                }
            };

            double headerHeight = new OnIdiom<double> { Phone = 45, Tablet = 60 };
            var header = new Grid
            {
                Margin = new Thickness(10, 0, 10, 0),
                Padding = new Thickness(0, 0, 0, 10),
                IsVisible = new OnPlatform<bool> { iOS = true, Android = false },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = headerHeight }
                }
            };

            MenuButton = new MenuButton
            {
                StyleId = "MenuButton",
                Source = "btn_topbar_main_menu.png",
                HeightRequest = 5,
                WidthRequest = 5,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(MenuButton, 0);
            header.Children.Add(MenuButton);

            var artistLabel = new Label
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = (Color)Application.Current.Resources["CustomOrange"],
                HorizontalOptions = LayoutOptions.Center,
                FontSize = new OnIdiom<double> { Phone = 30, Tablet = 65 },
                FontFamily = (OnPlatform<string>)Application.Current.Resources["Knockout"]
            };
            artistLabel.SetBinding(Label.TextProperty, nameof(SocialViewModel.ArtistName));
            Grid.SetColumn(artistLabel, 0);
            Grid.SetColumnSpan(artistLabel, 2);
            header.Children.Add(artistLabel);

            root.Children.Add(header);

            var itemsView = new CollectionView
            {
                Margin = new OnIdiom<Thickness> { Phone = new Thickness(15), Tablet = new Thickness(30) },
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    Span = Device.Idiom == TargetIdiom.Phone ? 1 : 2,
                    HorizontalItemSpacing = new OnIdiom<double> { Phone = 10, Tablet = 20 },
                    VerticalItemSpacing = new OnIdiom<double> { Phone = 10, Tablet = 20 }
                },
                ItemTemplate = new DataTemplate(new SocialItemTemplate().LoadDataTemplate)
            };
            itemsView.SetBinding(ItemsView.ItemsSourceProperty, nameof(SocialViewModel.Items));
            root.Children.Add(itemsView);

            Content = root;
        }
    }
}
