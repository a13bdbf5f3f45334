/*
 * Shows the goals tab in the home content frame with a pull-to-refresh list of goals. As each row
 * is added, the fragment measures the row's layout and places the goal chart view, the pie image,
 * the arrow and a spacer by hand. The spacer's height comes from a helper that measures the gap a
 * one-line TextView adds above its font size. The row's layout is then requested again so the new
 * margins apply.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MvvmCross.Converters;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using Renvevik.App.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Renvevik.App.Droid.Views
{
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.content_frame, true)]
    [Register("renvevik.app.droid.views.GoalsTabView")]
    public class GoalsTabView : BaseFragment<GoalsTabViewModel>
    {
        protected override int FragmentId => Resource.Layout.goal_tab_view;

        public GoalsTabView()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            var view = base.OnCreateView(inflater, container, savedInstanceState);

            MvxSwipeRefreshLayout swipeRefreshLayout = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swiperefreshlayout);
            swipeRefreshLayout.SetColorSchemeResources(Android.Resource.Color.HoloBlueLight, Android.Resource.Color.HoloRedLight);

            MvxRecyclerView recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.lview);
            recyclerView.ChildViewAdded += RecyclerView_ChildViewAdded;

            return view;
        }

        private void RecyclerView_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            MvxRecyclerView recyclerView = (MvxRecyclerView)sender;
            MvxRecyclerViewHolder holder = (MvxRecyclerViewHolder)recyclerView.FindContainingViewHolder(e.Child);

            // A row that has no data context yet is left unadjusted.
            if (holder.DataContext != null)
            {
                GoalViewModel itemViewModel = (GoalViewModel)(holder.DataContext);

                AndroidX.PercentLayout.Widget.PercentRelativeLayout rl = holder.ItemView.FindViewById<AndroidX.PercentLayout.Widget.PercentRelativeLayout>(Resource.Id.selectableLayout);
                // Measure(0, 0) passes unspecified measure specs, so the layout and its children
                // report their natural sizes.
                rl.Measure(0, 0);
                int layoutHeight = rl.MeasuredHeight;

                AndroidX.PercentLayout.Widget.PercentRelativeLayout.LayoutParams progressBarLP = (AndroidX.PercentLayout.Widget.PercentRelativeLayout.LayoutParams)holder.ItemView.FindViewById<View>(Resource.Id.goalPieChart).LayoutParameters;
                // The goalPieChart view starts at 60% of the row height. For example, a 200 px row
                // gives a top margin of 120.
                progressBarLP.TopMargin = (int)(layoutHeight * 0.6);

                ImageView pieChart = holder.ItemView.FindViewById<ImageView>(Resource.Id.pieChartImg);
                int pieChartHeight = pieChart.MeasuredHeight;
                AndroidX.PercentLayout.Widget.PercentRelativeLayout.LayoutParams pieChartLP = (AndroidX.PercentLayout.Widget.PercentRelativeLayout.LayoutParams)pieChart.LayoutParameters;
                // Centres the pie image in the band above that view. A margin of 120 and an image
                // height of 80 give (120 - 80) / 2 = 20.
                pieChartLP.TopMargin = (progressBarLP.TopMargin - pieChartHeight) / 2;

                ImageView pieChartArrow = holder.ItemView.FindViewById<ImageView>(Resource.Id.pieChartArrow);
                int arrowHeight = pieChartArrow.MeasuredHeight;
                AndroidX.PercentLayout.Widget.PercentRelativeLayout.LayoutParams arrowLp = (AndroidX.PercentLayout.Widget.PercentRelativeLayout.LayoutParams)pieChartArrow.LayoutParameters;
                // Centres the arrow in the band below the 60% line. A 200 px row, a margin of 120
                // and an arrow height of 40 give (200 - 120 - 40) / 2 = 20.
                arrowLp.TopMargin = (layoutHeight - progressBarLP.TopMargin - arrowHeight) / 2;

                StyledTextView truckType = holder.ItemView.FindViewById<StyledTextView>(Resource.Id.truckType);
                // The spacer gets the text's measured height minus the extra padding that
                // GetTextPadding finds for its typeface and size.
                int textHeight = truckType.MeasuredHeight - GetTextPadding(truckType);
                View spacerView = holder.ItemView.FindViewById<View>(Resource.Id.spacerView);
                spacerView.LayoutParameters.Height = textHeight;

                //Forcing the layout after adjusting the heights programatically to avoid whole page redraws causing the flicker
                rl.RequestLayout();
            }
        }

        /// <summary>
        /// Measures a throwaway one-line TextView with the same typeface and text size. It returns
        /// how far that view's height exceeds the text size, truncated to an int, or 0 when it does
        /// not exceed it. For example, a size of 42 and a height of 57 give 15.
        /// </summary>
        private int GetTextPadding(TextView textView)
        {
            int imageHeight = 0;
            float textSize = textView.TextSize;

            TextView fakeText = new TextView(Context)
            {
                Typeface = textView.Typeface
            };
            // TextSize is reported in pixels, so the copy sets its size in Px to match.
            fakeText.SetTextSize(Android.Util.ComplexUnitType.Px, textSize);
            fakeText.SetLines(1);
            fakeText.Measure(0, 0);
            int textHeight = fakeText.MeasuredHeight;

            if (textHeight - textSize > 0)
            {
                imageHeight = (int)(textHeight - textSize);
            }

            return imageHeight;
        }
    }
}
