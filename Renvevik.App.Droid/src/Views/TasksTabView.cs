/*
 * Shows a bound, swipe-refreshable list of tasks and lets the user act on each task through a
 * long-press context menu or by swiping a row. Swiping right marks a pending task completed and
 * swiping left deletes it, with a coloured background and icon drawn under the moving row. When a
 * task's status changes, the row's title is struck through or un-struck one character at a time on
 * timer threads, and the list is reloaded half a second later. Commands on the fragment's view
 * model and on each TaskViewModel do the actual work, and filter changes are passed on to the
 * parent TasksView.
 */
using Acr.UserDialogs;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Tabs;
using Java.Lang;
using Microcharts;
using Microcharts.Droid;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.ViewModels;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Platforms.Android.Views.Base;
using Xamarin.Essentials;
using AlertDialog = Android.App.AlertDialog;

namespace Renvevik.App.Droid.Views
{
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.content_frame, true, AddToBackStack = true)]
    [Register("renvevik.app.droid.views.TasksTabView")]
    public class TasksTabView : BaseFragment<TasksTabViewModel>
    {
        /// <summary>
        /// Shared with the swipe callback, which sets its colour before drawing each swipe
        /// background and icon.
        /// </summary>
        private Paint Paint;
        /// <summary>
        /// Kept so the context menu handlers can read the bound task list through its adapter.
        /// </summary>
        private MvxRecyclerView RecyclerViewTasks;
        protected override int FragmentId => Resource.Layout.TasksTabView;

        public TasksTabView()
        {
            Paint = new Paint();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Opts this fragment into options-menu callbacks before the base class inflates the
            // layout.
            HasOptionsMenu = true;

            var view = base.OnCreateView(inflater, container, savedInstanceState);

            MvxSwipeRefreshLayout swipeRefreshLayout = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swipeRefresh);
            swipeRefreshLayout.SetColorSchemeResources(Android.Resource.Color.HoloBlueDark, Android.Resource.Color.HoloOrangeDark);

            RecyclerViewTasks = view.FindViewById<MvxRecyclerView>(Resource.Id.RecyclerView_Tasks);
            RecyclerViewTasks.HasFixedSize = true;

            // Swipe handling, the child-added hook and the context menu all act on the same list;
            // the menu opens on the long press that each row's handler leaves unhandled.
            InitSwipe(RecyclerViewTasks);
            RecyclerViewTasks.ChildViewAdded += RecyclerView_ChildViewAdded;

            RegisterForContextMenu(RecyclerViewTasks);

            // This fragment must be hosted as a child of TasksView, or the cast throws; the view
            // model calls FilterSelected so the parent can update its filter icon.
            TasksView tasksView = (TasksView)ParentFragment;
            
            ViewModel.FilterSelected = new Action(() => { tasksView.UpdateFilterIcon(ViewModel.DefaultFilterSelected); });
           
            return view;
        }
        public override void OnCreateContextMenu(IContextMenu menu, View vValue, IContextMenuContextMenuInfo menuInfo)
        {
            menu.SetHeaderTitle("Task Options");

            // CustomRecyclerView supplies the adapter position of the long-pressed row, which
            // indexes the bound TaskViewModel list.
            CustomRecyclerView.RecyclerContextMenuInfo selected = (CustomRecyclerView.RecyclerContextMenuInfo)menuInfo;

            TaskViewModel item = ((IList<TaskViewModel>)RecyclerViewTasks.Adapter.ItemsSource)[selected.position];


            // The order argument sets display order, so a pending task's menu reads View, Clone,
            // Edit, Delete, Mark as completed even though Edit is added after Delete.
            menu.Add(0, vValue.Id, 1, "View");
            menu.Add(0, vValue.Id, 2, "Clone");
            menu.Add(0, vValue.Id, 4, "Delete");

            if (item.Status == Core.Common.Enums.TaskStatus.Pending)
            {
                menu.Add(0, vValue.Id, 3, "Edit");
                menu.Add(0, vValue.Id, 5, "Mark as completed");
            }
            else
            {
                menu.Add(0, vValue.Id, 5, "Mark as pending");
            }

            base.OnCreateContextMenu(menu, vValue, menuInfo);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // Context item selections are offered to each fragment until one returns true, so a
            // tab that is not visible declines and leaves the event to the visible one.
            if(!this.UserVisibleHint)
            {
                return false;
            }

            CustomRecyclerView.RecyclerContextMenuInfo itemIndex = (CustomRecyclerView.RecyclerContextMenuInfo)item.MenuInfo;
          
            TaskViewModel task = ((IList<TaskViewModel>)RecyclerViewTasks.Adapter.ItemsSource)[itemIndex.position];

            // Actions are chosen by menu title, so these strings must match the titles added in
            // OnCreateContextMenu exactly.
            string name = item.TitleFormatted.ToString();
          
            if (name == "View")
            {
                ViewModel.ViewTaskCommand.Execute(task);
            }
            else if(name == "Clone")
            {
                ViewModel.CloneTaskCommand.Execute(task);
            }
            else if(name == "Edit")
            {
                ViewModel.EditTaskCommand.Execute(task);
            }
            else if(name == "Delete")
            {              
                task.DeleteCommand.Execute(task);               
            }
            else if(name == "Mark as completed")
            {
                // The status is set on the task before the optional command runs; a null command
                // leaves only the local change.
                task.Status = Core.Common.Enums.TaskStatus.Completed;

                task.StatusUpdatedCommand?.Execute(task);
            }
            else if(name == "Mark as pending")
            {
                task.Status = Core.Common.Enums.TaskStatus.Pending;
                
                task.StatusUpdatedCommand?.Execute(task);
            }

            return true;
        }

        private void RecyclerView_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            // Runs whenever a row view is attached, so the title styling below follows the data of
            // the task now bound to that row.
            MvxRecyclerViewHolder viewHolder = (MvxRecyclerViewHolder)((MvxRecyclerView)sender).FindContainingViewHolder(e.Child);

            viewHolder.ItemView.LongClickable = true;
            viewHolder.ItemView.LongClick += (clickSender, clickEvent) =>
            {
                // Leaving the long click unhandled lets it go on to open the context menu
                // registered for the list.
                clickEvent.Handled = false;
            };

            if (viewHolder.DataContext != null)
            {
                TaskViewModel viewModel = (TaskViewModel)viewHolder.DataContext;
                StyledTextView textView = viewHolder.ItemView.FindViewById<StyledTextView>(Resource.Id.Textview_Title);

                // Completed tasks get a strike over the whole title; pending ones get a plain
                // span, which clears a strike left from a reused row.
                if (viewModel.Status == Core.Common.Enums.TaskStatus.Completed)
                {
                    SpannableString spanString = new SpannableString(textView.Text);
                    spanString.SetSpan(new StrikethroughSpan(), 0, textView.Text.Length, SpanTypes.ExclusiveExclusive);
                    textView.TextFormatted = spanString;
                }
                else
                {
                    SpannableString spanString = new SpannableString(textView.Text);
                    textView.TextFormatted = spanString;
                }


                // Set on every bind, so the animation targets the text view currently showing this
                // task; the new status picks the direction, with pending meaning the strike is
                // removed.
                viewModel.StatusUpdateCompleteAction = new Action(() => 
                {
                    if(viewModel.Status == Core.Common.Enums.TaskStatus.Pending)
                    {
                        AnimateStrikeThroughRemove(textView, viewModel);
                    }
                    else
                    {
                        AnimateStrikeThrough(textView, viewModel);
                    }
                });
            }
 
        }

        private void AnimateStrikeThrough(TextView textView, TaskViewModel viewModel)
        {
            // Spreads the strike over 75 ms in total: a 15-character title gives a 5 ms timer
            // interval and one more character per tick.
            double totalTime = 75d;
            int totalSpan = textView.Text.Length;
            double timeDelta = totalTime / totalSpan;

            // System.Timers.Timer raises Elapsed on thread-pool threads, so each span update is
            // posted to the UI thread.
            Timer timer = new Timer(timeDelta);

            SpannableString span = new SpannableString(textView.Text);
            StrikethroughSpan strikethroughSpan = new StrikethroughSpan();
            int animatedLength = 0;

            timer.Elapsed += (sender, e) =>
            {
                // Interlocked gives each tick its own length even if ticks overlap; for 15
                // characters, ticks 1 to 15 extend the strike and tick 16 stops the timer.
                int length = System.Threading.Interlocked.Increment(ref animatedLength);
                if (length <= totalSpan)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        // Setting the same span object again moves it to the new range instead of
                        // adding a second strike.
                        span.SetSpan(strikethroughSpan, 0, length, SpanTypes.ExclusiveExclusive);
                        textView.TextFormatted = span;
                    });
                }
                else
                {
                    timer.Stop();

                    // The list is reloaded 500 ms after the animation ends, on a background task.
                    Task refreshTask = new Task(async () => 
                    { 
                        await Task.Delay(500);

                        ViewModel.RefreshTasks.Execute();
                    });

                    refreshTask.Start();
                }
            };

            timer.Start();
        }

        private void AnimateStrikeThroughRemove(TextView textView, TaskViewModel viewModel)
        {
            double totalTime = 75d;
            int totalSpan = textView.Text.Length;
            double timeDelta = totalTime / totalSpan;

            Timer timer = new Timer(timeDelta);

            SpannableString span = new SpannableString(textView.Text);
            StrikethroughSpan strikethroughSpan = new StrikethroughSpan();
            // Starts with the whole title struck and shortens the span by one character per tick
            // until it covers nothing, then reloads the list the same way as AnimateStrikeThrough.
            int animatedLength = totalSpan;

            timer.Elapsed += (sender, e) =>
            {
                if (animatedLength > 0)
                {
                    animatedLength--;

                    Activity.RunOnUiThread(() =>
                    {
                        span.SetSpan(strikethroughSpan, 0, animatedLength, SpanTypes.ExclusiveExclusive);
                        textView.TextFormatted = span;
                    });
                }
                else
                {
                    timer.Stop();

                    Task refreshTask = new Task(async () =>
                    {
                        await Task.Delay(500);

                        ViewModel.RefreshTasks.Execute();
                    });

                    refreshTask.Start();
                }
            };

            timer.Start();
        }

        private void InitSwipe(MvxRecyclerView recyclerView)
        {
            // No drag directions and left and right swipes; the callback draws with this
            // fragment's Paint and Resources.
            ItemTouchHelper helper = new ItemTouchHelper(new RecyclerTasksItemTouchHelper
                (0, ItemTouchHelper.Left | ItemTouchHelper.Right, Paint, Resources));
            helper.AttachToRecyclerView(recyclerView);
        }

        private class RecyclerTasksItemTouchHelper : ItemTouchHelper.SimpleCallback
        {
            private Paint Paint;

            private Resources Resources;

            public RecyclerTasksItemTouchHelper(int dragDirs, int swipeDirs, Paint paint, Resources resources) : base(dragDirs, swipeDirs)
            {
                Paint = paint;
                Resources = resources;
            }

            public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
            {
                // Reordering by drag is not supported, so no move is accepted.
                return false;
            }

            public override int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                TaskViewModel viewModel = (TaskViewModel)((MvxRecyclerViewHolder)viewHolder).DataContext;
                if (viewModel.Status == Core.Common.Enums.TaskStatus.Completed)
                {
                    // 4 is ItemTouchHelper.Left, so completed tasks can only be swiped left to
                    // delete; pending tasks keep both directions given at construction.
                    return 4;
                }

                return base.GetSwipeDirs(recyclerView, viewHolder);
            }

            public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
            {
                // Captured for the NotifyItemChanged call that redraws this row after a right
                // swipe.
                int position = viewHolder.AdapterPosition;
                TaskViewModel viewModel = (TaskViewModel)((MvxRecyclerViewHolder)viewHolder).DataContext;

                // A left swipe deletes; any other direction, which here can only be right, marks
                // the task completed.
                if (direction == 4)
                {
                    viewModel.DeleteCommand.Execute(viewModel);
                }
                else
                {
                    // After the status update, the adapter is told the row changed so it is
                    // rebound and shown back in place with its new status.
                    viewModel.Status = Core.Common.Enums.TaskStatus.Completed;
                    viewModel.StatusUpdatedCommand?.Execute(viewModel);
                    ((MvxRecyclerAdapter)((MvxRecyclerView)viewHolder.ItemView.Parent).Adapter).NotifyItemChanged(position);
                }
            }

            public override void OnChildDraw(Canvas canvas, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
                if (actionState == ItemTouchHelper.ActionStateSwipe)
                {
                    View itemView = viewHolder.ItemView;
                    // The icon is a square one third of the row height, inset one third from the
                    // top, bottom and swiped edge: for a 90 px row it spans 30 to 60 px from that
                    // edge and from the top.
                    float height = itemView.Bottom - itemView.Top;

                    float width = height / 3;

                    // dX is the row's horizontal offset, positive while moving right, so the
                    // background fills the strip uncovered between the row's start edge and dX.
                    if (dX > 0)
                    {
                        Paint.Color = Color.ParseColor("#388E3C");
                        RectF background = new RectF(itemView.Left, itemView.Top, dX, itemView.Bottom);
                        canvas.DrawRect(background, Paint);
                        Bitmap icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.icon_complete);
                        RectF iconDestination = new RectF(itemView.Left + width, itemView.Top + width, itemView.Left + 2 * width, itemView.Bottom - width);
                        
                        canvas.DrawBitmap(icon, null, iconDestination, Paint);
                    }
                    else //Swiping left
                    {
                        Paint.Color = Color.ParseColor("#D32F2F");
                        // dX is negative here, so Right + dX is where the row's right edge now
                        // sits, and the strip behind it is filled.
                        RectF background = new RectF(itemView.Right + dX, itemView.Top, itemView.Right, itemView.Bottom);
                        canvas.DrawRect(background, Paint);
                        Bitmap icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.icons_delete);
                        RectF iconDestination = new RectF(itemView.Right - 2 * width, itemView.Top + width, itemView.Right - width, itemView.Bottom - width);

                        canvas.DrawBitmap(icon, null, iconDestination, Paint);
                    }
                }
                // The base call moves the row itself, after the background and icon have been
                // drawn beneath it.
                base.OnChildDraw(canvas, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }
        }
    }
}
