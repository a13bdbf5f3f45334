/*
 * A person the artist deals with: a type, names, emails, numbers, web and social handles, websites
 * and notes. ToString gives a display name, and Equals(id, clientID) finds the contact by server
 * ID or ClientID.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Models
{
    public class Contact : SyncObject
    {
        public string ID { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ContactType Type { get; set; }

        public string FirstName { get; set; }
        public string Surname { get; set; }

        /// <summary>
        /// No constructor creates these lists, so Emails, Numbers, Websites and Notes are null
        /// until something assigns them.
        /// </summary>
        public IList<string> Emails { get; set; }
        public IList<string> Numbers { get; set; }

        public string FacebookUrl { get; set; }
        public string TwitterUrl { get; set; }
        public string SkypeUsername { get; set; }
        public IList<string> Websites { get; set; }

        public IList<ContactNote> Notes { get; set; }

        public override string ToString()
        {
            // Trim drops the joining space when a part is missing. For example, "Ana" with a null
            // surname gives "Ana", and two null parts give an empty string.
            return (FirstName + " " + Surname).Trim();
        }

        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
