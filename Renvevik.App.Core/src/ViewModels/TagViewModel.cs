/*
 * Represents one selectable tag whose taps are forwarded to a command supplied by the owning
 * screen. It also serves as an equality comparer that treats tags with the same Text as equal.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Renvevik.App.Core.ViewModels
{
    public class TagViewModel : MvxViewModel, IEqualityComparer<TagViewModel>
    {
        private string _Text;
        private bool _Selected;
        private Color _TextColor;

        private MvxCommand<TagViewModel> _SelectedCommand;

        public string Text
        {
            get => _Text;
            set => SetProperty(ref _Text, value);
        }

        public bool Selected
        {
            get => _Selected;
            set
            {
                // Every set recolors the text, with one fixed RGB for selected and another for
                // unselected, so the constructor's assignment gives each tag its initial color.
                SetProperty(ref _Selected, value);
                if (value)
                {
                    TextColor = Color.FromArgb(236, 104, 40);
                }
                else
                {
                    TextColor = Color.FromArgb(253, 253, 253);
                }
            }

        }

        public Color TextColor
        {
            get => _TextColor;
            set => SetProperty(ref _TextColor, value);
        }

        /// <summary>
        /// Leaves the command null, as in the Distinct comparer in SelectVaultTagsViewModel, so
        /// ToggleSelectedCommand then does nothing.
        /// </summary>
        public TagViewModel() : base() { }

        public TagViewModel(MvxCommand<TagViewModel> selectedCommand, string text, bool selected)
        {
            _SelectedCommand = selectedCommand;
            Text = text;
            Selected = selected;
        }

        public ICommand ToggleSelectedCommand => new MvxCommand(() =>
                                                                    {
                                                                        _SelectedCommand?.Execute(this);
                                                                    });

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Only Text counts, so two instances with different Selected states are equal and hash
        /// alike.
        /// </summary>
        public bool Equals(TagViewModel x, TagViewModel y)
        {
            return x.Text == y.Text;
        }

        public int GetHashCode(TagViewModel obj)
        {
            return obj.Text.GetHashCode();
        }
    }
}
