/*
 * Builds in code the row template for a list of social platforms. Each row shows a logo, the
 * platform name and the current text. A connected platform also shows a metric, a change indicator
 * and insights and disconnect buttons, while an unconnected one shows only a connect button. Every
 * binding path comes from nameof on SocialItemViewModel, so each row's BindingContext is expected
 * to be such an item, and renaming one of its properties updates the path here at compile time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Converters;

using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Pages
{
    public partial class SocialPage : ContentPage
    {
        private static DataTemplate CreateSocialItemTemplate()
        {
            // The lambda runs each time the list creates a row, so every row gets its own fresh
            // set of views and bindings.
            return new DataTemplate(() =>
            {
                var logo = new Image { HeightRequest = 40, WidthRequest = 40 };
                logo.SetBinding(Image.SourceProperty, nameof(SocialItemViewModel.ImageSource));

                var platformLabel = new Label { FontAttributes = FontAttributes.Bold };
                platformLabel.SetBinding(Label.TextProperty, nameof(SocialItemViewModel.Platform));

                var currentTextLabel = new Label();
                currentTextLabel.SetBinding(Label.TextProperty, nameof(SocialItemViewModel.CurrentText));

                var metricLabel = new Label();
                metricLabel.SetBinding(Label.TextProperty, nameof(SocialItemViewModel.Metric));

                var metricLayout = new StackLayout { Children = { metricLabel } };
                // metricLayout, changeLayout, insightsButton and disconnectButton all bind
                // IsVisible straight to IsConnected, so they appear together only for a connected
                // platform.
                metricLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(SocialItemViewModel.IsConnected));

                var changeImage = new Image { HeightRequest = 16, WidthRequest = 16 };
                changeImage.SetBinding(Image.SourceProperty, nameof(SocialItemViewModel.ChangeImage));
                // ChangeImageRotation turns the change image, with Rotation measured in degrees as
                // in all Xamarin.Forms views.
                changeImage.SetBinding(VisualElement.RotationProperty, nameof(SocialItemViewModel.ChangeImageRotation));

                var changeLabel = new Label();
                changeLabel.SetBinding(Label.TextProperty, nameof(SocialItemViewModel.ChangeText));

                var changeLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { changeImage, changeLabel } };
                changeLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(SocialItemViewModel.IsConnected));

                var insightsButton = new Button { Text = "View insights" };
                insightsButton.SetBinding(VisualElement.IsVisibleProperty, nameof(SocialItemViewModel.IsConnected));
                insightsButton.SetBinding(Button.CommandProperty, nameof(SocialItemViewModel.ViewInsightsCommand));

                var connectButton = new Button { Text = "Connect" };
                // InvertedBoolConverter flips IsConnected, so Connect shows exactly when the
                // connected-only views are hidden, and only one of Connect and Disconnect is ever
                // visible.
                connectButton.SetBinding(VisualElement.IsVisibleProperty, nameof(SocialItemViewModel.IsConnected), converter: new InvertedBoolConverter());
                connectButton.SetBinding(Button.CommandProperty, nameof(SocialItemViewModel.ConnectCommand));

                var disconnectButton = new Button { Text = "Disconnect" };
                disconnectButton.SetBinding(VisualElement.IsVisibleProperty, nameof(SocialItemViewModel.IsConnected));
                disconnectButton.SetBinding(Button.CommandProperty, nameof(SocialItemViewModel.DisconnectCommand));

                // Children stack top to bottom in this order, with the logo and platform name side
                // by side on the first line.
                return new StackLayout
                {
                    Padding = new Thickness(10),
                    Children =
                    {
                        new StackLayout { Orientation = StackOrientation.Horizontal, Children = { logo, platformLabel } },
                        currentTextLabel,
                        metricLayout,
                        changeLayout,
                        insightsButton,
                        connectButton,
                        disconnectButton
                    }
                };
            });
        }
    }
}
