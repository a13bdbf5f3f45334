/*
 * Extension methods that move a date to midnight of a week-boundary day.
 */
using System;

namespace Renvevik.App.Core.ViewModels
{
    public static class DateTimeExtensions
    {
        public static DateTime StartOfWeek(this DateTime dt)
        {
            // Gives the days since Sunday, so Wednesday gives 3 and steps back to that Sunday.
            var diff = (7 + (dt.DayOfWeek - DayOfWeek.Sunday)) % 7;

            return dt.AddDays(-1 * diff).Date;
        }
        public static DateTime EndOfWeek(this DateTime dt, DayOfWeek day)
        {
            // Gives the days forward to the next given weekday, or zero if the date is already on
            // it.
            var diff = (7 + (day - dt.DayOfWeek)) % 7;
            var date = dt.AddDays(diff).Date;
            return date;
        }
    }
}
