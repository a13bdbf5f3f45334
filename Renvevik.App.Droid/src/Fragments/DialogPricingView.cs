/*
 * Shows the pricing dialog as an MvvmCross-bound dialog fragment whose view model can close it
 * through a dismiss callback. Unlike the other dialog fragments here, it requests no window
 * feature and sets no window background before inflating. The dialog animation style is applied
 * once the activity exists.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Renvevik.App.Core.ViewModels;
using Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Services;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Graphics;

namespace Renvevik.App.Droid.Fragments
{
    public class DialogPricingView : MvxDialogFragment<DialogPricingViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // CloseDialog is how the view model closes this dialog; it calls Dismiss on the
            // fragment.
            ViewModel.CloseDialog = new Action(() => 
            {
                Dismiss();
            });

            return this.BindingInflate(Resource.Layout.fragment_dialog_pricing, null);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
    }
}
