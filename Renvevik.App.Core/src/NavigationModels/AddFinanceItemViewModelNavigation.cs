/*
 * Identifies a finance item by server ID and ClientID, together with its FinanceItemType.
 */
using System;

using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.NavigationModels
{
    public class AddFinanceItemViewModelNavigation
    {
        public string ID { get; set; }
        public string ClientID { get; set; }
        public FinanceItemType Type { get; set; }

        /// <summary>
        /// Both constructors default Type to Income, so a caller that wants any other kind must
        /// pass it explicitly.
        /// </summary>
        public AddFinanceItemViewModelNavigation()
        {
            Type = FinanceItemType.Income;
        }

        public AddFinanceItemViewModelNavigation(string id, string clientID, FinanceItemType type = FinanceItemType.Income)
        {
            ID = id;
            ClientID = clientID;
            Type = type;
        }
    }
}
