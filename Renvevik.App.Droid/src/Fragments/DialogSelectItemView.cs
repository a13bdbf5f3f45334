/*
 * Shows the select-item dialog as an MvvmCross-bound dialog fragment. Before inflating, it removes
 * the window title and clears the background. It hands the view model a close action that
 * dismisses the dialog, inflates the bound layout, and applies the dialog animation style once the
 * activity exists.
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

namespace Renvevik.App.Droid.Fragments
{
    public class DialogSelectItemView : MvxDialogFragment<DialogSelectItemViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Requested before the base call and the inflation, because window features must be
            // set before content is added.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            base.OnCreateView(inflater, container, savedInstanceState);
            
            ViewModel.CloseDialog = new Action(() =>
            {
                Dismiss();
            });

            return this.BindingInflate(Resource.Layout.fragment_dialog_selectitem, null);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }

    }
}
