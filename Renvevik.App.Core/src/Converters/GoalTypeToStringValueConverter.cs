/*
 * One-way converter that shows a GoalType as its display name through the GetGoalTypeName
 * extension.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common;

namespace Renvevik.App.Core.Converters
{
    public class GoalTypeToStringValueConverter : MvxValueConverter<GoalType, string>
    {
        protected override string Convert(GoalType value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.GetGoalTypeName();
        }
    }
}
