/*
 * Shows the add-audio-item dialog as an MvvmCross-bound dialog fragment with a transparent,
 * untitled window. It gives the view model a close action that dismisses the dialog and inflates
 * the bound layout. Once the activity exists, it applies the dialog animation style to the window.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Renvevik.App.Core.ViewModels;
using Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using AndroidX.Fragment.App;

namespace Renvevik.App.Droid.Fragments
{
    public class DialogAddVaultItemAudioView : MvxDialogFragment<DialogAddVaultItemAudioViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            base.OnCreateView(inflater, container, savedInstanceState);
            
            // The view model only holds this callback and calls it to dismiss the dialog.
            ViewModel.CloseDialog = new Action(() => 
            {
                Dismiss();
            });

            return this.BindingInflate(Resource.Layout.fragment_dialog_addvaultitemaudio, null);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
    }
}
