/*
 * Formats a date's month: null or "SHORT" gives the abbreviated name ("MMM"), "LONG" gives the
 * full name ("MMMM"), and any other parameter text is used directly as a custom format string.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Xamarin.Forms;

namespace Renvevik.App.Core.Converters
{
    public class DateToMonthNameValueConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null || parameter.ToString() == "SHORT")
                return value.ToString("MMM");

            if (parameter.ToString() == "LONG")
                return value.ToString("MMMM");

            return value.ToString(parameter.ToString());
        }
    }
}
