/*
 * Negates a boolean in both directions, so a two-way binding to the opposite of a flag round-trips
 * unchanged.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Xamarin.Forms;

namespace Renvevik.App.Core.Converters
{
    public class InverseBoolValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }

        protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
