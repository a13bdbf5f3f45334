/*
 * Formats a date's time of day: a null or "SHORT" parameter gives 24-hour "HH:mm", and any other
 * parameter gives 12-hour "h:mm tt" with an AM/PM designator.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Renvevik.App.Core.Converters
{
	public class DateToTimeStringValueConverter : MvxValueConverter<DateTime, string>
	{
		protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
		{
			if (parameter == null || parameter.ToString() == "SHORT")
			  return value.ToString("HH:mm");

			return value.ToString("h:mm tt");
		}
	}
}
