/*
 * Shows the invitation-code dialog with a transparent, untitled window, bound to its view model,
 * whose close action dismisses it. The code is typed into six single-character boxes. When a box
 * gains focus it is cleared. When a box holds exactly one character it turns green and focus moves
 * on to the next box; otherwise it turns black.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Renvevik.App.Core.ViewModels;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.App;
using Android.Text;

namespace Renvevik.App.Droid.Fragments
{
    public class DialogInvitationCodeView : MvxDialogFragment<DialogInvitationCodeViewModel>
    {
        /// <summary>
        /// The six boxes in entry order; the handlers compare the sender with these fields to
        /// decide which box receives focus next.
        /// </summary>
        private EditText txtInvitationCode1;
        private EditText txtInvitationCode2;
        private EditText txtInvitationCode3;
        private EditText txtInvitationCode4;
        private EditText txtInvitationCode5;
        private EditText txtInvitationCode6;

        public DialogInvitationCodeView()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            base.OnCreateView(inflater, container, savedInstanceState);

            ViewModel.CloseDialog = new Action(() =>
            {
                Dismiss();
            });

            View view = this.BindingInflate(Resource.Layout.fragment_dialog_invitationcode, null);

            txtInvitationCode1 = view.FindViewById<EditText>(Resource.Id.txtInvitationCode1);
            txtInvitationCode2 = view.FindViewById<EditText>(Resource.Id.txtInvitationCode2);
            txtInvitationCode3 = view.FindViewById<EditText>(Resource.Id.txtInvitationCode3);
            txtInvitationCode4 = view.FindViewById<EditText>(Resource.Id.txtInvitationCode4);
            txtInvitationCode5 = view.FindViewById<EditText>(Resource.Id.txtInvitationCode5);
            txtInvitationCode6 = view.FindViewById<EditText>(Resource.Id.txtInvitationCode6);

            // Only the first five boxes get handlers, so the sixth box neither clears on focus nor
            // changes its background.
            AddProgressEvent(txtInvitationCode1);
            AddProgressEvent(txtInvitationCode2);
            AddProgressEvent(txtInvitationCode3);
            AddProgressEvent(txtInvitationCode4);
            AddProgressEvent(txtInvitationCode5);

            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }

        private void AddProgressEvent(EditText txtInvitationCode)
        {
            txtInvitationCode.FocusChange += TxtInvitationCode_FocusChange;
            txtInvitationCode.AfterTextChanged += TxtInvitationCode_AfterTextChanged;
        }

        /// <summary>
        /// Clearing on focus means a character typed into a revisited box replaces the old one
        /// instead of adding to it.
        /// </summary>
        private void TxtInvitationCode_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                var editText = (EditText)sender;

                if (editText.Text.Length > 0)
                {
                    // Emptying the text also raises AfterTextChanged with length 0, which turns
                    // this box's background black again.
                    editText.Text = "";
                }
            }
        }

        /// <summary>
        /// Exactly one character counts as filled; empty or longer text gets the black background.
        /// Example: typing "7" into box 3 turns it green and focuses box 4, which clears itself and
        /// turns black.
        /// </summary>
        private void TxtInvitationCode_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            if (e.Editable.ToString().Length == 1)
            {
                ((EditText)sender).SetBackgroundResource(Resource.Drawable.round_line_green);

                // A fixed chain from each box to the next; box 5 hands focus to box 6, and nothing
                // follows box 6.
                if (sender == txtInvitationCode1)
                {
                    txtInvitationCode2.RequestFocus();
                }
                else if (sender == txtInvitationCode2)
                {
                    txtInvitationCode3.RequestFocus();
                }
                else if (sender == txtInvitationCode3)
                {
                    txtInvitationCode4.RequestFocus();
                }
                else if (sender == txtInvitationCode4)
                {
                    txtInvitationCode5.RequestFocus();
                }
                else if (sender == txtInvitationCode5)
                {
                    txtInvitationCode6.RequestFocus();
                }
            }
            else
            {
                ((EditText)sender).SetBackgroundResource(Resource.Drawable.round_line_black);
            }
        }
    }
}
