/*
 * Shows the add-budget dialog as an MvvmCross-bound dialog fragment. Before inflating, it removes
 * the window title and makes the window background transparent. It then gives the view model a
 * close action that dismisses the dialog, inflates the bound layout and tints the dropdown gray.
 * Once the activity exists, it sets the window's animation style.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Renvevik.App.Core.ViewModels;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace Renvevik.App.Droid.Fragments
{
    public class DialogAddBudgetView : MvxDialogFragment<DialogAddBudgetViewModel>
    {
        public DialogAddBudgetView()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // A window feature must be requested before any content is added to the window, so
            // this comes before the base call and the inflation.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            base.OnCreateView(inflater, container, savedInstanceState);

            // The view model keeps only this callback; invoking CloseDialog dismisses this
            // fragment.
            ViewModel.CloseDialog = new Action(() =>
            {
                Dismiss();
            });

            View view = this.BindingInflate(Resource.Layout.fragment_dialog_addbudget, null);

            // Dropdown Color
            MvxSpinner spinner = view.FindViewById<MvxSpinner>(Resource.Id.spinner);
            // SrcAtop keeps the shape of the spinner's background drawable and paints it dark
            // gray.
            spinner.Background.SetColorFilter(Android.Graphics.Color.DarkGray, PorterDuff.Mode.SrcAtop);

            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }
    }
}
