/*
 * Two-way date-to-text converter whose parameter picks the format: null or "SHORT", "LongDate",
 * "LONG" for the default ToString output, or any other text as a custom format.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Xamarin.Forms;

namespace Renvevik.App.Core.Converters
{
    public class DateToStringValueConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            // DateTime.MinValue and MaxValue stand for no date and show as empty text.
            if (value == DateTime.MinValue || value == DateTime.MaxValue)
                return string.Empty;

            if (parameter == null || parameter.ToString() == "SHORT")
                return value.ToString("d");

            if (parameter.ToString() == "LongDate")
            {
                // Appends the year to the culture's month-day pattern, so en-US "MMMM d" becomes
                // "MMMM d, yyyy".
                return value.ToString(culture.DateTimeFormat.MonthDayPattern + ", yyyy");
            }
            
            if (parameter.ToString() == "LONG")
                return value.ToString();

            return value.ToString(parameter.ToString());
        }

        protected override DateTime ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return DateTime.Parse(value);
        }
    }
}
