/*
 * Shows an optional duration through the TimeSpanToString extension, and a null value gives empty
 * text.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Renvevik.App.Core.Common;

namespace Renvevik.App.Core.Converters
{
    public class TimeSpanToStringValueConverter : MvxValueConverter<TimeSpan?, string>
    {
        protected override string Convert(TimeSpan? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            return value.Value.TimeSpanToString();
        }
    }
}
