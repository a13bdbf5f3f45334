/*
 * Builds in code the card used for each insight item in the page's list: a grid with the title,
 * the current value, a tappable change indicator, a colour legend and a chart. Every displayed
 * value comes from a binding, so each name must match a property on the item the card is bound to.
 * Sizes, spacing and margins are chosen by device idiom through SetOnIdiom, and fonts and the
 * colour converter are looked up through FindStaticResource. Tapping a list row only clears its
 * selection.
 */
using Microcharts.Forms;
using Renvevik.App.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace Renvevik.App.Core.Pages
{
    public partial class SocialInsightsPage : ContentPage
    {
        /// <summary>
        /// Clearing SelectedItem stops the tapped row from staying highlighted, so the same row can
        /// be tapped again.
        /// </summary>
        async void OnListViewItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        // Card shown for each SocialInsightItem.
        View CreateInsightItemView()
        {
            // The star, auto, star columns keep the current value in the centre column, with the
            // change indicator to its right in column 2. Row 0 holds the title, row 1 the value
            // and change, row 2 the legend and row 3 the chart.
            var grid = new Grid
            {
                BackgroundColor = Color.FromHex("#272733"),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowSpacing = 0
            };
            SetOnIdiom(grid, Xamarin.Forms.Layout.PaddingProperty, new Thickness(8), new Thickness(16));
            SetOnIdiom(grid, View.MarginProperty, new Thickness(0, 0, 0, 10), new Thickness(0, 0, 0, 20));
            // Both row collections are built here, but only the one for the current idiom is
            // applied. On idioms other than phone and tablet no rows are set, so the chart row has
            // no fixed height.
            SetOnIdiom(grid, Grid.RowDefinitionsProperty, InsightRows(200), InsightRows(350));

            var titleLabel = new Label
            {
                TextTransform = TextTransform.Uppercase,
                FontFamily = (string)FindStaticResource("SourceSansPro"),
                TextColor = Color.FromHex("#AAAAAA")
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 0);
            Grid.SetColumnSpan(titleLabel, 3);
            SetOnIdiom(titleLabel, Label.FontSizeProperty, 13d, 24d);
            SetOnIdiom(titleLabel, View.MarginProperty, new Thickness(0, 0, 0, 15), new Thickness(0, 0, 0, 30));
            grid.Children.Add(titleLabel);

            var currentLabel = new Label
            {
                FontFamily = (string)FindStaticResource("Knockout"),
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The "n0" format adds group separators and drops decimals, so under an en-US culture
            // 12345.6 shows as "12,346".
            currentLabel.SetBinding(Label.TextProperty, "Current", stringFormat: "{0:n0}");
            Grid.SetRow(currentLabel, 1);
            Grid.SetColumn(currentLabel, 1);
            SetOnIdiom(currentLabel, Label.FontSizeProperty, 34d, 50d);
            grid.Children.Add(currentLabel);

            var changeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            SetOnIdiom(changeLayout, StackLayout.SpacingProperty, 3d, 6d);
            Grid.SetColumn(changeLayout, 2);
            Grid.SetRow(changeLayout, 1);
            SetOnIdiom(changeLayout, View.MarginProperty, new Thickness(5, 0, 0, 0), new Thickness(10, 0, 0, 0));
            // The whole change block, arrow and text, is hidden when the item's ShowChange is
            // false.
            changeLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowChange");

            var detailsTap = new TapGestureRecognizer();
            // Tapping the change block runs the item's DetailsCommand, not a command on the page.
            detailsTap.SetBinding(TapGestureRecognizer.CommandProperty, "DetailsCommand");
            changeLayout.GestureRecognizers.Add(detailsTap);

            var changeImage = new Image { VerticalOptions = LayoutOptions.Center };
            changeImage.SetBinding(Image.SourceProperty, "ChangeImage");
            SetOnIdiom(changeImage, VisualElement.HeightRequestProperty, 8d, 16d);
            // The arrow's rotation comes from the item, so one image source can be shown at
            // different angles.
            changeImage.SetBinding(VisualElement.RotationProperty, "ChangeImageRotation");
            changeLayout.Children.Add(changeImage);

            var changeLabel = new Label
            {
                FontFamily = (string)FindStaticResource("SourceSansPro"),
                VerticalOptions = LayoutOptions.Center
            };
            changeLabel.SetBinding(Label.TextProperty, "ChangeText");
            SetOnIdiom(changeLabel, Label.FontSizeProperty, 12d, 22d);
            changeLabel.SetBinding(Label.TextColorProperty, "ChangeColor");
            changeLayout.Children.Add(changeLabel);

            grid.Children.Add(changeLayout);

            var legendLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(legendLayout, 2);
            Grid.SetColumn(legendLayout, 0);
            Grid.SetColumnSpan(legendLayout, 3);

            var colorDot = new Ellipse
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // The item's Color goes through a converter from the resources to become the dot's
            // fill. If that key is not found, the cast gives a null converter and the value is
            // bound unconverted.
            colorDot.SetBinding(Shape.FillProperty, new Binding("Color", converter: (IValueConverter)FindStaticResource("ColorHexToSolidColorBrushConverter")));
            SetOnIdiom(colorDot, VisualElement.WidthRequestProperty, 10d, 20d);
            SetOnIdiom(colorDot, VisualElement.HeightRequestProperty, 10d, 20d);
            legendLayout.Children.Add(colorDot);

            var unitsLabel = new Label
            {
                TextTransform = TextTransform.Uppercase,
                TextColor = Color.FromHex("#AAAAAA")
            };
            unitsLabel.SetBinding(Label.TextProperty, "Units");
            SetOnIdiom(unitsLabel, Label.FontSizeProperty, 13d, 24d);
            legendLayout.Children.Add(unitsLabel);

            grid.Children.Add(legendLayout);

            var chartView = new ChartView
            {
                StyleId = "chartView",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(chartView, 3);
            Grid.SetColumn(chartView, 0);
            Grid.SetColumnSpan(chartView, 3);
            // The ChartView draws whatever chart object the item's Chart property holds.
            chartView.SetBinding(ChartView.ChartProperty, "Chart");
            SetOnIdiom(chartView, View.MarginProperty, new Thickness(0, 0), new Thickness(0, 10, 0, 0));
            grid.Children.Add(chartView);

            return grid;
        }

        /// <summary>
        /// Three Auto rows size themselves to their content, and the fourth is fixed at chartHeight
        /// device-independent units, 200 on phones and 350 on tablets. Each call returns a new
        /// collection.
        /// </summary>
        static RowDefinitionCollection InsightRows(double chartHeight)
        {
            return new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = new GridLength(chartHeight) }
            };
        }

        /// <summary>
        /// Only Phone and Tablet are handled. On any other idiom the property keeps its default or
        /// current value.
        /// </summary>
        static void SetOnIdiom(BindableObject target, BindableProperty property, object phone, object tablet)
        {
            if (Device.Idiom == TargetIdiom.Phone)
                target.SetValue(property, phone);
            else if (Device.Idiom == TargetIdiom.Tablet)
                target.SetValue(property, tablet);
        }

        /// <summary>
        /// The page's own resources are searched first, then the application's. The method returns
        /// null when the key is in neither, and callers cast that null.
        /// </summary>
        object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value is OnPlatform<string> font ? (string)font : value;
            return null;
        }
    }
}
