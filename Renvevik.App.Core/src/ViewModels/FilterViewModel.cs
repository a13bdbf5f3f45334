using System;
using System.Collections.Generic;
using System.Drawing;

namespace Renvevik.App.Core.ViewModels
{
    /// <summary>
    /// One selectable filter option over a list of T; the filtering work itself sits in Action.
    /// </summary>
    public class FilterViewModel<T> : BaseViewModel
    {
        private string _Text;
        private bool _Selected;
        private Color _TextColor;

        public string Text { get { return _Text; } set { SetProperty(ref _Text, value); } }

        //This action will be applied to a list of things that will then be filtered
        public Func<IEnumerable<T>, IEnumerable<T>> Action { get; set; }

        //If this is the selected filter or not
        public bool Selected
        {
            get
            {
                return _Selected;
            }
            set
            {
                SetProperty(ref _Selected, value);
                // Selecting the filter switches the text to the highlight colour; deselecting
                // returns it to near-white, so the colour always follows Selected.
                if(value == true) TextColor = Color.FromArgb(236,104,40);
                else TextColor = Color.FromArgb(253, 253, 253);
            }
        }

        public Color TextColor { get => _TextColor; set => SetProperty(ref _TextColor, value); }

        /// <summary>
        /// Returns the label, so pickers or lists that call ToString show the filter text.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
