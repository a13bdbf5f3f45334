/*
 * Records one user's attendance status as a synced object, with Status serialized as its enum
 * name.
 */
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Renvevik.App.Core.Models
{
    public class EventAttendance : SyncObject
    {
        public string ID { get; set; }
        public string UserID { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public EventAttendanceStatus Status { get; set; }

        /// <summary>
        /// Returns true when either the server ID or the ClientID inherited from SyncObject matches
        /// its argument under IsNotNullAndEquals; one matching key is enough.
        /// </summary>
        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
