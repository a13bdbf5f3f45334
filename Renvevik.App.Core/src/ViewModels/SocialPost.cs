/*
 * Wraps a model post for display by copying its fields, numbering its description from one, and
 * attaching a command that runs the supplied view action.
 */
using MvvmCross.Commands;
using System;
using System.Windows.Input;

namespace Renvevik.App.Core.ViewModels
{
    public class SocialPost : Models.SocialPost
    {
        public ICommand ViewPostCommand { get; set; }

        public SocialPost(int index, Models.SocialPost post, Action viewPost)
        {
            CreatedDate = post.CreatedDate;
            // index is zero-based, so index 0 gives the prefix "1. ".
            Description = $"{(index + 1)}. {post.Description}";
            Engagement = post.Engagement;
            ID = post.ID;
            MediaType = post.MediaType;
            MediaUrl = post.MediaUrl;
            PageID = post.PageID;
            Permalink = post.Permalink;
            Views = post.Views;
            ViewPostCommand = new MvxCommand(viewPost);
        }
    }
}
