/*
 * Shows the finance overview in the home content frame: a chart sized to the screen width and a
 * list of finance items. Each row can be swiped left to delete it or long-pressed for a context
 * menu. While a swipe is in progress, a red strip with a delete icon is painted behind the row. A
 * menu choice is mapped back to its item by position in the adapter's ObservableCollection and run
 * by the menu title text. Once the view is built, the parent FinanceView is told that the overview
 * has loaded.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using static AndroidX.RecyclerView.Widget.ItemTouchHelper;
using Android.Widget;
using MvvmCross;
using System.Collections.ObjectModel;

namespace Renvevik.App.Droid.Views
{
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.content_frame, true)]
    [Register("renvevik.app.droid.views.FinanceOverviewView")]
    public class FinanceOverviewView : BaseFragment<FinanceOverviewViewModel>
    {
        /// <summary>
        /// Kept so the context-menu handlers can find the pressed item by its position in this
        /// list's adapter source.
        /// </summary>
        private MvxRecyclerView RecyclerViewItems;

        protected override int FragmentId => Resource.Layout.finance_overview;
        /// <summary>
        /// One Paint is shared with the swipe callback, which sets its colour again on every swipe
        /// draw.
        /// </summary>
        private Paint paint;

        public FinanceOverviewView()
        {
            paint = new Paint();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            var view = base.OnCreateView(inflater, container, savedInstanceState);

            ViewModel.ChartIntervalLengthBottom = 1;
            // Widths below 400 px use size 6 and widths below 1200 px use size 8. At 1200 px or
            // more the view model's size is left unchanged. For example, 1080 px gives 8.
            if (Resources.DisplayMetrics.WidthPixels < 400)
            {
                ViewModel.ChartFontSize = 6;
            }
            else if (Resources.DisplayMetrics.WidthPixels < 1200)
            {
                ViewModel.ChartFontSize = 8;
            }

            MvxSwipeRefreshLayout swipeRefreshLayout = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swiperefreshlayout);
            swipeRefreshLayout.SetColorSchemeResources(Android.Resource.Color.HoloBlueLight, Android.Resource.Color.HoloRedLight);

            // A plot model that is already bound to a plot view is discarded, and the chart is
            // rebuilt for the current user so the new layout gets a fresh model.
            if (ViewModel.PlotModel?.PlotView != null)
            {
                ViewModel.PlotModel = null;
                ViewModel.LoadChart(UserProfile.Instance.User);
            }

            RecyclerViewItems = view.FindViewById<MvxRecyclerView>(Resource.Id.lview);
            RecyclerViewItems.HasFixedSize = true;

            InitSwipe(RecyclerViewItems);
            // Each added row is made long-clickable so that long presses reach the context menu
            // registered next.
            RecyclerViewItems.ChildViewAdded += RecyclerViewItems_ChildViewAdded;
            RegisterForContextMenu(RecyclerViewItems);

            ((FinanceView)ParentFragment).SetOverviewLoaded();

            return view;
        }

        private void RecyclerViewItems_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            MvxRecyclerView recyclerView = (MvxRecyclerView)sender;
            MvxRecyclerViewHolder holder = (MvxRecyclerViewHolder)recyclerView.FindContainingViewHolder(e.Child);

            holder.ItemView.LongClickable = true;
            holder.ItemView.LongClick += (clickSender, clickEvent) =>
            {
                // Leaving Handled false lets the long click go on to the registered context menu
                // instead of stopping here.
                clickEvent.Handled = false;
            };
        }

        public override void OnCreateContextMenu(IContextMenu menu, View vValue, IContextMenuContextMenuInfo menuInfo)
        {
            // The menu info must be a CustomRecyclerView.RecyclerContextMenuInfo, and its position
            // indexes the adapter's ItemsSource, which must be an ObservableCollection of item
            // view models.
            CustomRecyclerView.RecyclerContextMenuInfo info = (CustomRecyclerView.RecyclerContextMenuInfo)menuInfo;

            FinanceItemViewModel itemViewModel = ((ObservableCollection<FinanceItemViewModel>)RecyclerViewItems.Adapter.ItemsSource)[info.position];

            menu.SetHeaderTitle($"{itemViewModel.ItemType} Options");

            // Income items get Edit and Delete. Every other type also gets View, placed first.
            if (itemViewModel.ItemType == FinanceItemType.Income)
            {
                menu.Add(0, vValue.Id, 1, "Edit");
                menu.Add(0, vValue.Id, 2, "Delete");
            }
            else
            {
                menu.Add(0, vValue.Id, 1, "View");
                menu.Add(0, vValue.Id, 2, "Edit");
                menu.Add(0, vValue.Id, 3, "Delete");
            }

            base.OnCreateContextMenu(menu, vValue, menuInfo);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // Context-item selections are offered to fragments in turn. A fragment the user cannot
            // see returns false so the selection passes on.
            if (!UserVisibleHint)
                return false;

            var info = (CustomRecyclerView.RecyclerContextMenuInfo)item.MenuInfo;
            FinanceItemViewModel itemViewModel = ((ObservableCollection<FinanceItemViewModel>)RecyclerViewItems.Adapter.ItemsSource)[info.position];

            // Dispatch is by title text, so these strings must match the ones added in
            // OnCreateContextMenu. An unmatched title still returns true.
            string title = item.TitleFormatted.ToString();

            // View goes through the screen's command with the item, while Edit and Delete use the
            // item's own commands.
            if (title == "View")
                ViewModel.ViewItemCommand.Execute(itemViewModel);

            else if (title == "Edit")
                itemViewModel.EditCommand.Execute(null);

            else if (title == "Delete")
                itemViewModel.DeleteCommand.Execute(itemViewModel);


            return true;
        }

        private void InitSwipe(MvxRecyclerView recyclerView)
        {
            // Zero drag directions and a left-only swipe direction.
            ItemTouchHelper itemTouchHelper = new ItemTouchHelper(new RecyclerFinanceItemTouchHelper(0, ItemTouchHelper.Left, paint, Resources));
            itemTouchHelper.AttachToRecyclerView(recyclerView);
        }


        /// <summary>
        /// Blocks reordering, deletes an item on a left swipe, and paints the delete background
        /// while a swipe is in progress.
        /// </summary>
        class RecyclerFinanceItemTouchHelper : ItemTouchHelper.SimpleCallback
        {
            Paint paint;
            Resources resources;

            public RecyclerFinanceItemTouchHelper(int dragDirs, int swipeDirs, Paint paint, Resources resources) : base(dragDirs, swipeDirs)
            {
                this.paint = paint;
                this.resources = resources;
            }

            public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
            {
                // Returning false refuses every move. Drag is also off because the drag directions
                // are zero.
                return false;
            }

            public override int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                FinanceItemViewModel itemViewModel = (FinanceItemViewModel)(((MvxRecyclerViewHolder)viewHolder).DataContext);
                return base.GetSwipeDirs(recyclerView, viewHolder);
            }

            public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
            {
                FinanceItemViewModel itemViewModel = (FinanceItemViewModel)(((MvxRecyclerViewHolder)viewHolder).DataContext);

                // Only a left swipe runs the item's delete command.
                if (direction == Left)
                    itemViewModel.DeleteCommand.Execute(itemViewModel);
            }
            public override void OnChildDraw(Canvas canvas, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
                if (actionState == ItemTouchHelper.ActionStateSwipe)
                {
                    Bitmap icon;

                    View itemView = viewHolder.ItemView;
                    // The icon is a square whose side is a third of the row height. For a 150 px
                    // row whose right edge is at 1080, the side is 50, so the icon spans x 980 to
                    // 1030 and y Top+50 to Top+100, centred vertically.
                    float height = ((float)itemView.Bottom - (float)itemView.Top) / 3;

                    paint.Color = Android.Graphics.Color.ParseColor("#D32F2F");

                    // dX is negative on a left swipe, so the red strip reaches back from the row's
                    // right edge by the swiped distance and grows as the row slides.
                    RectF background = new RectF(itemView.Right + dX, itemView.Top, itemView.Right, itemView.Bottom);
                    canvas.DrawRect(background, paint);
                    // The icon bitmap is decoded from resources on each draw call during the
                    // swipe.
                    icon = BitmapFactory.DecodeResource(resources, Resource.Drawable.ic_delete_black);
                    RectF icon_dest = new RectF((float)itemView.Right - 2 * height, (float)itemView.Top + height, (float)itemView.Right - height, (float)itemView.Bottom - height);
                    canvas.DrawBitmap(icon, null, icon_dest, paint);
                }

                // The base call moves the row by dX for every action state, including non-swipe
                // states.
                base.OnChildDraw(canvas, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }

        }
    }
}
