/*
 * Picks the goal on-target drawable for a bool: true loads ic_fingerz3, and false loads its _n
 * variant.
 */
using System;
using System.Globalization;
using Android.Content.Res;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using MvvmCross.Converters;
using Plugin.CurrentActivity;

namespace Renvevik.App.Droid.Converters
{
	public class GoalOnTargetToDrawableValueConverter : MvxValueConverter<bool, Drawable>
	{
		protected override Drawable Convert (bool value, Type targetType, object parameter, CultureInfo culture)
		{
			Drawable d = null;
			// Both drawables are loaded through ContextCompat, using the activity currently
			// tracked by CrossCurrentActivity.
			var context = CrossCurrentActivity.Current.Activity;
			if (value) {
				d = ContextCompat.GetDrawable (context, Resource.Drawable.ic_fingerz3);
			} else {
				d = ContextCompat.GetDrawable (context, Resource.Drawable.ic_fingerz3_n);
			}

			return d;
		}
	}
}
