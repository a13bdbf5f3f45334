using System;
using System.Globalization;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Converters;

namespace Renvevik.App.Droid.Converters
{
    /// <summary>
    /// Maps an event type to its icon; any other type gets the generic celebration icon.
    /// </summary>
    public class EventTypeToResourceValueConverter : MvxValueConverter<EventType, int>
    {
        protected override int Convert(EventType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value) {
                case EventType.BirthdayParty:
                    return Resource.Drawable.ic_birthday_FILL0_wght200_GRAD0_opsz24;
                case EventType.Fundraiser:
                    return Resource.Drawable.ic_request_quote_FILL0_wght200_GRAD0_opsz24;
                case EventType.SchoolEvent:
                    return Resource.Drawable.ic_school_FILL0_wght200_GRAD0_opsz24;
                default:
                    return Resource.Drawable.ic_person_celebrate_FILL0_wght200_GRAD0_opsz24;
            }
        }
    }
}
