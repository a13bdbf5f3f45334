/*
 * Shows how long ago a moment was, measured against the current UTC time, using the largest unit
 * that applies. That is weeks after six days, then days, hours or minutes, and otherwise "Just
 * now".
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Renvevik.App.Core.Converters
{
	public class TimeAgoValueConverter : MvxValueConverter<DateTimeOffset, string>
	{
		protected override string Convert(DateTimeOffset value, Type targetType, object parameter, CultureInfo culture)
		{
			var difference = DateTimeOffset.UtcNow - value;

			if (difference.Days > 6)
			{
				// Integer division drops leftover days, so 13 days gives "1W AGO" and 14 days
				// gives "2W AGO".
				var weeks = (int)difference.Days / 7;

				if (weeks == 1)
					return String.Format("{0}W AGO", weeks);

				return String.Format("{0}W AGO", weeks);
			}

			if (difference.Days > 0)
			{
				if (difference.Days == 1)
					return String.Format("{0}D ago", difference.Days);

				return String.Format("{0}D ago", difference.Days);
			}

			if (difference.Hours > 0)
			{
				if (difference.Hours == 1)
					return String.Format("{0}H ago", difference.Hours);

				return String.Format("{0}H ago", difference.Hours);
			}

			if (difference.Minutes > 0)
			{
				if (difference.Minutes == 1)
					return String.Format("{0}M ago", difference.Minutes);

				return String.Format("{0}M ago", difference.Minutes);
			}

			// Anything under one minute ends up here. So does a future value, whose negative
			// components fail every check above.
			return "Just now";
		}
	}
}
