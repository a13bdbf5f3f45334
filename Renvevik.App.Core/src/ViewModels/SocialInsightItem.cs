/*
 * Builds one insight card for binding. It stores the headline figures and derives the change
 * direction, wording and colours from the percentage difference. It builds a Microcharts line
 * chart from the labelled data points. The tap command resolves the dialog service when it runs
 * and shows the detail text captured during construction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microcharts;
using Renvevik.App.Core.Common.Enums;
using MvvmCross;
using MvvmCross.Commands;
using SkiaSharp;
using Xamarin.Forms;

namespace Renvevik.App.Core.ViewModels
{
    public class SocialInsightItem
    {
        public string Title { get; set; }
        public LineChart Chart { get; set; }
        public long Current { get; set; }
        public string Units { get; set; }
        public string Color { get; set; }
        public SocialInsightsChange Change { get; set; }
        /// <summary>
        /// With no change the image is null, so no icon shows. A decrease uses the red triangle,
        /// turned 180 degrees by ChangeImageRotation.
        /// </summary>
        public string ChangeImage => Change == SocialInsightsChange.Increase ? "triangle_green.png" : (Change == SocialInsightsChange.Decrease ? "triangle_red.png" : null);
        public int ChangeImageRotation => Change == SocialInsightsChange.Decrease ? 180 : 0;
        public string ChangeColor => Change == SocialInsightsChange.Increase ? "Green" : (Change == SocialInsightsChange.Decrease ? "Red" : "White");
        public string ChangeText { get; set; }
        public bool ShowChange { get; set; }
        public ICommand DetailsCommand { get; set; }
        public SocialInsightItem(string title, long current, string units, string color, List<(string xValue, long dataValue)> dataItems, decimal? differencePerc, long? differenceAbsolute, bool cumulative, string period)
        {
            Title = title;
            Current = current;
            Units = units;
            Color = color;
            // A null or exactly zero percentage hides the change. Change then keeps its default
            // enum value, and ChangeText stays null.
            ShowChange = differencePerc != null && differencePerc != 0;
            var detailsText = string.Empty;
            if (ShowChange)
            {
                var differencePercRounded = decimal.Round(differencePerc.Value, 1);
                Change = differencePerc < 0 ? SocialInsightsChange.Decrease : SocialInsightsChange.Increase;
                if (!cumulative)
                {
                    // Non-cumulative series report the absolute count and drop a trailing "s" when
                    // it is 1. With units "Followers", a value of 1 and a positive percentage, the
                    // text is "1 new follower".
                    ChangeText = $"{differenceAbsolute} {(differencePerc > 0 ? "new" : "lost")} {(differenceAbsolute == 1 ? units.ToLower().TrimEnd('s') : units.ToLower())}";
                    detailsText = $"{differencePercRounded}% {(differencePerc > 0 ? "increase" : "decrease")} during the last {period}";
                }
                else
                {
                    // Cumulative series show only the magnitude. For example, -4.56 rounds to -4.6
                    // and displays as "4.6%", while the direction comes from the icon and colour.
                    ChangeText = $"{System.Math.Abs(decimal.Round(differencePercRounded, 1))}%";
                    detailsText = $"{differencePercRounded}% {(differencePerc > 0 ? "increase" : "decrease")} compared to the previous {period}";
                }
            }
            DetailsCommand = new MvxCommand(() =>
            {
                // The service is resolved on each tap, not in the constructor, so
                // ICustomUserDialogs only has to be registered by the time the command runs.
                var dialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
                dialogs.Toast(detailsText);
            });
            
            // Select is deferred, so each entry and its colour parse are created only when the
            // chart enumerates Entries.
            Chart = new LineChart { Entries = dataItems.Select(dataItem => new ChartEntry(dataItem.dataValue) { Label = dataItem.xValue, ValueLabel = dataItem.dataValue.ToString(), Color = SKColor.Parse(color), ValueLabelColor = SKColor.Parse("#aaaaaa") }) };
            Chart.BackgroundColor = SKColors.Transparent;
            Chart.LabelColor = SKColor.Parse("#aaaaaa");
            // Phones get a smaller margin and smaller label text than other idioms.
            Chart.Margin = Device.Idiom == TargetIdiom.Phone ? 10 : 20;
            Chart.LineMode = LineMode.Spline;
            Chart.ValueLabelOrientation = Orientation.Vertical;
            Chart.PointMode = PointMode.None;
            Chart.LabelTextSize = Device.Idiom == TargetIdiom.Phone ? 13 : 24;
        }
    }
}
