// Stands in for Xamarin.CommunityToolkit (not served here): the InvertedBool and VariableMultiValue converters.
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    public class InvertedBoolConverter : IValueConverter
    {
        /// <summary>
        /// A non-bool value gives true here, where the toolkit's converter throws
        /// ArgumentException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    public enum MultiValueConverterCondition
    {
        None,
        All,
        Any
    }

    public class VariableMultiValueConverter : IMultiValueConverter
    {
        public MultiValueConverterCondition ConditionType { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var flags = (values ?? new object[0]).Select(v => v is bool b && b).ToList();
            switch (ConditionType)
            {
                case MultiValueConverterCondition.All:
                    return flags.All(f => f);
                case MultiValueConverterCondition.Any:
                    return flags.Any(f => f);
                default:
                    return !flags.Any(f => f);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
