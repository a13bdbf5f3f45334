/*
 * Builds the social insights page in code, binding a header, platform button, period picker and
 * insight grid by property name to the binding context, with posts in the grid's footer bound to
 * the nearest SocialInsightsViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Core.Pages
{
    public partial class SocialInsightsPage : ContentPage
    {
        public SocialInsightsPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            BackgroundColor = Color.FromRgb(50, 49, 63);
            On<iOS>().SetUseSafeArea(true);

            var layout = new StackLayout
            {
                Margin = new OnPlatform<Thickness>
                {
                    iOS = new Thickness(0, 0, 0, 20),
                    Android = new Thickness(15, 15, 15, 60)
                }
            };

            var header = new Grid
            {
                Margin = new Thickness(10, 0, 10, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = Idiom(45d, 60d) }
                },
                Padding = new Thickness(0, 0, 0, 10),
                IsVisible = new OnPlatform<bool> { iOS = true, Android = false }
            };

            MenuButton = new Views.MenuButton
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
                TextColor = StaticResource<Color>("CustomOrange"),
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Idiom(30d, 65d),
                FontFamily = StaticResource<string>("Knockout")
            };
            artistLabel.SetBinding(Label.TextProperty, "ArtistName");
            Grid.SetColumn(artistLabel, 0);
            Grid.SetColumnSpan(artistLabel, 2);
            header.Children.Add(artistLabel);
            layout.Children.Add(header);

            var platformLabel = new Label
            {
                TextColor = Color.White,
                FontFamily = StaticResource<string>("Knockout"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Idiom(30d, 50d)
            };
            platformLabel.SetBinding(Label.TextProperty, "Platform");
            layout.Children.Add(platformLabel);

            var platformButton = new Button
            {
                FontSize = Idiom(13d, 24d),
                FontFamily = StaticResource<string>("SourceSansProBold"),
                CharacterSpacing = 1.5,
                BackgroundColor = StaticResource<Color>("CustomOrange"),
                TextTransform = TextTransform.Uppercase,
                TextColor = Color.White,
                HeightRequest = Idiom(40d, 80d),
                CornerRadius = Idiom(20, 40),
                Margin = new Thickness(Idiom(15d, 30d))
            };
            platformButton.SetBinding(Button.TextProperty, "Platform", stringFormat: "VISIT {0} PAGE");
            platformButton.SetBinding(Button.CommandProperty, "GoToPageCommand");
            layout.Children.Add(platformButton);

            var periodLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = Idiom(new Thickness(15, 0), new Thickness(30, 0))
            };

            var periodLabel = new Label
            {
                FontFamily = StaticResource<string>("SourceSansPro"),
                TextColor = Color.White,
                FontSize = Idiom(14d, 26d),
                Margin = Idiom(new Thickness(0), new Thickness(0, 0, 0, 15)),
                VerticalOptions = LayoutOptions.Center,
                Text = "Show charts for the last"
            };
            periodLayout.Children.Add(periodLabel);

            var periodPicker = new Xamarin.Forms.Picker
            {
                Title = "Chart Period",
                FontFamily = StaticResource<string>("SourceSansPro"),
                FontSize = Idiom(14d, 26d),
                TextColor = Color.White,
                TitleColor = Color.DarkGray,
                BackgroundColor = Color.Transparent,
                Margin = Idiom(new Thickness(0), new Thickness(0, 0, 0, 15)),
                TextTransform = TextTransform.Uppercase
            };
            periodPicker.SetBinding(Xamarin.Forms.Picker.ItemsSourceProperty, "Periods");
            periodPicker.SetBinding(Xamarin.Forms.Picker.SelectedItemProperty, "SelectedPeriod");
            periodLayout.Children.Add(periodPicker);
            layout.Children.Add(periodLayout);

            var insightsView = new CollectionView
            {
                Margin = Idiom(new Thickness(15, 0), new Thickness(30, 0)),
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    Span = Device.Idiom == TargetIdiom.Phone ? 1 : 2,
                    HorizontalItemSpacing = Idiom(10d, 20d),
                    VerticalItemSpacing = Idiom(10d, 20d)
                }
            };
            insightsView.SetBinding(ItemsView.ItemsSourceProperty, "SocialInsightItems");

            var itemTemplate = new DataTemplate(CreateInsightItemView);
            insightsView.ItemTemplate = itemTemplate;

            var postsLayout = new StackLayout
            {
                Spacing = Idiom(10d, 20d),
                Padding = Idiom(new Thickness(0, 10, 0, 0), new Thickness(0, 20, 0, 0))
            };
            postsLayout.SetBinding(BindableLayout.ItemsSourceProperty,
                new Binding("Posts", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(SocialInsightsViewModel))));

            var postTemplate = new DataTemplate(LoadSocialGroupTemplate);
            BindableLayout.SetItemTemplate(postsLayout, postTemplate);

            insightsView.Footer = postsLayout;
            layout.Children.Add(insightsView);

            Content = layout;
        }

        private static T Idiom<T>(T phone, T tablet)
        {
            // Every idiom other than Tablet, such as Desktop, gets the phone value.
            return Device.Idiom == TargetIdiom.Tablet ? tablet : phone;
        }

        private static T StaticResource<T>(string key)
        {
            var value = Xamarin.Forms.Application.Current.Resources[key];
            // OnPlatform resources convert implicitly to the current platform's value; any other
            // type mismatch throws on the cast.
            return value is OnPlatform<T> onPlatform ? onPlatform : (T)value;
        }
    }
}
