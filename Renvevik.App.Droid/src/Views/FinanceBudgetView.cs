/*
 * Shows the budget screen as a fragment in the home screen's content frame. When its view model
 * raises the add-budget action, the fragment opens the add-budget dialog with the view model it
 * was passed.
 */
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidHUD;
using MvvmCross.DroidX;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Views;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid.Fragments;
using MvvmCross;
using System;

namespace Renvevik.App.Droid.Views
{
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.content_frame, true)]
    [Register("renvevik.app.droid.views.FinanceBudgetView")]
    public class FinanceBudgetView : BaseFragment<FinanceBudgetViewModel>
    {
        protected override int FragmentId => Resource.Layout.finance_budget_view;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // The view model calls this action with a prepared dialog view model. Each call of
            // OnCreateView replaces the delegate with one bound to this fragment instance.
            ViewModel.ShowAddDialogAction = new Action<DialogAddBudgetViewModel>((vm) =>
            {
                ShowAddBudgetDialog(vm);
            });

            MvxSwipeRefreshLayout swipeRefreshLayout = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swiperefreshlayout);
            // These are the colours the pull-to-refresh spinner cycles through.
            swipeRefreshLayout.SetColorSchemeResources(Android.Resource.Color.HoloBlueLight, Android.Resource.Color.HoloRedLight);

            return view;
        }

        void ShowAddBudgetDialog(DialogAddBudgetViewModel dialogAddBudgetViewModel)
        {
            DialogAddBudgetView dialog = new DialogAddBudgetView();
            // The dialog uses the passed view model instead of building its own, and is shown
            // through this fragment's FragmentManager with no tag.
            dialog.ViewModel = dialogAddBudgetViewModel;
            dialog.Show(FragmentManager, null);
        }
    }
}
