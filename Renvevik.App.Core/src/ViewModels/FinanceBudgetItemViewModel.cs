/*
 * Holds one display row of a budget: a category value, planned and actual amounts already turned
 * into text with a currency symbol, and a colour for the actual amount. All values are computed by
 * the caller and fixed when the row is constructed. Editing is passed back to the owner: this
 * row's command runs the typed command it was given, passing the row itself as the parameter.
 */
using System;
using System.Drawing;
using System.Windows.Input;
using MvvmCross.Commands;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.ViewModels
{
    public class FinanceBudgetItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Stored as a plain object, so the row keeps whatever value the caller passes without
        /// inspecting it.
        /// </summary>
        private object _Type;
        private string _Planned;
        private string _Actual;
        private Color _ActualColor;
        private MvxCommand<FinanceBudgetItemViewModel> _EditCommand;

        public object Type
        {
            get
            {
                return _Type;
            }
            set
            {
                this.SetProperty(ref _Type, value);
            }
        }

        public string Planned
        {
            get
            {
                return _Planned;
            }
            set
            {
                this.SetProperty(ref _Planned, value);
            }
        }

        public string Actual
        {
            get
            {
                return _Actual;
            }
            set
            {
                this.SetProperty(ref _Actual, value);
            }
        }

        public Color ActualColor
        {
            get
            {
                return _ActualColor;
            }
            set
            {
                this.SetProperty(ref _ActualColor, value);
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Passes this row so the owner knows which item to edit; a null edit command
                    // makes this a no-op.
                    _EditCommand?.Execute(this);
                });
            }
        }

        public FinanceBudgetItemViewModel(object type, decimal planned, decimal actual, Color actualColor, Currency currency, MvxCommand<FinanceBudgetItemViewModel> editCommand)
        {
            Type = type;
            // Formatted once with two decimals and group separators under the current culture. For
            // example, symbol "$" and 1234.5 give "$1,234.50" under an en-US culture. Later
            // changes to the numbers or the currency are not reflected.
            Planned = currency.Symbol + planned.ToString("n2");
            Actual = currency.Symbol + actual.ToString("n2");
            ActualColor = actualColor;
            this._EditCommand = editCommand;
        }
    }
}
