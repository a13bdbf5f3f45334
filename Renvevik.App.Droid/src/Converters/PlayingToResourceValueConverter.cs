using System;
using System.Globalization;
using Android.Graphics.Drawables;
using MvvmCross.Converters;

namespace Renvevik.App.Droid.Converters
{
	/// <summary>
	/// Converts the playing state of the recording to the appropriate drawable
	/// </summary>
	public class PlayingToResourceValueConverter : MvxValueConverter<bool, int>
	{
		/// <summary>
		/// False shows the play icon; true shows pause while playback runs.
		/// </summary>
		protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!value)
				return Resource.Drawable.ic_play_circle_FILL0_wght200_GRAD0_opsz24;
			else
				return Resource.Drawable.ic_pause_circle_FILL0_wght200_GRAD0_opsz24;
		}
	}
}
