using System;
using System.Globalization;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Converters;

namespace Renvevik.App.Droid.Converters
{
    /// <summary>
    /// Maps a goal type to its icon; unknown types share the Profit money icon.
    /// </summary>
    public class GoalTypeToResourceValueConverter : MvxValueConverter<GoalType, int>
    {
        protected override int Convert(GoalType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value) {
                // The core's social audience goals stand where FanCount stood.
                case GoalType.TwitterFollowers:
                case GoalType.FacebookLikes:
                case GoalType.InstagramFollowers:
                case GoalType.YouTubeViews:
                case GoalType.SoundCloudPlays:
                case GoalType.LoudUpConnections:
                    return Resource.Drawable.ic_fanbase;
                case GoalType.Profit:
                    return Resource.Drawable.ic_money;
                case GoalType.MailingList:
                    return Resource.Drawable.ic_mail;
                case GoalType.Gigs:
                    return Resource.Drawable.ic_event;
                // Mentorship, Other, Recording, Song and Swag have no counterpart in the core's
                // GoalType.
                default:
                    return Resource.Drawable.ic_money;
            }
        }
    }
}
