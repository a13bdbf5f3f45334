/*
 * Models social-media profile summaries and the insight history for each platform. SocialProfiles
 * holds one SocialProfile per platform, and GetByPlatform picks one by enum value. Each platform's
 * insights class keys PageInsight subclasses by DateTime and keeps lists of SocialPost items.
 * Every PageInsight shares PageID, Date and LastUpdated, and the subclasses add counts specific to
 * their platform.
 */
using System;
using System.Collections.Generic;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Models
{
	public class SocialProfiles
	{
		public SocialProfile Facebook { get; set; }
		public SocialProfile Twitter { get; set; }
		public SocialProfile Instagram { get; set; }
        public SocialProfile YouTube { get; set; }
		public SocialProfile SoundCloud { get; set; }
		public SocialProfile LoudUp { get; set; }

		/// <summary>
		/// Maps each listed enum case to its property. It returns null for a value with no case,
		/// and also when that platform's profile is unset.
		/// </summary>
		public SocialProfile GetByPlatform(SocialInsightsPlatform platform)
		{
			switch(platform)
			{
				case SocialInsightsPlatform.Facebook:
					return this.Facebook;
				case SocialInsightsPlatform.Twitter:
					return this.Twitter;
				case SocialInsightsPlatform.Instagram:
					return this.Instagram;
				case SocialInsightsPlatform.YouTube:
					return this.YouTube;
				case SocialInsightsPlatform.SoundCloud:
					return this.SoundCloud;
				case SocialInsightsPlatform.LoudUp:
					return this.LoudUp;
			}
			return null;
		}
	}
	/// <summary>
	/// Summary for one platform: its identity, whether it is configured, and a current figure with
	/// its previous value.
	/// </summary>
	public class SocialProfile
	{
		public string ID { get; set; }
		public string Username { get; set; }
		public string Name { get; set; }
		public bool IsConfigured { get; set; }

		/// <summary>
		/// Current and Previous are nullable, so a missing figure stays distinct from zero. Metric
		/// and PreviousPeriod are string labels for these figures.
		/// </summary>
		public long? Current { get; set; }
		public string Metric { get; set; }
		public long? Previous { get; set; }
		public string PreviousPeriod { get; set; }
	}

	/// <summary>
	/// Facebook history: insights keyed by date, a StartDate and LastUpdated, and popular and
	/// latest posts. The constructor creates empty collections, so none of them start null.
	/// </summary>
	public class FacebookPageInsights
	{
		public Dictionary<DateTime, FacebookPageInsight> Insights { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime LastUpdated { get; set; }

		public List<SocialPost> PopularPosts { get; set; }
		public List<SocialPost> LatestPosts { get; set; }

		public FacebookPageInsights()
		{
			this.Insights = new Dictionary<DateTime, FacebookPageInsight>();
			this.PopularPosts = new List<SocialPost>();
			this.LatestPosts = new List<SocialPost>();
		}
	}

	/// <summary>
	/// Same shape as the Facebook class, holding Instagram insight entries.
	/// </summary>
	public class InstagramPageInsights
	{
		public Dictionary<DateTime, InstagramPageInsight> Insights { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime LastUpdated { get; set; }

		public List<SocialPost> PopularPosts { get; set; }
		public List<SocialPost> LatestPosts { get; set; }

		public InstagramPageInsights()
		{
			this.Insights = new Dictionary<DateTime, InstagramPageInsight>();
			this.PopularPosts = new List<SocialPost>();
			this.LatestPosts = new List<SocialPost>();
		}
	}

	/// <summary>
	/// Twitter version. Its lists are named PopularTweets and LatestTweets but hold the same
	/// SocialPost items as the other platforms.
	/// </summary>
	public class TwitterPageInsights
	{
		public Dictionary<DateTime, TwitterPageInsight> Insights { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime LastUpdated { get; set; }

		public List<SocialPost> PopularTweets { get; set; }
		public List<SocialPost> LatestTweets { get; set; }

		public TwitterPageInsights()
		{
			this.Insights = new Dictionary<DateTime, TwitterPageInsight>();
			this.PopularTweets = new List<SocialPost>();
			this.LatestTweets = new List<SocialPost>();
		}
	}

	/// <summary>
	/// YouTube version. StartDate is nullable here, so a history can have no start date.
	/// </summary>
	public class YouTubeChannelInsights
	{
		public Dictionary<DateTime, YouTubeChannelInsight> Insights { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime LastUpdated { get; set; }

		public List<SocialPost> PopularVideos { get; set; }
		public List<SocialPost> LatestVideos { get; set; }

		public YouTubeChannelInsights()
		{
			this.Insights = new Dictionary<DateTime, YouTubeChannelInsight>();
			this.PopularVideos = new List<SocialPost>();
			this.LatestVideos = new List<SocialPost>();
		}
	}

	/// <summary>
	/// SoundCloud version, also with a nullable StartDate, keeping track lists.
	/// </summary>
	public class SoundCloudPageInsights
	{
		public Dictionary<DateTime, SoundCloudPageInsight> Insights { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime LastUpdated { get; set; }

		public List<SocialPost> PopularTracks { get; set; }
		public List<SocialPost> LatestTracks { get; set; }

		public SoundCloudPageInsights()
		{
			this.Insights = new Dictionary<DateTime, SoundCloudPageInsight>();
			this.PopularTracks = new List<SocialPost>();
			this.LatestTracks = new List<SocialPost>();
		}
	}
	/// <summary>
	/// LoudUp version. It keeps popular tracks and popular videos and has no latest list.
	/// </summary>
	public class LoudUpPageInsights
	{
		public Dictionary<DateTime, LoudUpPageInsight> Insights { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime LastUpdated { get; set; }

		public List<SocialPost> PopularTracks { get; set; }
		public List<SocialPost> PopularVideos { get; set; }
		 
		public LoudUpPageInsights()
		{
			this.Insights = new Dictionary<DateTime, LoudUpPageInsight>();
			this.PopularTracks = new List<SocialPost>();
			this.PopularVideos = new List<SocialPost>();
		}
	}

	/// <summary>
	/// Fields common to every platform entry. Date is stored apart from the dictionary key the
	/// entry sits under, and nothing here keeps the two equal.
	/// </summary>
	public class PageInsight
	{
		public string PageID { get; set; }
		public DateTime Date { get; set; }
		public DateTime LastUpdated { get; set; }
	}

	public class FacebookPageInsight : PageInsight
	{
		public long Views { get; set; }
		public long Impressions { get; set; }
		public long Fans { get; set; }
		public long PostEngagements { get; set; }
	}

	/// <summary>
	/// Followers, PostCount and Engagement can be absent, while EngagementForPostDate, Views and
	/// Reach always hold a value, zero by default.
	/// </summary>
	public class InstagramPageInsight : PageInsight
	{
		public long? Followers { get; set; }
		public long? PostCount { get; set; }
		public long? Engagement { get; set; }
		public long EngagementForPostDate { get; set; }
		public long Views { get; set; }
		public long Reach { get; set; }
	}

	/// <summary>
	/// Nullable totals sit beside non-nullable ForTweetDate counts, so only the nullable ones can
	/// tell missing apart from zero.
	/// </summary>
	public class TwitterPageInsight : PageInsight
	{
		public long? FollowedBy { get; set; }
		public long? Following { get; set; }
		public long? TweetCount { get; set; }
		public long ImpressionsForTweetDate { get; set; }
		public long? Impressions { get; set; }
		public long EngagementForTweetDate { get; set; }
		public long? Engagement { get; set; } 
	}

	/// <summary>
	/// Subscribers and Engagement are nullable; Views and Videos default to zero.
	/// </summary>
	public class YouTubeChannelInsight : PageInsight
	{
        public long? Subscribers { get; set; }
        public long Views { get; set; }
        public long Videos { get; set; }
        public long? Engagement { get; set; }
	}

	/// <summary>
	/// Counts are non-nullable except Engagement.
	/// </summary>
	public class SoundCloudPageInsight : PageInsight
	{
		public long Followers { get; set; }
		public long TrackCount { get; set; }
		public long Plays { get; set; }
		public long? Engagement { get; set; }
	}
	/// <summary>
	/// All four counts are non-nullable and default to zero.
	/// </summary>
	public class LoudUpPageInsight : PageInsight
    {
		public long PluggedIn { get; set; }
		public long Views { get; set; }
		public long Rating { get; set; }
		public long Plays{ get; set; }
	}

	/// <summary>
	/// One post, video or track, shared by every platform's lists. PageID links it to a page, and
	/// Permalink and MediaUrl are kept as plain strings.
	/// </summary>
	public class SocialPost
	{
		public string ID { get; set; }
		public string PageID { get; set; }
		public DateTime CreatedDate { get; set; }
		public long Views { get; set; }
		public long Engagement { get; set; }
		public string Description { get; set; }
		public string Permalink { get; set; }
		public string MediaType { get; set; }
		public string MediaUrl { get; set; }
	}
}
