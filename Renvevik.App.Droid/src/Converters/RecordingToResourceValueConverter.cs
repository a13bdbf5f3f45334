/*
 * Maps a recording flag to a drawable resource ID: false gives the microphone icon, and true gives
 * ic_record.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Renvevik.App.Droid.Converters
{
    public class RecordingToResourceValueConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value)
                return Resource.Drawable.ic_microphone_FILL0_wght200_GRAD0_opsz24;
            else
                return Resource.Drawable.ic_record;
        }
    }
}
