/*
 * Formats a date as its weekday name: a null or "SHORT" parameter gives the abbreviated form
 * ("ddd"), and any other parameter gives the full name ("dddd").
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Renvevik.App.Core.Converters
{
    public class DateToDayOfWeekValueConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null || parameter.ToString() == "SHORT")
                return value.ToString("ddd");

            return value.ToString("dddd");
        }
    }
}
