/*
 * Two-way converter between hex colour text and a Xamarin.Forms SolidColorBrush. Convert parses
 * the text with Color.FromHex, and ConvertBack writes the brush's Color out with ToHex, so the
 * returned text may be formatted differently from the input.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Xamarin.Forms;

namespace Renvevik.App.Core.Converters
{
    public class ColorHexToSolidColorBrushConverter : MvxValueConverter<string, SolidColorBrush>
    {
        protected override SolidColorBrush Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return new SolidColorBrush(Color.FromHex(value));
        }

        protected override string ConvertBack(SolidColorBrush value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Color.ToHex();
        }
    }
}
