/*
 * Sets up the dashboard screen, whose main job is a horizontal events list where each card is 35%
 * of the screen wide. A running total of card widths plus margins is kept across the list's
 * ChildViewAdded events and reset whenever the first card is added. When the last card arrives,
 * AddPaddingView widens a separate padding view to fill the space left over to the screen's right
 * edge. Toolbar add and edit-profile items are forwarded to view-model commands.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;

using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Views.ViewPager;
using Renvevik.App.Core.ViewModels;

using Android.Webkit;
using Android.Content.PM;
using Android.Views.InputMethods;

using Google.Android.Material.AppBar;
using Renvevik.App.Core.Models;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using Renvevik.App.Core.Common;
using MvvmCross.DroidX;
using System.Timers;

namespace Renvevik.App.Droid.Views
{
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.content_frame, AddToBackStack = true)]
    [Register("renvevik.app.droid.views.DashboardView")]
    public class DashboardView : BaseFragment<DashboardViewModel>
    {
        private RelativeLayout EventsLayout;
        private View EventsPaddingView;
        private MvxRecyclerView RecyclerViewEvents;

        protected override int FragmentId => Resource.Layout.dashboard_view;

        public DashboardView() : base()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // This is set before the view is built so the fragment takes part in options-menu
            // callbacks such as OnOptionsItemSelected below.
            HasOptionsMenu = true;

            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var refreshSwipe = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.refreshLayout);
            refreshSwipe.SetColorSchemeResources(Android.Resource.Color.HoloBlueDark,
                    Android.Resource.Color.HoloOrangeDark);

            RecyclerViewEvents = view.FindViewById<MvxRecyclerView>(Resource.Id.RecyclerViewEvents);
            // The list's existing layout manager is reused and only switched to horizontal, so the
            // cast requires the list to already have a LinearLayoutManager.
            LinearLayoutManager btnTypesLayoutManager = (LinearLayoutManager)RecyclerViewEvents.GetLayoutManager();
            btnTypesLayoutManager.Orientation = LinearLayoutManager.Horizontal;
            RecyclerViewEvents.SetLayoutManager(btnTypesLayoutManager);
            var displayEventsAdapter = (MvxRecyclerAdapter)RecyclerViewEvents.Adapter;
            // These locals are captured by the handler below, so they keep their values between
            // ChildViewAdded events.
            int lastItemRight = 0;
            int screenWidth = 0;

            EventsLayout = view.FindViewById<RelativeLayout>(Resource.Id.EventsLayout);
            EventsPaddingView = view.FindViewById<View>(Resource.Id.EventsPaddingView);

            RecyclerViewEvents.ChildViewAdded += (sender, e) => 
            {
                var eventsCount = ViewModel.DisplayEvents.Count;
                var adapterPos = RecyclerViewEvents.GetChildAdapterPosition(e.Child);
                // Position 0 starts a fresh sum, so a list that lays its cards out again from the
                // start does not keep adding to an old total.
                if (adapterPos == 0)
                {
                    lastItemRight = 0;
                }

                screenWidth = Resources.DisplayMetrics.WidthPixels;
                var layout = e.Child.FindViewById<RelativeLayout>(Resource.Id.EventItemLayout);
                var layoutParams = layout.LayoutParameters;
                // For example, on a 1080 px wide screen each card becomes (int)(1080 * 0.35) = 378
                // px.
                layoutParams.Width = (int)(screenWidth * 0.35);

                lastItemRight += layoutParams.Width;

                var margins = (ViewGroup.MarginLayoutParams)layoutParams;
                // The padding view takes the card's height so it lines up with the row of cards.
                EventsPaddingView.LayoutParameters.Height = layoutParams.Height;

                // With 10 px margins on each side, a 378 px card adds 398 to the total, so two
                // cards give 796.
                lastItemRight += margins.LeftMargin + margins.RightMargin;

                // The padding is sized only once the card at the last adapter position has been
                // added and the total covers every card.
                if (adapterPos == eventsCount - 1)
                {
                    AddPaddingView(lastItemRight);
                }
            };

            view.FindViewById<MvxRecyclerView>(Resource.Id.RecyclerViewTimeline);

            (ParentActivity as HomeView).SetFragmentLoaded();

            return view;
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            // The adapter is asked to refresh all items after changes such as rotation, when the
            // screen width that card sizes depend on may differ.
            base.OnConfigurationChanged(newConfig);
            ((MvxRecyclerAdapter)RecyclerViewEvents.Adapter).NotifyDataSetChanged();
        }

        private void AddPaddingView(int lastItemRight)
        {
            int screenWidth = Resources.DisplayMetrics.WidthPixels;
            // This spacing is used only in the test below and is never subtracted from the padding
            // width.
            var cardSpacing = Utility.PxFromDp(this.Context, 19.23f); // 50 / px/dp: 6.25 = 19.23

            // Padding is applied only when the cards plus one spacing fit inside the screen, and
            // otherwise the padding view keeps its current width. For example, a 1080 px screen,
            // 796 px of cards and 60 px of spacing gives 856 < 1080, so the padding is 1080 - 796
            // - left padding (say 40) = 244.
            if (screenWidth > (lastItemRight + cardSpacing))
            {
                var sidePadding = RecyclerViewEvents.PaddingLeft;
                EventsPaddingView.LayoutParameters.Width = screenWidth - lastItemRight - sidePadding;
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_add)
            {
                // Each command gets a null parameter, and base.OnOptionsItemSelected is still
                // called for every item.
                ViewModel.AddCommand.Execute(null);
            }
            else if (item.ItemId == Resource.Id.menu_edit_profile)
            {
                ViewModel.EditProfileCommand.Execute(null);
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
