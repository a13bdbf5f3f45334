/*
 * Shows a list of tasks, bound to a collection and commands supplied by the owner, with swipe
 * actions and a long-press context menu. Swiping right marks a task completed and swiping left
 * deletes it. Menu choices run the supplied view, clone and edit commands, or the task's own
 * delete and status commands. When a task reports that its status update finished, its row draws
 * or removes a strikethrough letter by letter, then runs the refresh command after half a second.
 * One Paint object is created here and passed to the swipe callback, which uses it to draw row
 * backgrounds.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using AndroidX.Fragment.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.OS;
using Android.Widget;
using Android.Text.Style;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.DroidX.RecyclerView;
using Renvevik.App.Core.Common;
using System.Timers;
using TaskStatus = Renvevik.App.Core.Common.Enums.TaskStatus;

namespace Renvevik.App.Droid.Fragments
{
    public class TasksTableFragment : Fragment
    {
        private Context _Context;
        /// <summary>
        /// Shared with the swipe callback, which sets its colour again on every frame it draws.
        /// </summary>
        private Paint Paint;

        /// <summary>
        /// The same collection is given to the binding context and to ItemsSource; the context menu
        /// handlers index the adapter's ItemsSource as this type.
        /// </summary>
        private ObservableCollection<TaskViewModel> Tasks;
        private ICommand ViewTaskCommand;
        private ICommand RefreshTasksCommand;
        private ICommand CloneTaskCommand;
        private ICommand EditTaskCommand;

        public CustomRecyclerView RecyclerViewTasks { get; private set; }

        public TasksTableFragment(Context context, ObservableCollection<TaskViewModel> tasks, ICommand viewTaskCommand, ICommand refreshTasksCommand, ICommand cloneTaskCommand, ICommand editTaskCommand)
        {
            _Context = context;
            Paint = new Paint();

            Tasks = tasks;
            ViewTaskCommand = viewTaskCommand;
            RefreshTasksCommand = refreshTasksCommand;
            CloneTaskCommand = cloneTaskCommand;
            EditTaskCommand = editTaskCommand;
        }

        /// <summary>
        /// Sets the adapter before ItemsSource and the item template, so the custom adapter is the
        /// one that receives them.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.fragment_recyclerview, null);

            RecyclerViewTasks = view.FindViewById<CustomRecyclerView>(Resource.Id.recyclerView);

            var holder = new CustomMvxLayoutInflaterHolder(inflater);
            RecyclerViewTasks.Adapter = new CustomRecyclerViewAdapter(new CustomBindingContext(_Context, holder, Tasks));

            RecyclerViewTasks.HasFixedSize = true;

            // The swipe helper is attached here; the swipe directions each row allows are decided
            // per row by the callback.
            InitSwipe(RecyclerViewTasks);
            // Runs each time a row view is added to the list and styles it from its bound task.
            RecyclerViewTasks.ChildViewAdded += RecyclerViewTasks_ChildViewAdded;

            RecyclerViewTasks.ItemsSource = Tasks;
            RecyclerViewTasks.ItemTemplateId = Resource.Layout.tasktableview_item;
            // A plain tap on a row runs the view command for that row's item.
            RecyclerViewTasks.ItemClick = ViewTaskCommand;

            // Long-pressing the list raises OnCreateContextMenu; the menu info is expected to be
            // CustomRecyclerView's RecyclerContextMenuInfo, which both menu handlers cast to.
            RegisterForContextMenu(RecyclerViewTasks);

            return view;
        }

        /// <summary>
        /// Every entry shares group 0 and the item id, so entries are told apart by their title,
        /// and these titles must match the switch labels in OnContextItemSelected. The order
        /// argument sorts them: a pending task shows View, Clone, Edit, Delete, Mark as completed;
        /// a completed one shows View, Clone, Delete, Mark as pending.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            var item = menu.GetType();
            int viewId = v.Id;

            menu.SetHeaderTitle("Task Options");

            CustomRecyclerView.RecyclerContextMenuInfo info = (CustomRecyclerView.RecyclerContextMenuInfo)menuInfo;

            // The menu position indexes the adapter's current items, so it refers to the task that
            // was long-pressed.
            TaskViewModel task = ((ObservableCollection<TaskViewModel>)RecyclerViewTasks.Adapter.ItemsSource)[info.position];

            menu.Add(0, viewId, 1, "View");
            menu.Add(0, viewId, 2, "Clone");
            menu.Add(0, viewId, 4, "Delete");

            if (task.Status == TaskStatus.Pending)
            {
                menu.Add(0, viewId, 3, "Edit");
                menu.Add(0, viewId, 5, "Mark as completed");
            }
            else
            {
                menu.Add(0, viewId, 5, "Mark as pending");
            }

        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // Android offers the selection to each fragment in turn until one returns true, and
            // returning false here when this fragment is not visible lets another fragment take
            // it.
            if (!UserVisibleHint)
            {
                return false;
            }

            CustomRecyclerView.RecyclerContextMenuInfo info = (CustomRecyclerView.RecyclerContextMenuInfo)item.MenuInfo;
            TaskViewModel task = ((ObservableCollection<TaskViewModel>)RecyclerViewTasks.Adapter.ItemsSource)[info.position];

            int itemId = item.ItemId;
            // Items share one id, so the title text chooses the action.
            string actionText = item.TitleFormatted.ToString();
            switch (actionText)
            {
                case "View":
                    ViewTaskCommand.Execute(task);
                    break;
                case "Clone":
                    CloneTaskCommand.Execute(task);
                    break;
                case "Edit":
                    EditTaskCommand.Execute(task);
                    break;
                case "Delete":
                    task.DeleteCommand.Execute(task);
                    break;
                case "Mark as completed":
                    // The status is changed before the command runs, so the command sees the new
                    // value; the row animation starts when the task calls its
                    // StatusUpdateCompleteAction.
                    task.Status = TaskStatus.Completed;
                    task.StatusUpdatedCommand?.Execute(task);
                    break;
                case "Mark as pending":
                    task.Status = TaskStatus.Pending;
                    task.StatusUpdatedCommand?.Execute(task);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Row views are added again as they are recycled, so the styling and the status callback
        /// are applied to whichever task is bound to the row at that point.
        /// </summary>
        private void RecyclerViewTasks_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            var holder = (MvvmCross.DroidX.RecyclerView.MvxRecyclerViewHolder)((MvxRecyclerView)sender).FindContainingViewHolder(e.Child);
            holder.ItemView.LongClickable = true;
            holder.ItemView.LongClick += delegate (object clickSender, View.LongClickEventArgs clickEvent)
            {
                // The long click is left unhandled so the registered context menu still opens.
                clickEvent.Handled = false;
            };

            // A row may have no bound task yet; in that case it is left unstyled.
            if (holder.DataContext != null)
            {
                TaskViewModel viewModel = (TaskViewModel)holder.DataContext;
                StyledTextView textView = holder.ItemView.FindViewById<StyledTextView>(Resource.Id.image);

                if (viewModel.Status == TaskStatus.Completed)
                {
                    var completedText = new SpannableString(textView.Text);
                    completedText.SetSpan(new StrikethroughSpan(), 0, textView.Text.Length, SpanTypes.ExclusiveExclusive);
                    textView.TextFormatted = completedText;
                }
                else
                {
                    // A new span-free copy of the text removes any strikethrough left on a
                    // recycled row.
                    var pendingText = new SpannableString(textView.Text);
                    textView.TextFormatted = pendingText;
                }

                // This is replaced each time a row is bound, so the row view most recently bound
                // to the task runs the animation. Pending removes the strikethrough and any other
                // status draws it.
                viewModel.StatusUpdateCompleteAction = () =>
                {
                    if (viewModel.Status == TaskStatus.Pending)
                    {
                        AnimateStrikeThroughRemove(textView, viewModel);
                    }
                    else
                    {
                        AnimateStrikeThrough(textView, viewModel);
                    }
                };
            }
        }

        /// <summary>
        /// Grows the strikethrough by one character per tick over about 75 ms in total. Example: a
        /// 15-character title ticks every 5 ms and strikes 1 to 15 characters; on the next tick the
        /// timer stops and the refresh is scheduled.
        /// </summary>
        private void AnimateStrikeThrough(TextView textView, TaskViewModel viewModel)
        {
            double animDuration = 75d;
            int textLength = textView.Text.Length;

            // An empty title is treated as one character, since Timer rejects an infinite interval.
            double interval = animDuration / Math.Max(textLength, 1);

            System.Timers.Timer aTimer = new System.Timers.Timer(interval);

            var span = new SpannableString(textView.Text);
            var strikethroughSpan = new StrikethroughSpan();

            int animatedLength = 0;

            // Hook up the Elapsed event for the timer. 
            aTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
            {
                if (animatedLength < textLength)
                {
                    animatedLength++;
                    // Timer events arrive on a worker thread, so the text view is updated on the
                    // UI thread.
                    Activity.RunOnUiThread(() =>
                    {
                        span.SetSpan(strikethroughSpan, 0, animatedLength, SpanTypes.ExclusiveExclusive);
                        textView.TextFormatted = span;
                    });
                }
                else
                {
                    aTimer.Stop();
                    // Runs on a background task: it waits 500 ms after the animation and then runs
                    // the refresh command once.
                    Task t = new Task(async () =>
                    {
                        await Task.Delay(500);
                        RefreshTasksCommand.Execute(null);
                    });

                    t.Start();
                }
            };

            aTimer.Start();
        }

        /// <summary>
        /// Mirrors AnimateStrikeThrough but starts fully struck and shrinks the span. Example: a
        /// 4-character title ticks every 18.75 ms with spans of 3, 2, 1 and 0 characters, then
        /// stops and schedules the refresh.
        /// </summary>
        private void AnimateStrikeThroughRemove(TextView textView, TaskViewModel viewModel)
        {
            double animDuration = 75d;
            int textLength = textView.Text.Length;

            // Same guard against an empty title as in AnimateStrikeThrough.
            double interval = animDuration / Math.Max(textLength, 1);

            System.Timers.Timer aTimer = new System.Timers.Timer(interval);

            var span = new SpannableString(textView.Text);
            var strikethroughSpan = new StrikethroughSpan();

            int animatedLength = textLength;

            // Hook up the Elapsed event for the timer. 
            aTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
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
                    aTimer.Stop();
                    Task t = new Task(async () =>
                    {
                        await Task.Delay(500);
                        RefreshTasksCommand.Execute(null);
                    });

                    t.Start();
                }
            };

            aTimer.Start();
        }

        /// <summary>
        /// Drag directions are 0, which turns dragging off; both swipe directions are enabled, and
        /// GetSwipeDirs narrows them for each row.
        /// </summary>
        private void InitSwipe(MvxRecyclerView recyclerView)
        {
            Resources resources = _Context.Resources;
            ItemTouchHelper itemTouchHelper = new ItemTouchHelper(new RecyclerTasksItemTouchHelper(0, ItemTouchHelper.Right | ItemTouchHelper.Left, Paint, resources));
            itemTouchHelper.AttachToRecyclerView(recyclerView);
        }

        public class RecyclerContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public int position;
            public long id;

            public RecyclerContextMenuInfo(int position, long id)
            {
                this.position = position;
                this.id = id;
            }
        }

        /// <summary>
        /// Swipe callback for task rows: a right swipe completes the task and a left swipe deletes
        /// it. While a row is being swiped, it paints a green or red background with an icon behind
        /// the row.
        /// </summary>
        private class RecyclerTasksItemTouchHelper : ItemTouchHelper.SimpleCallback
        {
            Paint Paint;
            Resources Resources;

            public RecyclerTasksItemTouchHelper(int dragDirs, int swipeDirs, Paint paint, Resources resources) : base(dragDirs, swipeDirs)
            {
                this.Paint = paint;
                this.Resources = resources;
            }

            public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
            {
                // Rows are never reordered.
                return false;
            }

            public override int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                TaskViewModel viewModel = (TaskViewModel)((MvxRecyclerViewHolder)viewHolder).DataContext;

                // A completed task can only be swiped left, which deletes it.
                if (viewModel.Status == TaskStatus.Completed)
                {
                    return ItemTouchHelper.Left;
                }

                return base.GetSwipeDirs(recyclerView, viewHolder);
            }

            public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
            {
                // The position is read before the status change so the adapter can be notified
                // about the correct row.
                var position = viewHolder.AdapterPosition;
                TaskViewModel viewModel = (TaskViewModel)((MvxRecyclerViewHolder)viewHolder).DataContext;

                if (direction == ItemTouchHelper.Left)
                {
                    viewModel.DeleteCommand.Execute(viewModel);
                }
                else
                {
                    viewModel.Status = TaskStatus.Completed;
                    viewModel.StatusUpdatedCommand?.Execute(viewModel);
                    ((MvxRecyclerAdapter)((MvxRecyclerView)viewHolder.ItemView.Parent).Adapter).NotifyItemChanged(position);

                    var parent = viewHolder.ItemView.Parent;
                }
            }

            /// <summary>
            /// Draws only while a swipe is in progress. The icon is a square one third of the row
            /// height, inset by that amount from the row edges. Example: for a 90 px row, a right
            /// swipe draws the icon from Left+30 to Left+60 and from Top+30 to Bottom-30.
            /// </summary>
            public override void OnChildDraw(Canvas canvas, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
                if (actionState == ItemTouchHelper.ActionStateSwipe)
                {
                    Bitmap icon;
                    View itemView = viewHolder.ItemView;
                    float iconHeight = (float)(itemView.Bottom - itemView.Top) / 3;

                    // A positive dX is a right swipe. The green background runs from the row's
                    // left edge to dX; zero and negative values take the red branch.
                    if (dX > 0)
                    {
                        Paint.Color = Color.ParseColor("#388E3C");
                        RectF background = new RectF(itemView.Left, itemView.Top, dX, itemView.Bottom);
                        canvas.DrawRect(background, Paint);

                        icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.ic_check_circle_white_18dp);
                        RectF icon_dest = new RectF(itemView.Left + iconHeight, itemView.Top + iconHeight, itemView.Left + 2 * iconHeight, itemView.Bottom - iconHeight);
                        canvas.DrawBitmap(icon, null, icon_dest, Paint);
                    }
                    else
                    {
                        Paint.Color = Color.ParseColor("#D32F2F");
                        // The red background runs from the right edge back by the swipe distance,
                        // since dX is negative here.
                        RectF background = new RectF(itemView.Right + dX, itemView.Top, itemView.Right, itemView.Bottom);
                        canvas.DrawRect(background, Paint);

                        icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.ic_delete_white_18dp);
                        RectF icon_dest = new RectF(itemView.Right - 2 * iconHeight, itemView.Top + iconHeight, itemView.Right - iconHeight, itemView.Bottom - iconHeight);
                        canvas.DrawBitmap(icon, null, icon_dest, Paint);
                    }
                }

                // Called last so the base call, which moves the row by dX, draws it over the
                // coloured background.
                base.OnChildDraw(canvas, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }
        }
    }
}
