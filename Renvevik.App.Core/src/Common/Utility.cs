/*
 * Shared helpers for the core app. They cover display labels for goal, income and expense types,
 * week-end and time-of-day calculations, and post-login navigation. They also check whether a user
 * is active, pick a vault item view model from a resource's kind, and open web pages in an in-app
 * browser. Several helpers read the logged-in user from UserProfile.Instance, and the daily
 * notification time comes from Settings.UserSettings.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using MvvmCross;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Common
{
    public static class Utility
    {
        public static string GetGoalTypeName(this GoalType goalType)
        {
            switch (goalType)
            {
                case GoalType.TwitterFollowers:
                    return "Twitter Followers";
                case GoalType.FacebookLikes:
                    return "Facebook Likes";
                case GoalType.InstagramFollowers:
                    return "Instagram Followers";
                case GoalType.MailingList:
                    return "Mailing List Subscribers";
                case GoalType.YouTubeViews:
                    return "YouTube Views";
                case GoalType.Gigs:
                    return "Gigs";
                case GoalType.Profit:
                    return "Profit";
                case GoalType.LoudUpConnections:
                    return "LoudUp Connections";
                case GoalType.SoundCloudPlays:
                    return "SoundCloud Plays";
                default:
                    // Every current GoalType member has its own case, so this fallback only serves
                    // values without one.
                    return goalType.ToString();
            }
        }

        public static string GetIncomeTypeName(this Enums.IncomeType incomeType)
        {
            switch (incomeType)
            {
                case Enums.IncomeType.GigIncome:
                    return "Gig Income";
                case Enums.IncomeType.MusicSales:
                    return "Music Sales";
                case Enums.IncomeType.SessionWork:
                    return "Session Work";
                case Enums.IncomeType.MerchSales:
                    return "Merch Sales";
                default:
                    // Members without a case, such as Royalties, Tips or Donation, display as
                    // their enum names.
                    return incomeType.ToString();
            }
        }
        public static string GetExpenseTypeName(this Enums.ExpenseType expenseType)
        {
            switch (expenseType)
            {
                case Enums.ExpenseType.StudioTime:
                    return "Studio Time";
                case Enums.ExpenseType.MixingMastering:
                    return "Mixing/Mastering";
                case Enums.ExpenseType.PhotoVideo:
                    return "Photo/Video";
                case Enums.ExpenseType.LegalFees:
                    return "Legal Fees";
                case Enums.ExpenseType.SessionMusicians:
                    return "Session Musicians";
                case Enums.ExpenseType.VenueBooking:
                    return "Venue Booking";
                case Enums.ExpenseType.Transportation:
                    return "Transportation";
                case Enums.ExpenseType.FoodDrink:
                    return "Food/Drink";
                default:
                    return expenseType.ToString();
            }
        }

        internal static DateTime GetEndOfWeek()
        {
            // Work out what day of the week we're at
            DayOfWeek firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            // Uses today's date at midnight, so the result also carries a midnight time.
            return GetEndOfWeek(firstDayOfWeek, DateTime.Today);
        }
        // This method takes the first day of the week, and the current date, and returns the last day of the
        // current date's week
        internal static DateTime GetEndOfWeek(DayOfWeek firstDayOfWeek, DateTime inputDate)
        {
            DayOfWeek currentLocalCalDay = inputDate.DayOfWeek;
            int addDays = 0;                    //no need to add more days if the 6 days added after this match the last day 

            int daysFromFirstDayOftWeekToToday = currentLocalCalDay - firstDayOfWeek;        //return the number of days from the firstDayOfWeek
            // Worked cases with Monday (1) as the first day. Wednesday (3) gives a difference of 2
            // and adds 4 days, reaching Sunday. Sunday (0) gives -1 and adds 0, so the input is
            // returned. With Saturday (6) first, Monday (1) gives -5 and adds 4, reaching Friday.
            // The time of day of inputDate is kept.
            if (daysFromFirstDayOftWeekToToday >= 0)
            {
                addDays = 6 - daysFromFirstDayOftWeekToToday;            //no of days to add to get to the end of the week
            }
            else
            {
                //negative means first day of week is still ahead
                addDays = Math.Abs(daysFromFirstDayOftWeekToToday) - 1;    //no of days to add to get to the end of the week
            }

            return inputDate.AddDays(addDays);      //reutrn the last date of the week by adding the left no of days to be added to the date
        }

        internal static string TimeSpanToString(this TimeSpan value)
        {
            // Keeps only the hours component and minutes: 1:05:30 gives "01:05", and 25 hours
            // gives "01:00" because whole days are dropped.
            return value.ToString("hh\\:mm");
        }
        internal static TimeSpan StringToTimeSpan(string value)
        {
            // ParseExact throws FormatException when the text does not match the hours:minutes
            // pattern.
            return TimeSpan.ParseExact(value, "hh\\:mm", System.Globalization.CultureInfo.DefaultThreadCurrentCulture);
        }

        internal static TimeSpan GetDailyNotificationsTime()
        {
            return Utility.StringToTimeSpan(Settings.UserSettings.DailyNotificationTime);
        }

        internal static Type GetPostLoginRedirect()
        {
            // A user with no artists is sent to profile setup first. Any other user goes to the
            // home screen.
            if (UserProfile.Instance.User.Artists.Count == 0)
            {
                return typeof(ProfileSetupViewModel);
            }

            return typeof(HomeViewModel);
        }

        internal static DateTimeOffset ConvertDateTimeToOffset(this DateTime date, int offset = 0)
        {
            // Keeps the clock time and attaches the given hour offset, for example 14:00 with
            // offset 2 giving 14:00 +02:00. The Kind is reset to Unspecified because
            // DateTimeOffset rejects a Utc date with a non-zero offset and a Local date whose
            // offset differs from the local zone.
            return new DateTimeOffset(DateTime.SpecifyKind(date, DateTimeKind.Unspecified), TimeSpan.FromHours(offset));
        }

        internal static void OpenBrowser(string url) {
          // The same colour is applied to the Chrome toolbar and the Safari tint so both platforms
          // match.
          var shareColor = new ShareColor() { A = 255, R = 228, G = 102, B = 43 };

          var options = new BrowserOptions
          {
            ChromeShowTitle = false,
            ChromeToolbarColor = shareColor,
            SafariControlTintColor = shareColor,
            UseSafariReaderMode = false,
            UseSafariWebViewController = true,
          };

          CrossShare.Current.OpenBrowser(url, options);
        }

        internal static bool IsActiveUser
        {
            get
            {
                // True when at least one artist has any task, event, goal, income or expense, or
                // has more than one member. A user with no artists gives false.
                return UserProfile.Instance.User.Artists.Any(a => a.Tasks.Count > 0 || a.Events.Count > 0
                                                        || a.Goals.Count > 0 || a.Members.Count > 1 || a.Finances.Income.Count > 0
                                                        || a.Finances.Expenses.Count > 0);
            }
        }

        internal static VaultItemViewModel GetVaultItemViewModel(Resource resource, ICommand deleteCommand = null)
        {
            VaultItemViewModel vaultItem;

            // The Text check comes first, so a text resource becomes a note whatever its FileType.
            // A file whose type matches none of the three branches gets the base
            // VaultItemViewModel. deleteCommand is passed on as given, including null.
            if (resource.Type == ResourceType.Text)
            {
                vaultItem = new VaultItemNoteViewModel(resource, deleteCommand);
            }
            else if (resource.Type == ResourceType.File && resource.FileType == Enums.ResourceFileType.PDF)
            {
                vaultItem = new VaultItemFileViewModel(resource, deleteCommand);
            }
            else if (resource.Type == ResourceType.File && resource.FileType == Enums.ResourceFileType.Image)
            {
                vaultItem = new VaultItemPhotoViewModel(resource, deleteCommand);
            }
            else if (resource.Type == ResourceType.File && resource.FileType == Enums.ResourceFileType.Audio)
            {
                vaultItem = new VaultItemAudioViewModel(resource, deleteCommand);
            }
            else
            {
                vaultItem = new VaultItemViewModel(resource, deleteCommand);
            }
            return vaultItem;
        }

        internal static void GoToSocialPage(SocialInsightsPlatform platform, SocialProfile socialProfile)
        {
            if (platform == SocialInsightsPlatform.Facebook)
            {
                // Falls back to the profile ID when no username is set. The YouTube branch below
                // always uses the ID.
                OpenBrowser("https://www.facebook.com/" + (socialProfile.Username ?? socialProfile.ID));
            }
            else if (platform == SocialInsightsPlatform.Twitter)
            {
                OpenBrowser("https://www.twitter.com/" + socialProfile.Username);
            }
            else if (platform == SocialInsightsPlatform.Instagram)
            {
                OpenBrowser("https://www.instagram.com/" + socialProfile.Username);
            }
            else if (platform == SocialInsightsPlatform.YouTube)
            {
                OpenBrowser("https://www.youtube.com/channel/" + socialProfile.ID);
            }
            else if (platform == SocialInsightsPlatform.SoundCloud)
            {
                OpenBrowser("https://www.soundcloud.com/" + socialProfile.Username);
            }
            else if (platform == SocialInsightsPlatform.LoudUp)
            {
                OpenBrowser("https://www.loudup.com/" + socialProfile.Username);
            }
        }
    }
}
