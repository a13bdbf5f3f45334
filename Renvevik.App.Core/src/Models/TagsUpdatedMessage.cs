/*
 * Messenger message carrying a list of tags, started empty so a new message never holds a null
 * list.
 */
using System.Collections.Generic;
using MvvmCross.Plugin.Messenger;

namespace Renvevik.App.Core.Models
{
    internal class TagsUpdatedMessage : MvxMessage
    {
        public List<string> Tags { get; set; }
        
        public TagsUpdatedMessage(object sender) : base(sender)
        {
            Tags = new List<string>();
        }
    }
}
