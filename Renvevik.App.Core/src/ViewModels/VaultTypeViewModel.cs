/*
 * Holds one vault type option for a selectable list, where a null Type stands for all types.
 * Setting Selected also sets TextColor, white when selected and grey otherwise. ToString gives
 * "All" or the type name as the display label.
 */
using System;
using System.Drawing;

namespace Renvevik.App.Core.ViewModels
{
    public class VaultTypeViewModel : BaseViewModel
    {
        private VaultItemViewModel.enmType? _Type;
        public VaultItemViewModel.enmType? Type
        {
            get { return _Type; }
            set
            {
                SetProperty(ref _Type, value);
            }
        }

        private bool _Selected;
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                SetProperty(ref _Selected, value);
                // The colour is reassigned on every set, even when Selected does not change, so it
                // always matches the last value written.
                if (value)
                {
                    TextColor = System.Drawing.Color.White;
                }
                else
                {
                    TextColor = System.Drawing.Color.FromArgb(163,164,169);
                }
            }
        }

        public bool Filter { get; set; }

        public VaultTypeViewModel() : base()
        {
            // Each new instance starts with Filter set to true.
            Filter = true;
        }

        /// <summary>
        /// Holds Color.Empty until Selected is first assigned.
        /// </summary>
        private Color _TextColor;
        public Color TextColor
        {
            get { return _TextColor; }
            set 
            { 
                SetProperty(ref _TextColor, value);
            }
        }

        public override string ToString()
        {
            if (this.Type == null)
            {
                return "All";
            }
            else
            {
                return this.Type.ToString();
            }
        }
    }
}
