/*
 * MvvmCross messenger messages announcing that tasks, events, income, expense, balance, budget or
 * goal data changed. Each one passes its sender to the MvxMessage base. Six of the seven also
 * carry ID and ClientID, so a subscriber can find the changed record by either key.
 */
using MvvmCross.Plugin.Messenger;

namespace Renvevik.App.Core.Models
{
	class TasksUpdatedMessage : MvxMessage
	{
		public string ID { get; set; }
		public string ClientID { get; set; }

		public TasksUpdatedMessage(object sender) : base(sender) { }
	}

	class EventsUpdatedMessage : MvxMessage
	{

		public string ID { get; set; }
		public string ClientID { get; set; }

		public EventsUpdatedMessage(object sender) : base(sender) { }
	}

	class IncomeItemUpdatedMessage : MvxMessage
	{
		public string ID { get; set; }
		public string ClientID { get; set; }

		public IncomeItemUpdatedMessage(object sender) : base(sender) { }
	}

	class ExpenseItemUpdatedMessage : MvxMessage
	{
		public string ID { get; set; }
		public string ClientID { get; set; }

		public ExpenseItemUpdatedMessage(object sender) : base(sender) { }
	}

	/// <summary>
	/// Carries no identifiers, so subscribers learn only that balance data changed, not which
	/// entry.
	/// </summary>
	class BalanceItemUpdatedMessage : MvxMessage
	{

		public BalanceItemUpdatedMessage(object sender) : base(sender) { }
	}

	class BudgetItemUpdatedMessage : MvxMessage
	{
		public string ID { get; set; }
		public string ClientID { get; set; }

		public BudgetItemUpdatedMessage(object sender) : base(sender) { }
	}

	class GoalsUpdatedMessage : MvxMessage
	{
		public string ID { get; set; }
		public string ClientID { get; set; }

		public GoalsUpdatedMessage(object sender) : base(sender) { }
	}

}
