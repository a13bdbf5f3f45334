/*
 * Maps an event date status to a flag, where only Upcoming gives true. ConvertBack maps true to
 * Upcoming and false to Past, so any other status, once read as false, comes back as Past.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common;

namespace Renvevik.App.Core.Converters
{
    public class EventDateStatusToBoolValueConverter : MvxValueConverter<EventDateStatus, bool>
    {
        protected override bool Convert(EventDateStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == EventDateStatus.Upcoming;
        }

        protected override EventDateStatus ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? EventDateStatus.Upcoming : EventDateStatus.Past;
        }
    }
}
