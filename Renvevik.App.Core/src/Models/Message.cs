/*
 * MvvmCross messenger messages for showing an alert, reporting a change of default artist and
 * announcing a refreshed user.
 */
using System;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Plugin.Messenger;

namespace Renvevik.App.Core.Models
{
    /// <summary>
    /// Alert payload holding an error type, title, text and an extra Data string, all set after
    /// construction.
    /// </summary>
    class AlertMessage : MvxMessage
    {
        public RequestErrorType Type { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
		public string Data { get; set; }

		public AlertMessage(object sender) : base(sender) { }
    }

	class DefaultArtistChangedMessage : MvxMessage
	{
		public string ID { get; set; }

		public DefaultArtistChangedMessage(object sender) : base(sender) { }
	}

	class UserRefreshedMessage : MvxMessage
	{

		public UserRefreshedMessage(object sender) : base(sender) { }
	}
}
