/*
 * Messenger message announcing a changed project, identified by ID and ClientID.
 */
using MvvmCross.Plugin.Messenger;

namespace Renvevik.App.Core.Models
{
    internal class ProjectsUpdatedMessage : MvxMessage
    {
        public string ID { get; set; }
        public string ClientID { get; set; }
        public ProjectsUpdatedMessage(object sender) : base(sender)
        {
        }
    }
}
