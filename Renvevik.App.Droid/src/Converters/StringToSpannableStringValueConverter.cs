using System;
using System.Globalization;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using AndroidX.Core.Text;
using MvvmCross.Converters;

namespace Renvevik.App.Droid.Converters
{
	/// <summary>
	/// Convert a string that contains HTML formatting to a SpannableString that shows that 
	/// formatting in the UI.
	/// </summary>
	public class StringToSpannableStringValueConverter : MvxValueConverter<String, SpannableString>
	{
		/// <summary>
		/// Legacy mode keeps paragraph breaks as in Html.fromHtml before API 24.
		/// </summary>
		protected override SpannableString Convert (String value, Type targetType, object parameter, CultureInfo culture)
		{
			return new SpannableString (HtmlCompat.FromHtml (value, HtmlCompat.FromHtmlModeLegacy));
		}
	}
}
