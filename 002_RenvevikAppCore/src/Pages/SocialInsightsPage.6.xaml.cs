using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialInsightsPage : ContentPage
    {
        /// <summary>
        /// Looks up a resource on this page first, then falls back to the application-wide
        /// dictionary, so a page-level entry with the same key wins. The fallback indexer throws
        /// KeyNotFoundException when neither dictionary holds the key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the visual tree for one social group. It binds to Title, StartDateText,
        /// ReachTitle, NoPosts, Items, NoPostsMessage, AddPostMessage and AddPostCommand on the
        /// group's binding context, so any group view model used with it must expose those names.
        /// </summary>
        private object LoadSocialGroupTemplate()
        {
            var socialContentLayout = new StackLayout()
            {
                BackgroundColor = Color.FromRgb(39, 39, 51),
                Padding = Device.OnIdiom(new Thickness(5), new Thickness(10)),
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var socialHeaderLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(
                    0
                )
            };

            var titleLabel = new Label()
            {
                TextColor = (Color)FindStaticResource("GrayText"),
                FontSize = Device.OnIdiom(13d, 24d),
                TextTransform = TextTransform.Uppercase
            };

            titleLabel.SetBinding(
                Label.TextProperty,
                new Binding(
                    "Title"
                )
            );

            socialHeaderLayout.Children.Add(
                titleLabel
            );

            var socialContentDateLabel = new Label()
            {
                TextColor = (Color)FindStaticResource("CustomOrange"),
                FontSize = Device.OnIdiom(13d, 24d),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontFamily = (string)FindStaticResource("Knockout")
            };

            socialContentDateLabel.SetBinding(
                Label.TextProperty,
                new Binding(
                    "StartDateText"
                )
            );

            socialHeaderLayout.Children.Add(
                socialContentDateLabel
            );

            socialContentLayout.Children.Add(
                socialHeaderLayout
            );

            var socialTableLayout = new Grid()
            {
                Padding = Device.OnIdiom(new Thickness(0, 5, 0, 3), new Thickness(0, 10, 0, 6)),
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                RowSpacing = 0
            };

            // Device.OnIdiom takes the phone layout first and the tablet layout second. The header
            // labels and the post rows both rely on this four-column split of post, date, reach
            // and engagement, so changing a width here shifts the headers out of line with the
            // post values below them.
            socialTableLayout.ColumnDefinitions = Device.OnIdiom(
                new ColumnDefinitionCollection 
                { 
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(37, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(55, GridUnitType.Absolute) }
                },
                new ColumnDefinitionCollection 
                { 
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(74, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(110, GridUnitType.Absolute) }
                });

            // The header row and the post list are shown only when NoPosts is false, and the empty
            // view only when it is true. All three bind to the same property, so exactly one of
            // table or empty view is visible at a time.
            socialTableLayout.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(
                    "NoPosts",
                    converter: (IValueConverter)FindStaticResource("InverseBoolConverter")
                )
            );

            var socialPostTitleLabel = new Label()
            {                
                TextColor = Color.White,
                Text = "POST"
            };

            Grid.SetColumn(socialPostTitleLabel, 0);
            socialPostTitleLabel.FontSize = Device.OnIdiom(14d, 26d);

            socialTableLayout.Children.Add(socialPostTitleLabel);

            var socialPostDateLabel = new Label()
            {
                TextColor = Color.White,
                Text = "Date"
            };

            socialPostDateLabel.FontFamily = (string)FindStaticResource("Knockout");
            socialPostDateLabel.FontSize = Device.OnIdiom(14d, 26d);
            Grid.SetColumn(socialPostDateLabel, 1);
            // Parsing "Center" through the converter gives TextAlignment.Center, the same value
            // assigning it directly would give.
            socialPostDateLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");

            socialTableLayout.Children.Add(socialPostDateLabel);

            var socialPostReachLabel = new Label()
            {                
                TextColor = Color.White,
            };

            // Unlike the other column headers, the reach heading comes from the group through a
            // binding instead of fixed text.
            socialPostReachLabel.SetBinding(
                Label.TextProperty, 
                new Binding(
                    "ReachTitle"
                )
            );

            socialPostReachLabel.FontFamily = (string)FindStaticResource("Knockout");
            socialPostReachLabel.FontSize = Device.OnIdiom(14d, 26d);
            Grid.SetColumn(socialPostReachLabel, 2);
            socialPostReachLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");

            socialTableLayout.Children.Add(socialPostReachLabel);

            var socialPostEngLabel = new Label()
            {                
                TextColor = Color.White,
                Text = "Engagement"
            };

            socialPostEngLabel.FontFamily = (string)FindStaticResource("Knockout");
            socialPostEngLabel.FontSize = Device.OnIdiom(14d, 26d);
            Grid.SetColumn(socialPostEngLabel, 3);
            socialPostEngLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");

            socialTableLayout.Children.Add(socialPostEngLabel);

            socialContentLayout.Children.Add(socialTableLayout);

            var postList = new StackLayout()
            {
                Spacing = 0,
                Margin = new Thickness(0)                
            };

            postList.SetBinding(
                BindableLayout.ItemsSourceProperty, 
                new Binding(
                    "Items"
                )
            );

            // A converter resource named InverseBoolConverter must exist in the page or
            // application resources. Without it, FindStaticResource throws while the template is
            // being built.
            postList.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(
                    "NoPosts",
                    converter: (IValueConverter)FindStaticResource("InverseBoolConverter")
                )
            );

            // Each post row is built by LoadSocialPostTemplate, which runs once per item in Items
            // and binds against that post rather than against the group.
            var postItemTemplate = new DataTemplate(
                LoadSocialPostTemplate
            );

            BindableLayout.SetItemTemplate(
                postList,
                postItemTemplate
            );

            socialContentLayout.Children.Add(postList);

            var empti = new Views.EmptyView();

            empti.SetBinding(
                Views.EmptyView.MessageProperty, 
                new Binding(
                    "NoPostsMessage"
                )
            );

            empti.SetBinding(
                Views.EmptyView.ButtonTextProperty, 
                new Binding(
                    "AddPostMessage"
                )
            );

            empti.SetBinding(
                Views.EmptyView.ButtonCommandProperty, 
                new Binding(
                    "AddPostCommand"
                )
            );

            empti.SetBinding(
                VisualElement.IsVisibleProperty, 
                new Binding(
                    "NoPosts"
                )
            );

            socialContentLayout.Children.Add(
                empti
            );

            return socialContentLayout;
        }
    }
}
