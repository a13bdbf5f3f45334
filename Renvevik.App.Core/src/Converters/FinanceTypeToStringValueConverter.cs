/*
 * Non-generic converter that names a finance entry's type. IncomeType and ExpenseType values go
 * through their name extension methods, and anything else, including null, shows as "Balance
 * update".
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Converters
{
    public class FinanceTypeToStringValueConverter : MvxValueConverter
    {
        public override object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IncomeType) {
                var incomeType = (IncomeType)value;
                return incomeType.GetIncomeTypeName ();
            } else if (value is ExpenseType) {
                var expenseType = (ExpenseType)value;
                return expenseType.GetExpenseTypeName ();
            } else {
                return "Balance update";
            }
        }
    }
}
