/*
 * A synced invitation code with an expiry date.
 */
using System;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Models
{
    public class InvitationCode : SyncObject
    {
        public string ID { get; set; }
        public string Code { get; set; }
        public DateTimeOffset ExpiryDate { get; set; }

        /// <summary>
        /// Either key alone is enough: true if the ID or the ClientID equals its argument.
        /// </summary>
        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
