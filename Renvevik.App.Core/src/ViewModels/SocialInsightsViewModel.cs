/*
 * Backs a screen that shows one social platform's statistics for the current artist. Prepare turns
 * the navigation string into Platform; Initialize and each default-artist-changed message then
 * load that artist's insights through the artist service. Each load clears the period and selects
 * the first one again, and the SelectedPeriod setter rebuilds SocialInsightItems: per-metric
 * headline values, change against an earlier window, and chart buckets. GetPosts builds the
 * popular and latest post lists separately, and their items open a post through ViewPost.
 * Insights, _SocialProfile and Platform are shared state read by the period setter, the link
 * builders and the commands, so they must be set before a period is chosen.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MvvmCross.Plugin.Messenger;

namespace Renvevik.App.Core.ViewModels
{
    /// <summary>
    /// Takes the platform's enum member name as its navigation parameter.
    /// </summary>
    public class SocialInsightsViewModel : BaseViewModel<string>
    {
        private IArtistService _ArtistService;
        /// <summary>
        /// Kept in a field so the messenger subscription lives as long as the view model. With
        /// MvvmCross's default weak subscriptions, dropping the token would let the subscription be
        /// collected.
        /// </summary>
        private readonly MvxSubscriptionToken _DefaultArtistChangedToken;
        private SocialProfile _SocialProfile;
        private SocialInsightsPlatform _Platform;
        private ObservableCollection<SocialInsightPeriod> _Periods;
        private SocialInsightPeriod _SelectedPeriod;
        private ObservableCollection<SocialInsightItem> _SocialInsightItems;
        private ObservableCollection<SocialPostGroup> _Posts;
        /// <summary>
        /// Chart colours handed to the insight cards in turn. LoadSocialInsights picks entry i % 4,
        /// so a fifth metric would reuse the first colour.
        /// </summary>
        private string[] _ColorArray = new[] { "#c64897", "#2e7692", "#e0ce67", "#7646aa" };

        public SocialInsightsViewModel(IArtistService artistService, IMvxMessenger messenger)
        {
            _ArtistService = artistService;
            _DefaultArtistChangedToken = messenger.Subscribe<DefaultArtistChangedMessage>(OnDefaultArtistChangedMessage);

            // Captured once. The 30- and 90-day label functions pass its weekday to EndOfWeek, so
            // their grouping depends on the day the view model was built.
            var today = DateTime.Today;
            // Besides a name and a day-to-label function, the 7-day option gets midnight UTC seven
            // days back, midnight fourteen days back, and 23:59:59.999 eight days back. The last
            // two therefore bound the week that ends just before the first date. The 30- and
            // 90-day options follow the same pattern. The year option gets only one date: a year
            // before now, with the time of day kept.
            var periodOptions = new[]
            {
                new SocialInsightPeriod("7 days", (date) => date.ToString("dd MMM"), SubtractDays(7), SubtractDays(14), SubtractDays(8, false)),
                new SocialInsightPeriod("30 days", (date) => date.EndOfWeek(today.DayOfWeek).ToString("dd MMM yyyy"), SubtractDays(30), SubtractDays(60), SubtractDays(31, false)),
                new SocialInsightPeriod("90 days", (date) => date.EndOfWeek(today.DayOfWeek).ToString("dd MMM yyyy"), SubtractDays(90), SubtractDays(180), SubtractDays(91, false)),
                new SocialInsightPeriod("year", (date) => date.ToString("MMM yyyy"), DateTime.UtcNow.AddYears(-1)),
            };
            Periods = new ObservableCollection<SocialInsightPeriod>(periodOptions);            
            // Opens the whole profile. Every post group built in GetPosts receives this same
            // command instance.
            GoToPageCommand = new MvxCommand(GoToPage);
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so Platform is known when loading starts. A
        /// string that names no SocialInsightsPlatform member makes Enum.Parse throw.
        /// </summary>
        public override void Prepare(string parameter)
        {
            Platform = (SocialInsightsPlatform)Enum.Parse(typeof(SocialInsightsPlatform), parameter);
        }

        /// <summary>
        /// Returns a UTC day boundary the given number of days back: midnight when startOfDay is
        /// true, otherwise the last millisecond of that day. For example, SubtractDays(8, false) on
        /// the 20th gives the 12th at 23:59:59.999.
        /// </summary>
        private DateTime SubtractDays(int days, bool startOfDay = true)
        {
            var date = DateTime.UtcNow.AddDays(days * -1);
            return startOfDay ? date.Date : new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
        }

        /// <summary>
        /// LoadUserDetails runs before LoadArtist, the same order the default-artist handler uses.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            var user = UserProfile.Instance.User;
            LoadUserDetails(user);

            await LoadArtist();
        }

        /// <summary>
        /// Fetches insights for the user's current artist, then rebuilds the cards and the post
        /// lists from them.
        /// </summary>
        private async Task LoadArtist()
        {
            // Any exception in these steps is caught below and not rethrown, so Initialize and the
            // message handler always complete. Fields assigned before the failing step keep their
            // new values.
            try
            {
                var artist = UserProfile.Instance.User.CurrentArtist;
                // Insights must be assigned before SelectedPeriod below, because the period setter
                // reads it through LoadSocialInsights.
                Insights = await _ArtistService.GetSocialInsights(artist.ID, Platform);

                // The profile is needed by the period setter, ViewPost, GoToPage and ProfileLink
                // for the username and ID.
                _SocialProfile = artist.Social.GetByPlatform(Platform);

                // Clearing the backing field first makes SetProperty see a change even when the
                // first period was already selected. The setter then reloads the cards from the
                // new artist's data.
                _SelectedPeriod = null;
                SelectedPeriod = Periods[0];
                // Post lists don't depend on the selected period, so they are built once per load.
                Posts = GetPosts();
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        public ICommand GoToPageCommand { get; set; }

        /// <summary>
        /// Maps the runtime type of Insights to two post groups; null or an unrecognised type
        /// yields an empty collection. Each SocialPost carries its position in the source list and
        /// a callback that passes that same post to ViewPost.
        /// </summary>
        private ObservableCollection<SocialPostGroup> GetPosts()
        {
            var groups = new List<SocialPostGroup>();
            if (Insights != null)
            {
                // Matched on runtime type because Insights is declared as object.
                switch (Insights)
                {
                    case FacebookPageInsights facebookInsight:
                        groups.Add(new SocialPostGroup("5 most popular posts", facebookInsight.StartDate, facebookInsight.PopularPosts.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, true, "post", "Reach"));
                        groups.Add(new SocialPostGroup("5 latest posts", facebookInsight.StartDate, facebookInsight.LatestPosts.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, true, "post", "Reach"));
                        break;
                    case TwitterPageInsights twitterInsight:
                        groups.Add(new SocialPostGroup("5 most popular tweets", twitterInsight.StartDate, twitterInsight.PopularTweets.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, true, "tweet", "Reach"));
                        groups.Add(new SocialPostGroup("5 latest posts", twitterInsight.StartDate, twitterInsight.LatestTweets.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, true, "tweet", "Reach"));
                        break;
                    case InstagramPageInsights instagramInsight:
                        groups.Add(new SocialPostGroup("5 most popular posts", instagramInsight.StartDate, instagramInsight.PopularPosts.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, true, "post", "Reach"));
                        groups.Add(new SocialPostGroup("5 latest posts", instagramInsight.StartDate, instagramInsight.LatestPosts.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, true, "post", "Reach"));
                        break;
                    // The video and track platforms have nullable start dates, and
                    // GetValueOrDefault turns a missing one into DateTime.MinValue. These groups
                    // also pass false and label the metric Plays, where the first three platforms
                    // pass true and Reach.
                    case YouTubeChannelInsights youTubeInsight:
                        groups.Add(new SocialPostGroup("5 most popular videos", youTubeInsight.StartDate.GetValueOrDefault(), youTubeInsight.PopularVideos.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, false, "video", "Plays"));
                        groups.Add(new SocialPostGroup("5 latest videos", youTubeInsight.StartDate.GetValueOrDefault(), youTubeInsight.LatestVideos.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, false, "video", "Plays"));
                        break;
                    case SoundCloudPageInsights soundCloudInsight:
                        groups.Add(new SocialPostGroup("5 most popular tracks", soundCloudInsight.StartDate.GetValueOrDefault(), soundCloudInsight.PopularTracks.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, false, "track", "Plays"));
                        groups.Add(new SocialPostGroup("5 latest tracks", soundCloudInsight.StartDate.GetValueOrDefault(), soundCloudInsight.LatestTracks.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, false, "track", "Plays"));
                        break;
                    // This platform shows popular tracks and popular videos rather than a popular
                    // and a latest list.
                    case LoudUpPageInsights loudUpInsights:
                        groups.Add(new SocialPostGroup("5 most popular tracks", loudUpInsights.StartDate.GetValueOrDefault(), loudUpInsights.PopularTracks.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, false, "track", "Plays"));
                        groups.Add(new SocialPostGroup("5 most popular videos", loudUpInsights.StartDate.GetValueOrDefault(), loudUpInsights.PopularVideos.Select((post, index) => new SocialPost(index, post, () => ViewPost(post))).ToList(), GoToPageCommand, false, "video", "Plays"));
                        break;
                }
            }

            return new ObservableCollection<SocialPostGroup>(groups);
        }

        /// <summary>
        /// Delegates to Utility with the platform and the profile loaded by LoadArtist, so it needs
        /// a completed load.
        /// </summary>
        private void GoToPage()
        {
            Utility.GoToSocialPage(Platform, _SocialProfile);
        }

        /// <summary>
        /// Builds the post's address from the post ID, its permalink or the profile username,
        /// depending on Platform. A platform not listed here opens nothing.
        /// </summary>
        private void ViewPost(Models.SocialPost socialPost)
        {
            if (Platform == SocialInsightsPlatform.Facebook)
            {
                OpenBrowser($"https://www.facebook.com/{socialPost.ID}");
            }
            else if (Platform == SocialInsightsPlatform.Twitter)
            {
                OpenBrowser($"https://www.twitter.com/{_SocialProfile.Username}/status/{socialPost.ID}");
            }
            else if (Platform == SocialInsightsPlatform.Instagram)
            {
                OpenBrowser(socialPost.Permalink);
            }
            else if (Platform == SocialInsightsPlatform.YouTube)
            {
                OpenBrowser($"https://www.youtube.com/v/{socialPost.ID}");
            }
            else if (Platform == SocialInsightsPlatform.SoundCloud)
            {
                OpenBrowser($"https://www.soundcloud.com/{_SocialProfile.Username}/{socialPost.Permalink}");
            }
            else if (Platform == SocialInsightsPlatform.LoudUp)
            {
                // Media whose type is exactly Music opens under the track path; every other type
                // opens under the video path.
                OpenBrowser($"https://www.loudup.com/{(socialPost.MediaType == "Music" ? "Track" : "Video")}/{socialPost.ID}");
            }
        }

        /// <summary>
        /// Declared async void because it is a messenger callback. It reruns the same loading steps
        /// as Initialize for the newly chosen artist.
        /// </summary>
        private async void OnDefaultArtistChangedMessage(DefaultArtistChangedMessage obj)
        {
            var user = UserProfile.Instance.User;
            LoadUserDetails(user);

            await LoadArtist();
        }

        public SocialInsightsPlatform Platform
        {
            get => _Platform;
            set => SetProperty(ref _Platform, value);
        }

        public ObservableCollection<SocialInsightPeriod> Periods
        {
            get => _Periods;
            set => SetProperty(ref _Periods, value);
        }

        /// <summary>
        /// Holds one of the platform-specific insight types. GetPosts and GetInsightData switch on
        /// its runtime type.
        /// </summary>
        public object Insights { get; set; }

        public SocialInsightPeriod SelectedPeriod
        {
            get => _SelectedPeriod;
            set
            {
                // SetProperty returns true only when the value changed, so selecting the same
                // period again does not rebuild the cards.
                var updated = SetProperty(ref _SelectedPeriod, value);
                if (updated)
                {
                    LoadSocialInsights(Platform, _SocialProfile, Insights);
                }
            }
        }

        public ObservableCollection<SocialInsightItem> SocialInsightItems
        {
            get => _SocialInsightItems;
            set => SetProperty(ref _SocialInsightItems, value);
        }

        public ObservableCollection<SocialPostGroup> Posts
        {
            get => _Posts;
            set => SetProperty(ref _Posts, value);
        }

        #region dynamic insight modeling

        /// <summary>
        /// Describes one metric: its title, how to read it from one day's insight, and whether
        /// daily values are added up (Cumulative) or the latest value stands for the whole span.
        /// </summary>
        private class SocialInsightDataPoint
        {
            public SocialInsightDataPoint(string title, Func<PageInsight, long?> getValueFunc, bool cumulative)
            {
                Title = title;
                GetValueFunc = getValueFunc;
                Cumulative = cumulative;
            }

            public string Title { get; set; }
            public Func<PageInsight, long?> GetValueFunc { get; set; }
            public bool Cumulative { get; set; }
        }

        /// <summary>
        /// Per-metric values keyed by day, split into the selected window and the earlier
        /// comparison window.
        /// </summary>
        private class SocialInsightDataSet
        {
            public Dictionary<DateTime, long> CurrentData { get; set; }
            public Dictionary<DateTime, long> PreviousData { get; set; }
        }

        /// <summary>
        /// Upcasts the platform's typed per-day dictionary to PageInsight values, so
        /// LoadSocialInsights can treat every platform alike. Unknown types give null.
        /// </summary>
        private Dictionary<DateTime, PageInsight> GetInsightData(object platformInsights)
        {
            switch (platformInsights)
            {
                case FacebookPageInsights insights:
                    return insights.Insights.ToDictionary(x => x.Key, x => (PageInsight)x.Value);
                case TwitterPageInsights insights:
                    return insights.Insights.ToDictionary(x => x.Key, x => (PageInsight)x.Value);
                case InstagramPageInsights insights:
                    return insights.Insights.ToDictionary(x => x.Key, x => (PageInsight)x.Value);
                case YouTubeChannelInsights insights:
                    return insights.Insights.ToDictionary(x => x.Key, x => (PageInsight)x.Value);
                case SoundCloudPageInsights insights:
                    return insights.Insights.ToDictionary(x => x.Key, x => (PageInsight)x.Value);
                case LoudUpPageInsights insights:
                    return insights.Insights.ToDictionary(x => x.Key, x => (PageInsight)x.Value);
            }

            return null;
        }

        /// <summary>
        /// Each listed platform gets four metrics. The casts assume the stored insights match the
        /// platform; otherwise reading a value throws InvalidCastException. An unlisted platform
        /// gives an empty list, so no cards are built.
        /// </summary>
        private List<SocialInsightDataPoint> GetDataPoints(SocialInsightsPlatform platform)
        {
            var dataPoints = new List<SocialInsightDataPoint>();

            if (platform == SocialInsightsPlatform.Facebook)
            {
                dataPoints.AddRange(new[]
                {
                    new SocialInsightDataPoint("Likes", insight => ((FacebookPageInsight)insight).Fans, false),
                    new SocialInsightDataPoint("Reach", insight => ((FacebookPageInsight)insight).Impressions, true),
                    new SocialInsightDataPoint("Profile Views", insight => ((FacebookPageInsight)insight).Views, true),
                    new SocialInsightDataPoint("Engagement", insight => ((FacebookPageInsight)insight).PostEngagements, true),
                });
            }
            else if (platform == SocialInsightsPlatform.Twitter)
            {
                dataPoints.AddRange(new[]
                {
                    new SocialInsightDataPoint("Followers", insight => ((TwitterPageInsight)insight).FollowedBy, false),
                    new SocialInsightDataPoint("Tweet Count", insight => ((TwitterPageInsight)insight).TweetCount, false),
                    new SocialInsightDataPoint("Impressions", insight => ((TwitterPageInsight)insight).Impressions, true),
                    new SocialInsightDataPoint("Engagement", insight => ((TwitterPageInsight)insight).Engagement, true),
                });
            }
            else if (platform == SocialInsightsPlatform.Instagram)
            {
                dataPoints.AddRange(new[]
                {
                    new SocialInsightDataPoint("Followers", insight => ((InstagramPageInsight)insight).Followers, false),
                    new SocialInsightDataPoint("Reach", insight => ((InstagramPageInsight)insight).Reach, true),
                    new SocialInsightDataPoint("Posts", insight => ((InstagramPageInsight)insight).PostCount, false),
                    new SocialInsightDataPoint("Engagement", insight => ((InstagramPageInsight)insight).Engagement, true),
                });
            }
            else if (platform == SocialInsightsPlatform.YouTube)
            {
                dataPoints.AddRange(new[]
                {
                    new SocialInsightDataPoint("Subscribers", insight => ((YouTubeChannelInsight)insight).Subscribers, false),
                    new SocialInsightDataPoint("Views", insight => ((YouTubeChannelInsight)insight).Views, false),
                    new SocialInsightDataPoint("Videos", insight => ((YouTubeChannelInsight)insight).Videos, false),
                    new SocialInsightDataPoint("Engagement", insight => ((YouTubeChannelInsight)insight).Engagement, false),
                });
            }
            else if (platform == SocialInsightsPlatform.SoundCloud)
            {
                dataPoints.AddRange(new[]
                {
                    new SocialInsightDataPoint("Followers", insight => ((SoundCloudPageInsight)insight).Followers, false),
                    new SocialInsightDataPoint("Plays", insight => ((SoundCloudPageInsight)insight).Plays, false),
                    new SocialInsightDataPoint("Tracks", insight => ((SoundCloudPageInsight)insight).TrackCount, false),
                    new SocialInsightDataPoint("Engagement", insight => ((SoundCloudPageInsight)insight).Engagement, false),
                });
            }
            else if (platform == SocialInsightsPlatform.LoudUp)
            {
                dataPoints.AddRange(new[]
                {
                    new SocialInsightDataPoint("Plugged In", insight => ((LoudUpPageInsight)insight).PluggedIn, false),
                    new SocialInsightDataPoint("Plays", insight => ((LoudUpPageInsight)insight).Plays, false),
                    new SocialInsightDataPoint("Views", insight => ((LoudUpPageInsight)insight).Views, false),
                    new SocialInsightDataPoint("Rating", insight => ((LoudUpPageInsight)insight).Rating, false),
                });
            }


            return dataPoints;
        }

        /// <summary>
        /// Rebuilds SocialInsightItems for the selected period. It sorts each day's values into
        /// current and comparison sets, buckets the current ones by chart label, and works out a
        /// headline value and its change for each metric.
        /// </summary>
        private void LoadSocialInsights(SocialInsightsPlatform platform, SocialProfile socialProfile, object insights)
        {
            var positiveChangePercent = 100;
            var negativeChangePercent = -100;

            var period = SelectedPeriod;
            // A null selection leaves the existing cards as they are.
            if (period == null) return;

            var dataPoints = GetDataPoints(platform);
            var insightData = GetInsightData(insights);

            var dataSets = new Dictionary<SocialInsightDataPoint, SocialInsightDataSet>();
            foreach (var dataPoint in dataPoints)
            {
                dataSets.Add(dataPoint, new SocialInsightDataSet { 
                    CurrentData = new Dictionary<DateTime, long>(),
                    PreviousData = new Dictionary<DateTime, long>()
                });
            }

            var socialInsightItems = new List<SocialInsightItem>();

            // Days on or after StartDate go to the current set. Earlier days go to the comparison
            // set only if they fall inside its window; older days are dropped. A day where one
            // metric is null is left out of that metric's set only.
            foreach (var insightDateKey in insightData)
            {
                var insightDate = insightDateKey.Key;
                if (insightDate >= period.StartDate)
                {
                    var dataInstance = insightDateKey.Value;
                    foreach (var dataPoint in dataPoints)
                    {
                        var value = dataPoint.GetValueFunc(dataInstance);
                        if (value != null)
                        {
                            dataSets[dataPoint].CurrentData[insightDate] = value.Value;
                        }
                    }
                }
                else if (period.PreviousPeriodStartDate.HasValue && insightDate >= period.PreviousPeriodStartDate.Value && insightDate <= period.PreviousPeriodEndDate.Value)
                {
                    var dataInstance = insightDateKey.Value;
                    foreach (var dataPoint in dataPoints)
                    {
                        var value = dataPoint.GetValueFunc(dataInstance);
                        if (value != null)
                        {
                            dataSets[dataPoint].PreviousData[insightDate] = value.Value;
                        }
                    }
                }
            }

            // dataSets was filled in the order of dataPoints, so index i picks the same metric
            // from both and also chooses its colour.
            for (int i = 0; i < dataSets.Count; i++)
            {
                var dataPoint = dataPoints[i];

                var ds = dataSets[dataPoint];

                var labels = new List<string>();
                var chartData = new Dictionary<string, long>();

                // Finds the last day with current data, as a date. If no day is later than
                // StartDate, labels stop at StartDate.
                var max = period.StartDate;
                foreach (var data in ds.CurrentData)
                {
                    if (data.Key > max)
                    {
                        max = data.Key.Date;
                    }
                }

                // Walks one day at a time from StartDate, adding each label once, in first-seen
                // order, with a zero value. With daily labels, data through today gives one label
                // per day. Weekly or monthly label functions collapse several days into one label.
                var labelDate = period.StartDate;
                while (labelDate <= max)
                {
                    var label = period.GetGroupName(labelDate);
                    if (!chartData.ContainsKey(label))
                    {
                        chartData.Add(label, 0);
                        labels.Add(label);
                    }
                    labelDate = labelDate.AddDays(1);
                }

                // Days that share a label form one bucket, and buckets whose label was not
                // produced by the walk are ignored.
                var groups = ds.CurrentData.GroupBy(x => period.GetGroupName(x.Key));

                foreach (var group in groups)
                {
                    var groupKey = group.Key;
                    if (chartData.ContainsKey(groupKey))
                    {
                        // Cumulative metrics add up the bucket's days, so 40 and 60 give 100.
                        // Other metrics take the value of the latest day in the bucket.
                        var value = dataPoint.Cumulative ? group.Sum(x => x.Value) : group.OrderByDescending(x => x.Key).FirstOrDefault().Value;
                        chartData[groupKey] = value;
                    }
                }

                // The headline value is the sum of all current days for cumulative metrics, and
                // the latest day's value otherwise. With no current data, the default pair gives
                // 0.
                var totalValue = dataPoint.Cumulative ? ds.CurrentData.Sum(x => x.Value) : ds.CurrentData.OrderBy(x => x.Key).LastOrDefault().Value;

                long? previousPeriodValue = null;
                long? change = null;
                decimal? changePercent = null;
                // Periods without an earlier window leave previousPeriodValue, change and
                // changePercent null.
                if (period.PreviousPeriodStartDate != null)
                {
                    previousPeriodValue = dataPoint.Cumulative ? ds.PreviousData.Sum(x => x.Value) : ds.CurrentData.OrderBy(x => x.Key).FirstOrDefault().Value;
                    // change keeps the size of the difference and changePercent keeps its sign.
                    // For example, 150 now against 120 before gives change 30 and 25.0 percent,
                    // and 90 against 120 gives 30 and -25.0. When exactly one side is 0, the
                    // percentage is pinned to 100 or -100 instead of dividing by zero.
                    var changeValue = totalValue - previousPeriodValue.Value;
                    change = Math.Abs(changeValue);
                    if (changeValue == 0)
                    {
                        changePercent = 0;
                    }
                    else if (totalValue != 0 && previousPeriodValue != 0)
                    {
                        changePercent = Math.Round((decimal)changeValue / (decimal)(previousPeriodValue.Value) * 100.0M, 1);
                    }
                    else if (previousPeriodValue == 0)
                    {
                        changePercent = positiveChangePercent;
                    }
                    else if (totalValue == 0)
                    {
                        changePercent = negativeChangePercent;
                    }
                }

                // Cumulative metrics are titled as new and others as totals, for example "New
                // Reach" or "Total Followers".
                var title = (dataPoint.Cumulative ? "New" : "Total") + " " + dataPoint.Title;
                // Chart points are passed in label order, each paired with its bucket value, along
                // with the colour for index i.
                socialInsightItems.Add(new SocialInsightItem(title, totalValue, dataPoint.Title, _ColorArray[(i % _ColorArray.Length)], labels.Select(x => (x, chartData[x])).ToList(), changePercent, change, dataPoint.Cumulative, period.Name));
                SocialInsightItems = new ObservableCollection<SocialInsightItem>(socialInsightItems);
            }
        }

        /// <summary>
        /// Builds the profile address for Platform from _SocialProfile. Most platforms use the
        /// username and YouTube uses the channel ID; Facebook falls back to the ID when no username
        /// is set. Any other platform gives an empty string.
        /// </summary>
        public string ProfileLink
        {
            get 
            {
                if (Platform == SocialInsightsPlatform.Facebook)
                {
                    return $"https://www.facebook.com/{_SocialProfile.Username ?? _SocialProfile.ID}";
                }
                else if (Platform == SocialInsightsPlatform.Twitter)
                {
                    return $"https://www.twitter.com/{_SocialProfile.Username}";
                }
                else if (Platform == SocialInsightsPlatform.Instagram)
                {
                    return $"https://www.instagram.com/{_SocialProfile.Username}";
                }
                else if (Platform == SocialInsightsPlatform.YouTube)
                {
                    return $"https://www.youtube.com/channel/{_SocialProfile.ID}";
                }
                else if (Platform == SocialInsightsPlatform.SoundCloud)
                {
                    return $"https://www.soundcloud.com/{_SocialProfile.Username}";
                }
                else if (Platform == SocialInsightsPlatform.LoudUp)
                {
                    return $"https://www.loudup.com/{_SocialProfile.Username}";
                }
                return string.Empty;
            }
        }

        #endregion
    }
}
