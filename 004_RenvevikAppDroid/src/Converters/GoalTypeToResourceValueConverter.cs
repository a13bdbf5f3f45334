using System;
using System.Globalization;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Converters;

namespace Renvevik.App.Droid.Converters
{
    /// <summary>
    /// Maps a goal type to its icon; unknown types share the Financial money icon.
    /// </summary>
    public class GoalTypeToResourceValueConverter : MvxValueConverter<GoalType, int>
    {
        protected override int Convert(GoalType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value) {
                case GoalType.FanCount:
                    return Resource.Drawable.ic_fanbase;
                case GoalType.Financial:
                    return Resource.Drawable.ic_money;
                case GoalType.MailingGoal:
                    return Resource.Drawable.ic_mail;
				case GoalType.Mentorship:
					return Resource.Drawable.ic_mentorship;
                case GoalType.Other:
                    return Resource.Drawable.ic_other;
                case GoalType.Recording:
                    return Resource.Drawable.ic_studio;
                case GoalType.Show:
                    return Resource.Drawable.ic_event;
                case GoalType.Song:
                    return Resource.Drawable.ic_sheets;
				case GoalType.Swag:
					return Resource.Drawable.ic_swag;
                default:
                    return Resource.Drawable.ic_money;
            }
        }
    }
}
