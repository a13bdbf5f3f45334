/*
 * An expense with a date, amount and receipt IDs, plus an optional breakdown into typed
 * ExpenseItem lines. Both classes are synced objects, and their enums serialize as names.
 */
using System;
using System.Collections.Generic;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Renvevik.App.Core.Models
{
    public class Expense : SyncObject
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTimeOffset Date { get; set; }
        /// <summary>
        /// Finances.GetBalanceForDate compares this with a balance entry's Timestamp to decide
        /// whether the expense counts after that balance.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }
        public decimal Amount { get; set; }

        public IList<string> ReceiptIDs { get; set; }
        public IList<ExpenseItem> Breakdown { get; set; }

        /// <summary>
        /// Both lists start empty, so callers can add receipts or breakdown lines straight away.
        /// </summary>
        public Expense()
        {
            ReceiptIDs = new List<string>();
            Breakdown = new List<ExpenseItem>();
        }

        /// <summary>
        /// Matches a local or server copy: true if the ID or the ClientID equals its argument.
        /// </summary>
        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }

    public class ExpenseItem : SyncObject
    {
        public string ID { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ExpenseType Type { get; set; }

        public decimal Amount { get; set; }
    }
}
