/*
 * Builds the per-item view for social insight entries: a vertical stack with a title, a value row,
 * a change row and a chart, all bound by property name to each item's SocialInsightItem data.
 * Tapping anywhere on the stack runs the item's DetailsCommand.
 */
using Renvevik.App.Core.ViewModels;
using Microcharts;
using Microcharts.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
    public partial class SocialInsightsPage : ContentPage
    {
        private static DataTemplate CreateInsightItemTemplate()
        {
            // The factory runs once for each view the template creates, so every item gets its own
            // controls and none are shared.
            return new DataTemplate(() =>
            {
                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, nameof(SocialInsightItem.Title));

                var currentLabel = new Label();
                currentLabel.SetBinding(Label.TextProperty, nameof(SocialInsightItem.Current));
                currentLabel.SetBinding(Label.TextColorProperty, nameof(SocialInsightItem.Color));

                var unitsLabel = new Label();
                unitsLabel.SetBinding(Label.TextProperty, nameof(SocialInsightItem.Units));

                var changeImage = new Image();
                changeImage.SetBinding(Image.SourceProperty, nameof(SocialInsightItem.ChangeImage));
                // The same image source can point in different directions, because its rotation
                // comes from the item.
                changeImage.SetBinding(VisualElement.RotationProperty, nameof(SocialInsightItem.ChangeImageRotation));

                var changeLabel = new Label();
                changeLabel.SetBinding(Label.TextProperty, nameof(SocialInsightItem.ChangeText));
                changeLabel.SetBinding(Label.TextColorProperty, nameof(SocialInsightItem.ChangeColor));

                var changeLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { changeImage, changeLabel }
                };
                // The arrow and the change text are hidden or shown together by toggling their
                // shared row.
                changeLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(SocialInsightItem.ShowChange));

                var chartView = new ChartView();
                chartView.SetBinding(ChartView.ChartProperty, nameof(SocialInsightItem.Chart));

                var valueLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { currentLabel, unitsLabel }
                };

                var itemLayout = new StackLayout
                {
                    Children = { titleLabel, valueLayout, changeLayout, chartView }
                };

                var tapGesture = new TapGestureRecognizer();
                // No CommandParameter is set, so DetailsCommand receives null when it executes.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SocialInsightItem.DetailsCommand));
                itemLayout.GestureRecognizers.Add(tapGesture);

                return itemLayout;
            });
        }
    }
}
