/*
 * Hosts the schedule screen as a fragment inside the home view pager, with upcoming and past tabs.
 * Both tabs use the same tab view type and differ only by a Status value passed in the request
 * bundle. The menu's filter icon and the shared header text follow the current tab's view model.
 * That view model is found by matching the adapter tag at the pager's current position against the
 * attached child fragments. The add action works on this fragment's own view model instead of a
 * tab's.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid.Fragments;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Android.Graphics;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Droid.Views
{
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.viewPager, AddToBackStack = true)]
    [Register("renvevik.app.droid.views.ScheduleView")]
    public class ScheduleView : BaseFragment<ScheduleViewModel>
    {
        private Toolbar toolbar;
        private StyledTextView title;
        private Android.Views.IMenu menu;
        /// <summary>
        /// Kept so UpdateFilterIcon can resolve a colour resource.
        /// </summary>
        private Context context;

        private CustomViewPager viewPager;
        private StyledTextView txtHeader;

        protected override int FragmentId => Resource.Layout.fragment_schedule;

        public ScheduleView()
        {
        }

        /// <summary>
        /// The options-menu flag is set before inflation. Tab custom views are applied only after
        /// SetupWithViewPager, because that call rebuilds the tabs from the adapter.
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            context = Context;
            HasOptionsMenu = true;

            var view = base.OnCreateView(inflater, container, savedInstanceState);

            #region TabLayout
            // Each tab's view model reads "Status" from its bundle. The value is the enum name,
            // such as "Upcoming" or "Past".
            var fragments = new List<MvxViewPagerFragmentInfo>()
               {
                   new MvxViewPagerFragmentInfo("UPCOMING", "UpcomingEvents", typeof(ScheduleTabView),
                       new MvxViewModelRequest<ScheduleTabViewModel> (
                                 new MvxBundle(new Dictionary<string, string>
                    {
                        { "Status", EventDateStatus.Upcoming.ToString() }
                    }),null )),
                   new MvxViewPagerFragmentInfo("PAST", "PastEvents", typeof(ScheduleTabView),
                       new MvxViewModelRequest<ScheduleTabViewModel>(
                                  new MvxBundle(new Dictionary<string, string>
                    {
                        { "Status", EventDateStatus.Past.ToString() }
                    }),null))
               };

            txtHeader = view.FindViewById<StyledTextView>(Resource.Id.txtHeader);
            viewPager = view.FindViewById<CustomViewPager>(Resource.Id.viewPager);
            var adapter = new MvxViewPagerFragmentAdapter(Activity, ChildFragmentManager, fragments);
            viewPager.Adapter = adapter;

            var tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            tabLayout.SetupWithViewPager(viewPager);

            // This reads each tab's CustomView, so it relies on the loop below having set one on
            // every tab.
            tabLayout.TabSelected += (sender, e) =>
            {
                var txtTabHeader = e.Tab.CustomView.FindViewById<StyledTextView>(Resource.Id.textView_tab_header);
                txtTabHeader.SetTextColor(tabLayout.TabTextColors);
                txtTabHeader.SetTypeface(txtTabHeader.Typeface, Android.Graphics.TypefaceStyle.Bold);
                viewPager.CurrentItem = e.Tab.Position;
            };

            tabLayout.TabUnselected += (sender, e) =>
            {
                var txtTabHeader = e.Tab.CustomView.FindViewById<StyledTextView>(Resource.Id.textView_tab_header);
                txtTabHeader.SetTextColor(tabLayout.TabTextColors);
                // Creating a Normal typeface first drops the bold applied on selection, which
                // passing only the Normal style would keep.
                txtTabHeader.SetTypeface(Android.Graphics.Typeface.Create(txtTabHeader.Typeface, TypefaceStyle.Normal), TypefaceStyle.Normal);
            };


            for (var i = 0; i < tabLayout.TabCount; i++)
            {
                tabLayout.GetTabAt(i).SetCustomView(adapter.GetTabView(i, tabLayout.SelectedTabPosition, tabLayout.TabTextColors));
            }
            #endregion

            (ParentActivity as HomeView).SetFragmentLoaded();

            return view;
        }


        /// <summary>
        /// A null or true value clears the tint. False tints the icon with footer_pink, which marks
        /// a non-default filter.
        /// </summary>
        public void UpdateFilterIcon(bool? defaultFilterSelected)
        {
            // menu stays null until OnCreateOptionsMenu runs, so earlier calls do nothing.
            if (menu != null)
            {
                var item = menu.FindItem(Resource.Id.action_filter);

                    if (item != null)
                    {
                        if (defaultFilterSelected == null || defaultFilterSelected.Value == true)
                        {
                            item?.Icon.ClearColorFilter();
                        }
                        else
                        {
                            int color = ContextCompat.GetColor(context, Resource.Color.footer_pink);
                            item?.Icon.SetColorFilter(new Android.Graphics.Color(color), Android.Graphics.PorterDuff.Mode.Multiply);
                        }
                    }                
            }
        }


        /// <summary>
        /// Stores the menu for later UpdateFilterIcon calls, then syncs the icon and header with
        /// the current tab. If that tab is not attached yet, a null view model clears the icon tint
        /// and blanks the header.
        /// </summary>
        public override void OnCreateOptionsMenu(Android.Views.IMenu menu, Android.Views.MenuInflater inflater)
        {
            this.menu = menu;

            var scheduleTabViewModel = GetViewPagerViewModel();
            UpdateFilterIcon(scheduleTabViewModel?.DefaultFilterSelected);
            txtHeader.Text = scheduleTabViewModel?.HeaderText;

        }

        /// <summary>
        /// Returns null when the current tab's fragment is not attached yet. The caller in
        /// OnOptionsItemSelected ignores the tap when this is null.
        /// </summary>
        private ScheduleTabViewModel GetViewPagerViewModel()
        {
            var adapter = viewPager.Adapter as MvxViewPagerFragmentAdapter;
            var fragmentInfo = adapter.FragmentsInfo.ToList()[viewPager.CurrentItem];
            // Both tabs are of type ScheduleTabView, so the tag alone tells which instance is
            // current.
            var fragment = ChildFragmentManager?.Fragments?.Where(f => f.Tag == fragmentInfo.Tag).FirstOrDefault();

            return fragment == null ? null : (fragment as ScheduleTabView).ViewModel;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_filter)
            {
                var viewModel = GetViewPagerViewModel();
                if (viewModel == null)
                {
                    return base.OnOptionsItemSelected(item);
                }
                // Toggles the current tab's filter panel before deciding on the icon colour.
                viewModel.FilterVisible = !viewModel.FilterVisible;

                // Only while the default filter is active does the icon show light gray for an
                // open panel and clear when closed. With a non-default filter, the icon keeps
                // whatever tint it already had.
                if (viewModel.DefaultFilterSelected)
                {
                    if (viewModel.FilterVisible)
                    {
                        item.Icon.SetColorFilter(Android.Graphics.Color.LightGray, Android.Graphics.PorterDuff.Mode.Multiply);
                    }
                    else
                    {
                        item.Icon.ClearColorFilter();
                    }
                }
            }
            else if (item.ItemId == Resource.Id.action_add)
            {
                // Adding an event goes through this fragment's own view model, whichever tab is
                // showing.
                ViewModel.ShowAddEventCommand.Execute(null);
            }

            // The base handler runs for every item, and its result is what gets returned.
            return base.OnOptionsItemSelected(item);
        }
    }
}
