using System;
using System.Globalization;
using Android.Graphics;
using Android.Util;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android;
using Bitmap = Android.Graphics.Bitmap;

namespace Renvevik.App.Droid.Converters
{
	// http://forums.xamarin.com/discussion/comment/19242/#Comment_19242
	// "Drawable objects are similar to Android bitmap handles in that they are lightweight objects that point to an underlying resource. 
	// Therefore, they should not be strongly referenced."
	public class InMemoryImageValueConverter : MvxValueConverter<byte [], Bitmap>
	{
		/// <summary>
		/// Null bytes give a null bitmap, leaving the image empty.
		/// </summary>
		protected override Bitmap Convert (byte [] value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;
			
			var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals> ();
			DisplayMetrics resources = context.ApplicationContext.Resources.DisplayMetrics;

			// Bytes are treated as 160 dpi (mdpi) and scaled to the device density, e.g. a 100 px
			// image becomes 300 px at 480 dpi.
			var options = new BitmapFactory.Options {
				InPurgeable = true,
				InDensity = 160,
				InScreenDensity = (int)resources.DensityDpi,
				InTargetDensity = (int)resources.DensityDpi,
				InScaled = true
			};

			return BitmapFactory.DecodeByteArray (value, 0, value.Length, options);
		}
	}
}
