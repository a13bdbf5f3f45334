/*
 * Holds a user's income, expenses, balance entries and budget, and derives balances from them.
 * GetBalanceForDate starts from the latest recorded balance at or before a date. It then adds the
 * income and subtracts the expenses recorded after that balance. CurrentBalance and BalanceHistory
 * both call it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Newtonsoft.Json;

namespace Renvevik.App.Core.Models
{
    public class Finances : SyncObject
    {
		[JsonIgnore]
		public decimal CurrentBalance { get => GetBalanceForDate(DateTimeOffset.UtcNow); }

		/// <summary>
		/// Picks the balance entry with the latest Date not after balanceDate, breaking ties by
		/// latest Timestamp. A transaction counts only if it falls on or after that entry's
		/// calendar day, has a Timestamp at or after the entry's, and is dated no later than
		/// balanceDate. With no entry, it sums from zero over every transaction up to balanceDate.
		/// Example: balance 100 on 1 March, income 50 on 5 March, expense 20 on 10 March, all
		/// stamped later. The result is 150 on 8 March and 130 on 10 March.
		/// </summary>
		private decimal GetBalanceForDate(DateTimeOffset balanceDate)
		{
			var balance = 0.0m;

			DateTimeOffset? balanceStartDate = null;
			DateTimeOffset? balanceTimestamp = null;
			if (this.Balances.Count > 0)
			{
				var item = this.Balances.Where(b => b.Date <= balanceDate).OrderByDescending(b => b.Date).ThenByDescending(b => b.Timestamp).FirstOrDefault();
				if (item != null)
				{
					balance = item.Amount;
					balanceStartDate = item.Date;
					balanceTimestamp = item.Timestamp;
				}
			}

			balance += this.Income.Where(i => 
				(balanceStartDate.HasValue ? i.Date >= balanceStartDate.Value.Date : true) && 
				(balanceTimestamp.HasValue ? i.Timestamp >= balanceTimestamp.Value : true) &&
				i.Date <= balanceDate).Sum(i => i.Amount);

			balance -= this.Expenses.Where(e => 
				(balanceStartDate.HasValue ? e.Date >= balanceStartDate.Value.Date : true) && 
				(balanceTimestamp.HasValue ? e.Timestamp >= balanceTimestamp.Value : true) && 
				e.Date <= balanceDate).Sum(e => e.Amount);

			return balance;
		}

		[JsonIgnore]
		public Dictionary<DateTime, decimal> BalanceHistory
		{
			get
			{
				var balanceHistory = new Dictionary<DateTime, decimal>();

				// Starts at the first of the current month and steps back 12 more months, giving
				// 13 keys. Each value is the balance as of midnight on that first day.
				var date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
				balanceHistory.Add(date, this.GetBalanceForDate(date));

				for (var i = 0; i < 12; i++)
				{
					date = date.AddMonths(-1);
					balanceHistory.Add(date, this.GetBalanceForDate(date.ConvertDateTimeToOffset(0)));
				}
				return balanceHistory;
			}
		}

		public IList<IncomeItem> Income { get; set; }
        public IList<Expense> Expenses { get; set; }
        public IList<BalanceItem> Balances { get; set; }

        public Budget Budget { get; set; }

        /// <summary>
        /// All three lists start empty and Budget starts as a new object, so the balance queries
        /// can run on a fresh instance.
        /// </summary>
        public Finances()
        {
            this.Income = new List<IncomeItem>();
            this.Expenses = new List<Expense>();
            this.Balances = new List<BalanceItem>();
            this.Budget = new Budget();
        }
    }
}
