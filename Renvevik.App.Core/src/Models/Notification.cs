/*
 * Push-notification payload made of a message, a silent flag and a dynamic Param. The JSON-ignored
 * properties read Param's fields on each access, so only Message, Param and Silent are serialized.
 * Type resolves a model class by name, and Private reports whether that class is one of the listed
 * finance model types.
 */
using System;
using System.Linq;
using Renvevik.App.Core.Common.Enums;
using Newtonsoft.Json;

namespace Renvevik.App.Core.Models
{
    public class Notification
    {
        public Notification(string message, object param, bool silent)
        {
            Message = message;
            Param = param;
            Silent = silent;
        }

        public string Message { get; set; }
        public dynamic Param { get; set; }
        public bool Silent { get; set; }

        /// <summary>
        /// Parses Param.UpdateAction by enum member name, and Enum.Parse throws if the text matches
        /// no member.
        /// </summary>
        [JsonIgnore]
        public UpdateAction UpdateAction => (UpdateAction)Enum.Parse(typeof(UpdateAction), (string)Param.UpdateAction);
        /// <summary>
        /// Prefixes Param.Type with the Models namespace, so "X" resolves to
        /// Renvevik.App.Core.Models.X. Type.GetType returns null for an unknown name, and Private
        /// is then false.
        /// </summary>
        [JsonIgnore]
        public Type Type => Type.GetType(string.Format("Renvevik.App.Core.Models.{0}", (object)Param.Type));
        [JsonIgnore]
        public string UserID => Param.UserID;
        [JsonIgnore]
        public string ArtistID => Param.ArtistID;
        [JsonIgnore]
        public string ReferenceID => Param.ReferenceID;
        [JsonIgnore]
        public dynamic Data => Param.Data;

        Type[] _PrivateTypes =
        {
            typeof(BalanceItem),
            typeof(Budget),
            typeof(BudgetIncomeItem),
            typeof(BudgetExpenseItem),
            typeof(Finances),
            typeof(IncomeItem),
            typeof(Expense),
            typeof(ExpenseItem)
        };

        [JsonIgnore]
        public bool Private => _PrivateTypes.Contains(Type);
    }
}
