/*
 * Binds a task status to a flag: Completed reads as true and every other status as false.
 * ConvertBack turns true back into Completed.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Converters
{
    public class TaskCompletedToBoolValueConverter : MvxValueConverter<Common.Enums.TaskStatus, bool>
    {
        protected override bool Convert(Common.Enums.TaskStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == Common.Enums.TaskStatus.Completed;
        }

        protected override Common.Enums.TaskStatus ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // False maps to Pending, so other statuses are lost on a round trip.
            return value ? Common.Enums.TaskStatus.Completed : Common.Enums.TaskStatus.Pending;
        }
    }
}
