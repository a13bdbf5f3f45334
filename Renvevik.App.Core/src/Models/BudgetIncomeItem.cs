/*
 * A dated income amount of a given IncomeType, found by server ID or ClientID. It has the same
 * shape as BudgetExpenseItem.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Models
{
    public class BudgetIncomeItem : SyncObject
    {
        public string ID { get; set; }

        /// <summary>
        /// Serialized by member name through StringEnumConverter, so renaming an IncomeType member
        /// changes the JSON this type reads and writes.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public IncomeType Type { get; set; }

        public DateTimeOffset Date { get; set; }

        public decimal Amount { get; set; }

        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
