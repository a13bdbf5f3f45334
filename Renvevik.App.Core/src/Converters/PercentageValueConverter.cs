/*
 * Two-way percent-text converter. Convert rounds to two decimals and appends "%", so 33.3333
 * becomes "33.33%". ConvertBack strips trailing "%" signs and parses the rest with Double.Parse.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Renvevik.App.Core.Converters
{
	public class PercentageValueConverter : MvxValueConverter<double, string>
	{
		protected override string Convert(double value, Type targetType, object parameter, CultureInfo culture)
		{
            return string.Format("{0}%", Math.Round(value, 2));
		}

		protected override double ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
		{
			return Double.Parse(value.TrimEnd(new char[] { '%' }));
		}
	}
}
