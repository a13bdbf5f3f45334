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
                // BirthdayParty, Fundraiser and SchoolEvent (birthday, quote, school icons) have no
                // counterpart in the core's EventType (Gig, Rehearsal, Meeting, Other).
                default:
                    return Resource.Drawable.ic_person_celebrate_FILL0_wght200_GRAD0_opsz24;
            }
        }
    }
}
