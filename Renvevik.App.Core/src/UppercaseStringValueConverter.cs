/*
 * Upper-cases bound strings with the current culture's rules, ignoring the culture argument, and
 * returns null for null.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Renvevik.App.Core
{
    public class UppercaseStringValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToUpper();
        }
    }
}
