/*
 * Groups display posts under a title and start date. It provides messages and an add command for
 * an empty group, worded from an item name that defaults to "post". The start-date caption can be
 * turned off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Renvevik.App.Core.ViewModels
{
    public class SocialPostGroup
    {
        public string Title { get; set; }
        public DateTime StartDate { get; set; }
        private bool _ShowStartDate;
        /// <summary>
        /// Uses the long day, month name and year form, and returns an empty string when the
        /// constructor was told to hide the date.
        /// </summary>
        public string StartDateText => _ShowStartDate ? $"since {StartDate:dd MMMM yyyy}" : string.Empty;
        public List<SocialPost> Items { get; set; }
        /// <summary>
        /// Items must be non-null here, because Any is called on it directly.
        /// </summary>
        public bool NoPosts => !Items.Any();
        public string NoPostsMessage { get; set; }
        public string AddPostMessage { get; set; }
        public string ReachTitle { get; set; }
        public ICommand AddPostCommand { get; set; }

        public SocialPostGroup(string title,
                               DateTime startDate,
                               List<SocialPost> items,
                               ICommand addPostCommand,
                               bool showStartDate = true,
                               string itemName = "post",
                               string reachTitle = "Reach")
        {
            Title = title;
            StartDate = startDate;
            Items = items;
            // Pluralises by appending "s", so itemName "video" gives "You didn't have any videos
            // during this time period".
            NoPostsMessage = $"You didn't have any {itemName}s during this time period";
            AddPostMessage = $"Create new {itemName}";
            AddPostCommand = addPostCommand;
            _ShowStartDate = showStartDate;
            ReachTitle = reachTitle;
        }
    }
}
