/*
 * Builds in code the visual tile for one dashboard event. The tile is a fixed-size dark grid
 * showing the start day, month and year, the name, the status and a type icon, followed by a
 * narrow separator strip. Labels bind to properties of the item's binding context (StartDate,
 * Name, Status and Type). Tapping the grid runs the dashboard view model's ViewEventCommand with
 * that item. Converters are looked up by key through FindResource, and most sizes double on
 * tablets via OnIdiom.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Core.Pages
{
    public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// Its signature matches Func&lt;object&gt;, the factory form DataTemplate accepts. Each
        /// call creates new controls, so no view instance is shared between items.
        /// </summary>
        private object LoadDataTemplate()
        {
            var _tap = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            // The command lives on DashboardViewModel rather than on the item, so the binding
            // climbs to the nearest ancestor whose BindingContext is a DashboardViewModel.
            _tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(DashboardViewModel.ViewEventCommand), source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(DashboardViewModel))));
            // The "." path passes the bound item itself as the command parameter.
            _tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            // Column 0 sizes to the day label and column 1 takes the rest. Rows 0 and 1 are 12
            // units each for month and year, row 2 stretches for the name, and row 3 sizes to the
            // status.
            var _grid = new Grid
            {
                Padding = new OnIdiom<Thickness> { Phone = 5, Tablet = 10 },
                HeightRequest = new OnIdiom<double> { Phone = 100, Tablet = 200 },
                WidthRequest = new OnIdiom<double> { Phone = 110, Tablet = 220 },
                VerticalOptions = LayoutOptions.Start,
                Margin = 0,

                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star } },
                RowDefinitions = { new RowDefinition { Height = 12 }, new RowDefinition { Height = 12 }, new RowDefinition { Height = GridLength.Star }, new RowDefinition { Height = GridLength.Auto } },
                BackgroundColor = Color.FromRgb(37, 37, 47)
            };
            // The recognizer sits on the grid, not on the outer StackLayout, so taps on the
            // separator strip do not run the command.
            _grid.GestureRecognizers.Add(_tap);

            var _dayLabel = new Label
            {
                FontSize = new OnIdiom<double> { Phone = 22, Tablet = 42 },
                HeightRequest = new OnIdiom<double> { Phone = 26, Tablet = 52 },
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = 0,
                Margin = 0
            };
            _dayLabel.SetBinding(Label.TextProperty, "StartDate.Day");
            // The day stays in column 0 and spans both 12-unit rows, so it sits beside the month
            // and year, which are stacked in column 1.
            Grid.SetRowSpan(_dayLabel, 2);
            _grid.Children.Add(_dayLabel);

            var _monthLabel = new Label
            {
                FontSize = new OnIdiom<double> { Phone = 7, Tablet = 14 },
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.End,
                TextTransform = TextTransform.Uppercase,
                Margin = new OnPlatform<Thickness>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = (Thickness)new OnIdiom<Thickness> { Phone = new Thickness(-4, 0, 0, -3), Tablet = new Thickness(-4, 0, 0, -4) } },
                        new On { Platform = new List<string> { Device.Android }, Value = (Thickness)new OnIdiom<Thickness> { Phone = new Thickness(-3, 0, 0, -4), Tablet = new Thickness(-3, 0, 0, -6) } }
                    }
                }
            };
            // The converter turns the whole StartDate into the month text, which TextTransform
            // then uppercases.
            _monthLabel.SetBinding(Label.TextProperty, "StartDate", converter: (IValueConverter)FindResource("DateToMonthNameConverter"));
            Grid.SetColumn(_monthLabel, 1);
            _grid.Children.Add(_monthLabel);

            var _yearLabel = new Label
            {
                FontSize = new OnIdiom<double> { Phone = 7, Tablet = 14 },
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                Margin = new OnPlatform<Thickness>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = (Thickness)new OnIdiom<Thickness> { Phone = new Thickness(-4, -5, 0, 0), Tablet = new Thickness(-4, -7, 0, 0) } },
                        new On { Platform = new List<string> { Device.Android }, Value = (Thickness)new OnIdiom<Thickness> { Phone = new Thickness(-3, -4, 0, 0), Tablet = new Thickness(-3, -5, 0, 0) } }
                    }
                }
            };
            _yearLabel.SetBinding(Label.TextProperty, "StartDate.Year");
            Grid.SetColumn(_yearLabel, 1);
            Grid.SetRow(_yearLabel, 1);
            _grid.Children.Add(_yearLabel);

            var _nameLabel = new Label
            {
                FontSize = new OnIdiom<double> { Phone = 14, Tablet = 26 },
                TextColor = Color.White,
                Padding = new OnIdiom<Thickness> { Phone = new Thickness(0, 5), Tablet = new Thickness(0, 10) },
                VerticalOptions = LayoutOptions.Center
            };
            _nameLabel.SetBinding(Label.TextProperty, "Name");
            Grid.SetRow(_nameLabel, 2);
            Grid.SetColumnSpan(_nameLabel, 2);
            _grid.Children.Add(_nameLabel);

            var _statusLabel = new Label
            {
                FontSize = new OnIdiom<double> { Phone = 10, Tablet = 18 },
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.End
            };
            _statusLabel.SetBinding(Label.TextProperty, "Status");
            Grid.SetRow(_statusLabel, 3);
            Grid.SetColumnSpan(_statusLabel, 2);
            _grid.Children.Add(_statusLabel);

            // The icon shares column 1 and rows 0–1 with the month and year labels. It is
            // right-aligned and overlaps those cells rather than taking its own.
            var _typeImage = new Image
            {
                HeightRequest = new OnIdiom<double> { Phone = 20, Tablet = 40 },
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            _typeImage.SetBinding(Image.SourceProperty, "Type", converter: (IValueConverter)FindResource("EventTypeToImageNameConverter"));
            Grid.SetColumn(_typeImage, 1);
            Grid.SetRow(_typeImage, 0);
            Grid.SetRowSpan(_typeImage, 2);
            _grid.Children.Add(_typeImage);

            // Spacing 0 places the 5- or 10-unit strip directly after the grid, so it divides
            // adjacent tiles. The height matches the grid's per-idiom height.
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = new OnIdiom<double> { Phone = 100, Tablet = 200 },
                Spacing = 0,
                Children = {
                    _grid,
                    new BoxView
                    {
                        WidthRequest = new OnIdiom<double> { Phone = 5, Tablet = 10 },
                        BackgroundColor = Color.FromRgb(50, 49, 63)
                    }
                }
            };
        }

        private object FindResource(string key)
        {
            // Page-level resources are checked first, so a key defined there takes precedence over
            // the application's. The null check skips pages with no dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
