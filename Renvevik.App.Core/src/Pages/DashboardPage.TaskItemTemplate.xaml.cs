/*
 * Builds, in code, the visual for one task row on the dashboard. The row is a two-column grid
 * whose sizes, paddings and fonts come from ByIdiom, so tablets get roughly double the phone
 * dimensions. Column 0 holds a bordered due-date label and a thin coloured marker, column 1 holds
 * the task name, and a separator spans both columns along the bottom. Every binding path resolves
 * against the row's own binding context except the tap command, which is looked up on an ancestor
 * DashboardViewModel.
 */
using MvvmCross.ViewModels;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
    public partial class DashboardPage : ContentPage
    {
        private sealed partial class TaskItemTemplate
        {
            internal object LoadDataTemplate()
            {
                // On a phone the first column is 90 wide and the single row is 45 high; on a
                // tablet they are 180 and 90. The second column takes whatever width remains.
                var grid = new Grid
                {
                    ColumnDefinitions = ByIdiom(
                        new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = new GridLength(90) },
                            new ColumnDefinition { Width = GridLength.Star }
                        },
                        new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = new GridLength(180) },
                            new ColumnDefinition { Width = GridLength.Star }
                        }),
                    RowDefinitions = ByIdiom(
                        new RowDefinitionCollection
                        {
                            new RowDefinition { Height = new GridLength(45) }
                        },
                        new RowDefinitionCollection
                        {
                            new RowDefinition { Height = new GridLength(90) }
                        }),
                    VerticalOptions = LayoutOptions.Start,
                    RowSpacing = 0
                };

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The command is not on the row item. FindAncestorBindingContext walks up to the
                // nearest ancestor whose binding context is a DashboardViewModel, so one
                // ViewTaskCommand serves every row.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("ViewTaskCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(DashboardViewModel))));
                // The "." path passes the row's whole binding context, the task item itself, as
                // the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                // With no Grid.SetColumn call, the frame stays in column 0. Its left margin of 10
                // on a phone or 20 on a tablet leaves room for the 3-wide marker added later.
                var dueDateFrame = new Frame
                {
                    CornerRadius = 5,
                    BorderColor = Color.FromRgb(80, 80, 90),
                    BackgroundColor = Color.Transparent,
                    Padding = ByIdiom(new Thickness(5), new Thickness(10)),
                    Margin = ByIdiom(new Thickness(10, 0, 0, 0), new Thickness(20, 0, 0, 0)),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false
                };

                var dueDateLabel = new Label();
                dueDateLabel.SetBinding(Label.TextProperty, "DueDateText");
                dueDateLabel.SetBinding(Label.TextColorProperty, "DateTextColor");
                // Only the displayed text is upper-cased. The bound DueDateText value itself is
                // unchanged.
                dueDateLabel.TextTransform = TextTransform.Uppercase;
                dueDateLabel.FontSize = ByIdiom(12d, 22d);
                dueDateLabel.HorizontalOptions = LayoutOptions.Start;
                dueDateFrame.Content = dueDateLabel;
                grid.Children.Add(dueDateFrame);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.TextColor = Color.White;
                nameLabel.Padding = ByIdiom(new Thickness(2, 0, 2, 2), new Thickness(4, 0, 4, 4));
                nameLabel.FontSize = ByIdiom(12d, 22d);
                Grid.SetColumn(nameLabel, 1);
                nameLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(nameLabel);

                var separator = new BoxView
                {
                    BackgroundColor = Color.FromRgb(70, 69, 83)
                };
                // The separator spans both columns and is aligned to the bottom, so its 1 or 2
                // unit height draws a line under the whole row.
                Grid.SetColumnSpan(separator, 2);
                separator.HeightRequest = ByIdiom(1d, 2d);
                separator.VerticalOptions = LayoutOptions.End;
                grid.Children.Add(separator);

                var marker = new BoxView();
                // The marker takes its colour from the item's BorderColor, giving each row a
                // per-item accent strip at the far left of column 0.
                marker.SetBinding(VisualElement.BackgroundColorProperty, "BorderColor");
                marker.WidthRequest = 3;
                Grid.SetColumn(marker, 0);
                marker.HorizontalOptions = LayoutOptions.Start;
                grid.Children.Add(marker);

                return grid;
            }

            /// <summary>
            /// Only the Tablet idiom gets the second argument. Phone, desktop and every other idiom
            /// get the first, so ByIdiom(12d, 22d) yields 22 only on tablets.
            /// </summary>
            private static T ByIdiom<T>(T phone, T tablet)
            {
                return Device.Idiom == TargetIdiom.Tablet ? tablet : phone;
            }
        }
    }
}
