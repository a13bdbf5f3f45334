/*
 * Messenger message announcing a changed resource, identified by ID and ClientID.
 */
using MvvmCross.Plugin.Messenger;

namespace Renvevik.App.Core.Models
{
    internal class ResourcesUpdatedMessage : MvxMessage
    {
        public string ID { get; set; }
        public string ClientID { get; set; }
        public ResourcesUpdatedMessage(object sender) : base(sender)
        {
        }
    }
}
