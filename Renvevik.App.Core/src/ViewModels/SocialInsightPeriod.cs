/*
 * Describes a reporting period: a display name, a start date, optional bounds of the prior period
 * for comparison, and a delegate that maps a date to its group label.
 */
using System;

namespace Renvevik.App.Core.ViewModels
{
    public class SocialInsightPeriod
    {
        public string Name { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null unless assigned afterwards.
        /// </summary>
        public string DateFormat { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? PreviousPeriodStartDate { get; set; }
        public DateTime? PreviousPeriodEndDate { get; set; }
        public Func<DateTime, string> GetGroupName { get; set; }

        public SocialInsightPeriod(string name, Func<DateTime, string> getGroupName, DateTime startDate, DateTime? previousPeriodStartDate = null, DateTime? previousPeriodEndDate = null)
        {
            Name = name;
            GetGroupName = getGroupName;
            StartDate = startDate;
            PreviousPeriodStartDate = previousPeriodStartDate;
            PreviousPeriodEndDate = previousPeriodEndDate;
        }

        /// <summary>
        /// Lets the period appear as its name wherever it is converted to a string.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
