/*
 * Builds, in code, the view for one social group: a header row with the group's title and start
 * date, a four-column table of posts, and an empty-state view. LoadSocialGroupTemplate puts the
 * group layout together and gives a bindable StackLayout, fed by the group's Items, the per-post
 * DataTemplate from CreateSocialPostTemplate. Group-level controls bind to the inherited binding
 * context, while each row binds to one SocialPost. The NoPosts flag switches between the table and
 * the empty view, and fonts, paddings and column widths roughly double on tablets.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Core.Pages
{
    public partial class SocialInsightsPage : ContentPage
    {
        /// <summary>
        /// Returns the finished StackLayout typed as object, holding, in order, the header row, the
        /// column-header grid, the post list and the empty view. Nothing here sets a
        /// BindingContext, so every path such as Title, Items or NoPosts resolves against whatever
        /// context the caller gives the returned layout.
        /// </summary>
        private object LoadSocialGroupTemplate()
        {
            // Outer container with the dark group background; padding is 10 on tablets and 5 on
            // other idioms.
            var socialContentLayout = new StackLayout()
            {
                BackgroundColor = Color.FromRgb(39, 39, 51),
                Padding = Device.Idiom == TargetIdiom.Tablet ? new Thickness(10) : new Thickness(5),
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            // Horizontal row with no spacing, so the title and date labels sit directly next to
            // each other until the date label's expand option pushes it right.
            var socialHeaderLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(
                    0
                )
            };

            // The cast to Color unboxes the resource value, so a missing GrayText resource or one
            // that is not a Color throws here and not at render time.
            var titleLabel = new Label()
            {
                TextColor = (Color)FindStaticResource("GrayText"),
                FontSize = Device.Idiom == TargetIdiom.Tablet ? 24d : 13d,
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

            // EndAndExpand takes the row's leftover width and aligns the date to the right edge,
            // opposite the title.
            var socialContentDateLabel = new Label()
            {
                TextColor = (Color)FindStaticResource("CustomOrange"),
                FontSize = Device.Idiom == TargetIdiom.Tablet ? 24d : 13d,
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

            // Column-header grid with a single auto-height row; its top and bottom padding is 10
            // and 6 on tablets and 5 and 3 elsewhere.
            var socialTableLayout = new Grid()
            {
                Padding = Device.Idiom == TargetIdiom.Tablet ? new Thickness(0, 10, 0, 6) : new Thickness(0, 5, 0, 3),
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                RowSpacing = 0
            };

            // The phone layout comes first and the tablet layout second. The header
            // labels and the post rows both rely on this four-column split of post, date, reach
            // and engagement, so changing a width here shifts the headers out of line with the
            // post values below them.
            socialTableLayout.ColumnDefinitions = Device.Idiom != TargetIdiom.Tablet ?
                new ColumnDefinitionCollection 
                { 
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(37, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(55, GridUnitType.Absolute) }
                } :
                new ColumnDefinitionCollection 
                { 
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(74, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(110, GridUnitType.Absolute) }
                };

            // Hidden while NoPosts is true, so the column headers disappear together with the post
            // list when the empty view shows.
            socialTableLayout.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(
                    "NoPosts",
                    converter: (IValueConverter)FindStaticResource("InverseBoolConverter")
                )
            );

            // Fixed header text, unlike the reach column, whose text comes from the group.
            var socialPostTitleLabel = new Label()
            {                
                TextColor = Color.White,
                Text = "POST"
            };

            Grid.SetColumn(socialPostTitleLabel, 0);
            socialPostTitleLabel.FontSize = Device.Idiom == TargetIdiom.Tablet ? 26d : 14d;

            socialTableLayout.Children.Add(socialPostTitleLabel);

            var socialPostDateLabel = new Label()
            {
                TextColor = Color.White,
                Text = "Date"
            };

            socialPostDateLabel.FontFamily = (string)FindStaticResource("Knockout");
            socialPostDateLabel.FontSize = Device.Idiom == TargetIdiom.Tablet ? 26d : 14d;
            Grid.SetColumn(socialPostDateLabel, 1);
            // The converter turns the string "Center" into TextAlignment.Center, the same value
            // the row labels set directly.
            socialPostDateLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");

            socialTableLayout.Children.Add(socialPostDateLabel);

            // No literal Text: the reach column heading is bound to the group's ReachTitle, so it
            // can change with the group while the other three headings stay fixed.
            var socialPostReachLabel = new Label()
            {                
                TextColor = Color.White,
            };

            socialPostReachLabel.SetBinding(
                Label.TextProperty, 
                new Binding(
                    "ReachTitle"
                )
            );

            socialPostReachLabel.FontFamily = (string)FindStaticResource("Knockout");
            socialPostReachLabel.FontSize = Device.Idiom == TargetIdiom.Tablet ? 26d : 14d;
            Grid.SetColumn(socialPostReachLabel, 2);
            socialPostReachLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");

            socialTableLayout.Children.Add(socialPostReachLabel);

            var socialPostEngLabel = new Label()
            {                
                TextColor = Color.White,
                Text = "Engagement"
            };

            socialPostEngLabel.FontFamily = (string)FindStaticResource("Knockout");
            socialPostEngLabel.FontSize = Device.Idiom == TargetIdiom.Tablet ? 26d : 14d;
            Grid.SetColumn(socialPostEngLabel, 3);
            socialPostEngLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");

            socialTableLayout.Children.Add(socialPostEngLabel);

            socialContentLayout.Children.Add(socialTableLayout);

            // Zero spacing leaves the rows' own vertical padding of 8 or 16 as the only gap
            // between posts.
            var postList = new StackLayout()
            {
                Spacing = 0,
                Margin = new Thickness(0)                
            };

            // BindableLayout creates one child per element of Items; if Items is replaced by
            // another collection, the children are rebuilt from it.
            postList.SetBinding(
                BindableLayout.ItemsSourceProperty, 
                new Binding(
                    "Items"
                )
            );

            // A converter resource named InverseBoolConverter must exist in the page or
            // application resources. Without it, FindStaticResource returns null and the list is
            // shown while NoPosts is true.
            postList.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(
                    "NoPosts",
                    converter: (IValueConverter)FindStaticResource("InverseBoolConverter")
                )
            );

            // Each post row is built by CreateSocialPostTemplate's factory, which runs once per item
            // in Items and binds against that post rather than against the group.
            var postItemTemplate = CreateSocialPostTemplate();

            BindableLayout.SetItemTemplate(
                postList,
                postItemTemplate
            );

            socialContentLayout.Children.Add(postList);

            // Shown in place of the table when there are no posts, offering a message and an
            // add-post button.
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

            // The button command comes from the group's AddPostCommand, so the empty view carries
            // no handler of its own.
            empti.SetBinding(
                Views.EmptyView.ButtonCommandProperty, 
                new Binding(
                    "AddPostCommand"
                )
            );

            // Bound to NoPosts without the inverse converter, so this view is visible exactly when
            // the table header and post list, which invert the same flag, are hidden.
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

        /// <summary>
        /// Static, so it cannot reach the page's FindStaticResource and instead reads resources
        /// from Application.Current, meaning those keys must exist at application level, not only
        /// on the page.
        /// </summary>
        static DataTemplate CreateSocialPostTemplate()
        {
            // Each call of this factory creates a new grid, new labels and a new tap recognizer,
            // so no view is shared between rows.
            return new DataTemplate(() =>
            {
                // The widths 60, 37 and 55 on phones and 120, 74 and 110 on tablets are implicit
                // absolute GridLengths that repeat the header grid's numbers; OnIdiom picks the
                // set from the current device idiom when the row is built.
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

                // The ResourceDictionary indexer throws KeyNotFoundException if GrayText is
                // absent; this lookup runs once per row.
                var grayText = (Color)Application.Current.Resources["GrayText"];
                // The resource is stored as OnPlatform<string>, and the explicit cast to string
                // takes the value for the running platform.
                var knockout = (string)(OnPlatform<string>)Application.Current.Resources["Knockout"];

                var descriptionLabel = new Label
                {
                    TextColor = grayText,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = new OnIdiom<double> { Phone = 11, Tablet = 20 },
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                // nameof ties the path to the SocialPost property name, so renaming the property
                // updates the binding too; the binding source is the row's post, not the group.
                descriptionLabel.SetBinding(Label.TextProperty, nameof(SocialPost.Description));
                // Only the description is tappable, and a tap runs the post's ViewPostCommand;
                // taps on the date or numbers do nothing.
                var viewPostTap = new TapGestureRecognizer();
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
                // "{0:d}" formats CreatedDate with the short date pattern of the current culture.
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
                // "{0:n0}" writes Views with group separators and no decimals, for example 12345
                // becomes "12,345" under an English culture.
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
                // Engagement uses the same "{0:n0}" format as the views column, in a different
                // colour, in the fourth column under the Engagement heading.
                engagementLabel.SetBinding(Label.TextProperty, new Binding(nameof(SocialPost.Engagement), stringFormat: "{0:n0}"));
                Grid.SetColumn(engagementLabel, 3);
                grid.Children.Add(engagementLabel);

                return grid;
            });
        }
    }
}
