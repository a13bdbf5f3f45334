/*
 * A dated amount with its own timestamp, synced like the other models and found by server ID or
 * ClientID through Equals(id, clientID).
 */
using System;
using Newtonsoft.Json;

using Renvevik.App.Core.Common;

namespace Renvevik.App.Core.Models
{
    public class BalanceItem : SyncObject
    {
        public string ID { get; set; }

        public DateTimeOffset Date { get; set; }

        public decimal Amount { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
