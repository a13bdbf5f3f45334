/*
 * A currency record synced through SyncObject, holding its code, symbol and description.
 */
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Plugin.Connectivity.Abstractions;

namespace Renvevik.App.Core.Models
{
	public class Currency : SyncObject
	{
		public string ID { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }
		public string Symbol { get; set; }

		/// <summary>
		/// Lists and pickers that call ToString show the Description text.
		/// </summary>
		public override string ToString()
		{
			return this.Description;
		}
	}
}
