/*
 * Picks the icon file name for an event type. Gig, Rehearsal and Meeting each map to their own
 * image.
 */
using System;
using System.Globalization;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Converters;
using Xamarin.Forms;

namespace Renvevik.App.Core.Converters
{
    public class EventTypeToImageNameConverter : MvxValueConverter<EventType, string>
    {
        protected override string Convert(EventType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case EventType.Gig:
                    return "icon_type_gig.png";
                case EventType.Rehearsal:
                    return "icon_type_rehearsal.png";
                case EventType.Meeting:
                    return "icon_type_meeting.png";
                // Any other EventType value gets the generic icon file.
                default:
                    return "icon_type_other.png";
            }
        }
    }
}
