/*
 * Builds a count-aware noun from the singular word in the parameter. A count of 1 keeps the word,
 * and every other count, including 0, appends "s", so "gig" with 3 gives "gigs".
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Renvevik.App.Core.Converters
{
    public class IntToPluralStringValueConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value == 1) ? parameter.ToString() : parameter.ToString() + "s";
        }
    }
}
