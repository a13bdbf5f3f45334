/*
 * Hosts the finance screen as a fragment shown inside the home view pager, with its own tab strip
 * that pages between an overview tab and a budget tab. OnCreateView builds both tabs as child
 * fragments, wires the tab strip to the pager and gives each tab a custom header view whose text
 * turns bold when selected. The header text and the add and export menu actions follow whichever
 * tab is current. To do that, each looks up the child fragment whose tag matches the adapter entry
 * at the pager's current position, then reaches that fragment's view model.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid.Fragments;

using AndroidX.AppCompat.Widget;
using TypefaceStyle = Android.Graphics.TypefaceStyle;
using Renvevik.App.Core;

using Android.Graphics;


namespace Renvevik.App.Droid.Views
{
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.viewPager, true)]
    [Register("renvevik.app.droid.views.FinanceView")]
    public class FinanceView : BaseFragment<FinanceViewModel>
    {
        private Toolbar toolbar;
        private StyledTextView title;
        private Android.Views.IMenu menu;
        private Context context;
        /// <summary>
        /// Title of the tab the user last selected. It starts at the first tab's title and is
        /// updated by the TabSelected handler.
        /// </summary>
        private string SelectedTabTitle;
        private CustomViewPager viewPager;
        private Android.Widget.ProgressBar progressBar;
        private StyledTextView txtHeader;


        protected override int FragmentId => Resource.Layout.fragment_finance;

        public FinanceView()
        {
        }

        /// <summary>
        /// The options-menu flag is set before the base view is inflated. The tab custom views are
        /// set only after SetupWithViewPager, and the progress bar is looked up here, so
        /// SetOverviewLoaded must not run before this method has.
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            context = Context;
            HasOptionsMenu = true;

            var view = base.OnCreateView(inflater, container, savedInstanceState);

            #region TabLayout
            // Each entry gives the tab title and the fragment tag. The tag is the key the menu
            // handlers later use to find the live fragment in ChildFragmentManager.
            var fragments = new List<MvxViewPagerFragmentInfo>()
               {
                   new MvxViewPagerFragmentInfo("OVERVIEW", "FinanceOverview", typeof(FinanceOverviewView),
                       new MvxViewModelRequest<FinanceOverviewViewModel> {  }),
                   new MvxViewPagerFragmentInfo("BUDGET", "FinanceBudget", typeof(FinanceBudgetView),
                       new MvxViewModelRequest<FinanceBudgetViewModel>{})
               };

            txtHeader = view.FindViewById<StyledTextView>(Resource.Id.txtHeader);
            viewPager = view.FindViewById<CustomViewPager>(Resource.Id.viewPager);
            // Using ChildFragmentManager makes the tab pages children of this fragment. That is
            // why every lookup by tag below searches ChildFragmentManager.Fragments.
            var adapter = new MvxViewPagerFragmentAdapter(Activity, ChildFragmentManager, fragments);
            viewPager.Adapter = adapter;

            var tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            tabLayout.SetupWithViewPager(viewPager);

            // This reads the tab's CustomView, so it relies on the loop below having set a custom
            // header on every tab. Besides restyling the header, it moves the pager and records
            // the selected title by position in the fragments list.
            tabLayout.TabSelected += (sender, e) =>
            {
                var txtTabHeader = e.Tab.CustomView.FindViewById<StyledTextView>(Resource.Id.textView_tab_header);
                txtTabHeader.SetTextColor(tabLayout.TabTextColors);
                txtTabHeader.SetTypeface(txtTabHeader.Typeface, TypefaceStyle.Bold);
                viewPager.CurrentItem = e.Tab.Position;
                SelectedTabTitle = fragments[e.Tab.Position].Title;
            };

            tabLayout.TabUnselected += (sender, e) =>
            {
                var txtTabHeader = e.Tab.CustomView.FindViewById<StyledTextView>(Resource.Id.textView_tab_header);
                txtTabHeader.SetTextColor(tabLayout.TabTextColors);
                // Typeface.Create with Normal first derives a non-bold typeface from the current
                // one. Passing the bold typeface with only the Normal style would leave the text
                // bold.
                txtTabHeader.SetTypeface(Android.Graphics.Typeface.Create(txtTabHeader.Typeface, TypefaceStyle.Normal), TypefaceStyle.Normal);
            };


            // SetupWithViewPager rebuilds the tabs from the adapter, so custom views have to be
            // applied after it. Otherwise they would be replaced.
            for (var i = 0; i < tabLayout.TabCount; i++)
            {
                tabLayout.GetTabAt(i).SetCustomView(adapter.GetTabView(i, tabLayout.SelectedTabPosition, tabLayout.TabTextColors));
            }

            // The pager starts on page 0, so the initial title is the first tab's, "OVERVIEW".
            SelectedTabTitle = fragments[0].Title;
            #endregion

            progressBar = view.FindViewById<Android.Widget.ProgressBar>(Resource.Id.progressBar);

            (ParentActivity as HomeView).SetFragmentLoaded();

            return view;
        }

        /// <summary>
        /// Only copies the current tab's view model HeaderText into the shared header. If the
        /// current page's fragment is not attached yet, FirstOrDefault yields null and the header
        /// keeps its previous text.
        /// </summary>
        public override void OnCreateOptionsMenu(Android.Views.IMenu menu, Android.Views.MenuInflater inflater)
        {
            var adapter = viewPager.Adapter as MvxViewPagerFragmentAdapter;
            var fragmentInfo = adapter.FragmentsInfo.ToList()[viewPager.CurrentItem];
            var fragment = ChildFragmentManager?.Fragments?.Where(f => f.Tag == fragmentInfo.Tag).FirstOrDefault();

            if (fragment != null)
            {
                if (fragment is FinanceOverviewView)
                {
                    txtHeader.Text = (fragment as FinanceOverviewView).ViewModel?.HeaderText;
                }
                else if (fragment is FinanceBudgetView)
                {
                    txtHeader.Text = (fragment as FinanceBudgetView).ViewModel?.HeaderText;
                }
            }

        }


        /// <summary>
        /// Hides the spinner. It depends on progressBar having been assigned in OnCreateView.
        /// </summary>
        public void SetOverviewLoaded()
        {
            progressBar.Visibility = Android.Views.ViewStates.Gone;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_add)
            {
                var adapter = viewPager.Adapter as MvxViewPagerFragmentAdapter;
                var fragmentInfo = adapter.FragmentsInfo.ToList()[viewPager.CurrentItem];
                // First throws InvalidOperationException when no child fragment carries the
                // current page's tag. The add action therefore expects the current page to be
                // attached.
                var fragment = ChildFragmentManager.Fragments.Where(f => f.Tag == fragmentInfo.Tag).First();

                if (fragment is FinanceOverviewView)
                {
                    (fragment as FinanceOverviewView).ViewModel.AddCommand.Execute(null);
                }
                else if (fragment is FinanceBudgetView)
                {
                    (fragment as FinanceBudgetView).ViewModel.AddCommand.Execute(null);
                }
            }
            else if (item.ItemId == Resource.Id.action_export)
            {
                var adapter = viewPager.Adapter as MvxViewPagerFragmentAdapter;
                var fragmentInfo = adapter.FragmentsInfo.ToList()[viewPager.CurrentItem];
                var fragment = ChildFragmentManager.Fragments.Where(f => f.Tag == fragmentInfo.Tag).First();

                if (fragment is FinanceOverviewView)
                {
                    (fragment as FinanceOverviewView).ViewModel.ExportCommand.Execute(null);
                }
                else if (fragment is FinanceBudgetView)
                {
                    (fragment as FinanceBudgetView).ViewModel.ExportCommand.Execute(null);
                }
            }

            // Both actions still fall through to the base handler, and its result is what gets
            // returned.
            return base.OnOptionsItemSelected(item);
        }


    }
}
