/*
 * Builds a goals screen with two tabs, ACTIVE and COMPLETED, inside a view pager. Both pages are
 * GoalsTabView fragments, each opened with a GoalsTabViewModel request whose bundle carries a
 * "Status" key set to the matching goal-status enum name. The page fragments are hosted by
 * ChildFragmentManager, which lets GetViewPagerViewModel find the current page's fragment by tag
 * and read its view model. That view model supplies the header text when the options menu is
 * created. Tab labels are custom views that are bolded on selection and set back to normal on
 * deselection.
 */
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;

using Google.Android.Material.AppBar;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Snackbar;
using Google.Android.Material.Tabs;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Common;

namespace Renvevik.App.Droid.Views
{
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.content_frame)]
    [Register("renvevik.app.droid.views.GoalsView")]
    public class GoalsView : BaseFragment<GoalsViewModel>
    {
        protected override int FragmentId => Resource.Layout.goals_view;

        private Toolbar toolbar;
        private CustomViewPager viewPager;
        private StyledTextView title;
        private StyledTextView txtHeader;

        public GoalsView()
        {
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // The order of this list fixes both the tab order and the pager index, so ACTIVE is
            // index 0 and COMPLETED is index 1.
            var fragmentInfos = new List<MvxViewPagerFragmentInfo>
            {
                new MvxViewPagerFragmentInfo("ACTIVE", "ACTIVE", typeof(GoalsTabView), new MvxViewModelRequest<GoalsTabViewModel>(new MvxBundle(new Dictionary<string, string>
                {
                    { "Status", Core.Common.Enums.GoalStatus.Active.ToString() }
                }), null)),
                   new MvxViewPagerFragmentInfo("COMPLETED", "COMPLETED", typeof(GoalsTabView), new MvxViewModelRequest<GoalsTabViewModel>(new MvxBundle(new Dictionary<string, string>
                {
                    { "Status", Core.Common.Enums.GoalStatus.Completed.ToString() }
                }), null)),
            };

            txtHeader = view.FindViewById<StyledTextView>(Resource.Id.txtHeader);
            viewPager = view.FindViewById<CustomViewPager>(Resource.Id.pager);
            // Passing ChildFragmentManager nests the page fragments inside this fragment, which is
            // where GetViewPagerViewModel looks for them.
            var viewPagerAdapter = new MvxViewPagerFragmentAdapter(Activity, ChildFragmentManager, fragmentInfos);
            viewPager.Adapter = viewPagerAdapter;

            var tabLayout = view.FindViewById<Google.Android.Material.Tabs.TabLayout>(Resource.Id.tabLayout);
            // This creates one tab per adapter page, so TabCount below equals the number of
            // fragment infos.
            tabLayout.SetupWithViewPager(viewPager);

            // Both handlers read e.Tab.CustomView, so they rely on every tab already having a
            // custom view that contains txtTab.
            tabLayout.TabSelected += (sender, e) =>
            {
                var tabTextView = e.Tab.CustomView.FindViewById<StyledTextView>(Resource.Id.txtTab);
                tabTextView.SetTextColor(tabLayout.TabTextColors);
                tabTextView.SetTypeface(tabTextView.Typeface, Android.Graphics.TypefaceStyle.Bold);

                // Keeps the pager in step with the tab that was tapped.
                viewPager.CurrentItem = e.Tab.Position;
            };

            tabLayout.TabUnselected += (sender, e) =>
            {
                var tabTextView = e.Tab.CustomView.FindViewById<StyledTextView>(Resource.Id.txtTab);
                tabTextView.SetTextColor(tabLayout.TabTextColors);
                // Typeface.Create with Normal is used because passing the current bold typeface
                // with a Normal style would not reliably remove the bold.
                tabTextView.SetTypeface(Android.Graphics.Typeface.Create(tabTextView.Typeface, Android.Graphics.TypefaceStyle.Normal), Android.Graphics.TypefaceStyle.Normal);
            };

            for (int i = 0; i < tabLayout.TabCount; i++)
            {
                TabLayout.Tab tab = tabLayout.GetTabAt(i);
                // Each tab's label is replaced with a view built by the adapter, which is given
                // the currently selected position so the initial selection can be styled.
                tab.SetCustomView(viewPagerAdapter.GetTabView(i, tabLayout.SelectedTabPosition, tabLayout.TabTextColors));
            }

            (ParentActivity as HomeView).SetFragmentLoaded();

            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            var viewModel = GetViewPagerViewModel();
            // If the current page's fragment cannot be found, the header is set to null.
            this.txtHeader.Text = viewModel?.HeaderText;
        }

        private GoalsTabViewModel GetViewPagerViewModel()
        {
            var adapter = (MvxViewPagerFragmentAdapter)viewPager.Adapter;

            // CurrentItem indexes the fragment-info list in the order it was built, so for example
            // 1 selects the COMPLETED entry.
            var fragmentInfo = adapter.FragmentsInfo.ToList()[viewPager.CurrentItem];
            // Fragments are matched by tag, so this returns null until the pager has added the
            // current page's fragment to ChildFragmentManager.
            var fragment = this.ChildFragmentManager.Fragments?.Where(f => f.Tag == fragmentInfo.Tag).FirstOrDefault();

            if (fragment != null)
            {
                // The cast holds because both entries in the info list use GoalsTabView.
                return ((GoalsTabView)fragment).ViewModel;
            }
            return null;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_add)
            {
                ViewModel.AddCommand.Execute(null);
            }
            return base.OnOptionsItemSelected(item);
        }

    }
}
