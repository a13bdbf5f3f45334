/*
 * One typed income entry with a title, date, amount and receipt IDs, synced through SyncObject.
 * Type serializes as its enum name.
 */
using System;
using System.Collections.Generic;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Renvevik.App.Core.Models
{
    public class IncomeItem : SyncObject
    {
        public string ID { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public IncomeType Type { get; set; }

        public string Title { get; set; }
        public string Description { get; set; }
        public DateTimeOffset Date { get; set; }
        /// <summary>
        /// Finances.GetBalanceForDate counts this item after a balance entry only when this
        /// Timestamp is at or after that entry's.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }
        public decimal Amount { get; set; }

        public IList<string> ReceiptIDs { get; set; }

        public IncomeItem()
        {
            ReceiptIDs = new List<string>();
        }

        /// <summary>
        /// Matches on either identifier: true if the ID or the ClientID equals its argument.
        /// </summary>
        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
