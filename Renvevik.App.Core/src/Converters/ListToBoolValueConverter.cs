/*
 * Turns a list into a flag: true when it holds at least one item, false when it is empty.
 */
using System;
using System.Collections;
using System.Globalization;
using MvvmCross.Converters;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Renvevik.App.Core.Converters
{
    public class ListToBoolValueConverter : MvxValueConverter<IList, bool>
    {
        protected override bool Convert(IList value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Count > 0;
        }
    }
}
