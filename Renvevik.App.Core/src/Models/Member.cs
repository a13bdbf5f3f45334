/*
 * A member with names and a MemberType. Its display text becomes "Me" when its ID equals the
 * current user's ID held by UserProfile.
 */
using Newtonsoft.Json;

using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Models
{
    public class Member : SyncObject
    {
        public string ID { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
		public MemberType MemberType { get; set; }

        [JsonIgnore]
        public string Name
        {
            get
            {
                return ToString();
            }
        }

        [JsonIgnore]
        public bool IsMe
        {
            get
            {
                // This reads UserProfile.Instance.User on every access, so the result follows
                // whoever is logged in at the moment it is read.
                return ID == UserProfile.Instance.User.ID;
            }
        }

        public override string ToString()
        {
            // For any other member, LastName is added only when it is not blank. "Ana" with "  "
            // gives "Ana", and "Ana" with "Lund" gives "Ana Lund". Name returns this same text.
            return IsMe ? "Me" : FirstName + (string.IsNullOrWhiteSpace(LastName) ? string.Empty : " " + LastName);
        }

        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
