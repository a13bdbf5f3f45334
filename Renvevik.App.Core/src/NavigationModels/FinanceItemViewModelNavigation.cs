/*
 * Identifies a finance item by server ID, ClientID and FinanceItemType. It has the same shape and
 * Income default as AddFinanceItemViewModelNavigation.
 */
using System;

using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.NavigationModels
{
    public class FinanceItemViewModelNavigation
    {
        public string ID { get; set; }
        public string ClientID { get; set; }
        public FinanceItemType Type { get; set; }

        public FinanceItemViewModelNavigation()
        {
            Type = FinanceItemType.Income;
        }

        public FinanceItemViewModelNavigation(string id, string clientID, FinanceItemType type = FinanceItemType.Income)
        {
            ID = id;
            ClientID = clientID;
            Type = type;
        }
    }
}
