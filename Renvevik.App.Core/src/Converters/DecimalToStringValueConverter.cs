/*
 * Two-way decimal converter. An integer parameter sets the decimal places of the "n" format, so
 * parameter 2 turns 1234.5 into "1,234.50" under en-US. A missing or non-numeric parameter gives
 * plain ToString.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Renvevik.App.Core.Converters
{
	public class DecimalToStringValueConverter : MvxValueConverter<decimal, string>
	{
		protected override string Convert(decimal value, Type targetType, object parameter, CultureInfo culture)
		{
			if (parameter == null)
				return value.ToString();

			int decimalPlaces;
			if (int.TryParse(parameter.ToString(), out decimalPlaces))
				return value.ToString("n" + decimalPlaces);

			return value.ToString();
		}

		protected override decimal ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
		{
			decimal result;
			// A failed parse leaves result at 0, so unparsable text binds back as zero.
			decimal.TryParse(value, out result);
			return result;
		}
	}
}
