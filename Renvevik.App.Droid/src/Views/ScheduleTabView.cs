/*
 * Shows a list of schedule events and a second list of event types, and keeps how they look in
 * step with view-model state. OnCreateView connects the view model's FilterSelected and
 * TypeSelected callbacks. The ChildViewAdded handlers style each row as it is added: they strike
 * through cancelled events, tint the attendance icons and set per-row callbacks that animate
 * status changes. A user can change an event's status from a long-press context menu, which is
 * dispatched by item title, or by swiping a row. RecyclerScheduleItemTouchHelper limits which way
 * each row can swipe and paints the area underneath it. After a strikethrough animation ends, the
 * events are reloaded through the view model's RefreshEvents command.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.ViewModels;
using MvvmCross;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System.Collections.ObjectModel;

namespace Renvevik.App.Droid.Views
{
    /// <summary>
    /// Shown in the content_frame container for HomeViewModel and added to the back stack, so Back
    /// returns to the previous fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.content_frame, AddToBackStack = true)]
    [Register("renvevik.app.droid.views.ScheduleTabView")]
    public class ScheduleTabView : BaseFragment<ScheduleTabViewModel>
    {
        /// <summary>
        /// Fill paint that is created once and handed to the swipe callback, which sets its colour
        /// again on every swipe frame before drawing the background.
        /// </summary>
        Paint Paint;
        MvxRecyclerView RecyclerViewEvents;

        public ScheduleTabView()
        {
            Paint = new Paint();
        }

        protected override int FragmentId => Resource.Layout.fragment_tab_schedule;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            var mvxSwipeRefreshLayout = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            mvxSwipeRefreshLayout.SetColorSchemeResources(Android.Resource.Color.HoloBlueDark, Android.Resource.Color.HoloOrangeDark);
            RecyclerViewEvents = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            // Picks a header or event layout for each row; see ScheduleTemplateSelector.
            RecyclerViewEvents.ItemTemplateSelector = new ScheduleTemplateSelector();
            RecyclerViewEvents.HasFixedSize = true;
            InitSwipe(RecyclerViewEvents);
            // Rows are styled when their view is added rather than in a binder, so this handler
            // also sets each row's view-model callbacks to point at that row's widgets.
            RecyclerViewEvents.ChildViewAdded += RecyclerView_ChildViewAdded;
            // Lets a long press on any row open the menu built in OnCreateContextMenu.
            RegisterForContextMenu(RecyclerViewEvents);

            // The cast assumes this fragment is hosted as a child of a ScheduleView; any other
            // parent fails the cast.
            ScheduleView scheduleView = (ScheduleView)ParentFragment;
            // The view model calls this after a filter change so the parent fragment can update
            // its filter icon.
            ViewModel.FilterSelected = () => { scheduleView.UpdateFilterIcon(ViewModel.DefaultFilterSelected); };

            MvxRecyclerView recyclerViewTypes = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerViewTypes);
            // Takes the layout manager already attached to the types list, changes its orientation
            // and sets it back.
            LinearLayoutManager layoutManager = (LinearLayoutManager)recyclerViewTypes.GetLayoutManager();
            layoutManager.Orientation = 0;
            recyclerViewTypes.SetLayoutManager(layoutManager);

            // Recolours every type chip after a selection changes.
            // FindViewHolderForAdapterPosition returns null for positions that have no laid-out
            // view, so those chips get their background from RecyclerViewTypes_ChildViewAdded when
            // they are added.
            ViewModel.TypeSelected = () => {
                for (int i = 0; i < ViewModel.Types.Count; i++)
                {
                    EventTypeViewModel type = ViewModel.Types[i];
                    RecyclerView.ViewHolder viewHolder = recyclerViewTypes.FindViewHolderForAdapterPosition(i);
                    if (viewHolder != null)
                    {
                        SetEventTypeBackground(type, viewHolder);
                    }
                }
            };

            recyclerViewTypes.ChildViewAdded += RecyclerViewTypes_ChildViewAdded;

            return view;
        }

        private void RecyclerViewTypes_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            // Finds the bound holder for the newly added chip; chips whose DataContext is still
            // null are skipped.
            MvxRecyclerViewHolder viewHolder = (MvxRecyclerViewHolder)((MvxRecyclerView)sender).FindContainingViewHolder(e.Child);

            if (viewHolder.DataContext != null)
            {
                EventTypeViewModel eventType = (EventTypeViewModel)viewHolder.DataContext;
                SetEventTypeBackground(eventType, viewHolder);
            }
        }

        /// <summary>
        /// Chooses the selected or unselected rounded drawable from the type's Selected flag and
        /// applies it to the chip's text view.
        /// </summary>
        private void SetEventTypeBackground(EventTypeViewModel eventType, RecyclerView.ViewHolder viewHolder)
        {
            StyledTextView textView = viewHolder.ItemView.FindViewById<StyledTextView>(Resource.Id.textView);
            Utility.SetBackground(textView, eventType.Selected ? ContextCompat.GetDrawable(Context, Resource.Drawable.round_selected) : ContextCompat.GetDrawable(Context, Resource.Drawable.round_not_selected));
        }

        /// <summary>
        /// Builds the long-press menu for a data row; header rows get no items and base is not
        /// called. View and Clone always appear. Edit, Delete and the status items appear only for
        /// upcoming events, and the two status items are the ones the event is not already in: a
        /// Tentative event is offered confirmed and cancelled, and any other status, such as
        /// Cancelled, is offered tentative and confirmed.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View vValue, IContextMenuContextMenuInfo menuInfo)
        {
            // The cast requires the list to supply CustomRecyclerView.RecyclerContextMenuInfo,
            // whose position indexes the adapter's ObservableCollection directly.
            CustomRecyclerView.RecyclerContextMenuInfo info = (CustomRecyclerView.RecyclerContextMenuInfo)menuInfo;
            EventViewModel currentItem = ((ObservableCollection<EventViewModel>)RecyclerViewEvents.Adapter.ItemsSource)[info.position];

            if (currentItem.ItemType == EventViewModel.enmEventItemType.Data)
            {
                menu.SetHeaderTitle("Event Options");
                // Every item shares the row view's id, so OnContextItemSelected tells them apart
                // by title; the titles here and there must match exactly.
                menu.Add(0, vValue.Id, 1, "View");
                menu.Add(0, vValue.Id, 2, "Clone");

                if (currentItem.DateStatus == EventDateStatus.Upcoming)
                {
                    menu.Add(0, vValue.Id, 3, "Edit");
                    menu.Add(0, vValue.Id, 4, "Delete");

                    if (currentItem.Status == EventStatus.Tentative)
                    {
                        menu.Add(0, vValue.Id, 5, "Mark as confirmed");
                        menu.Add(0, vValue.Id, 6, "Mark as cancelled");
                    }
                    else if (currentItem.Status == EventStatus.Confirmed)
                    {
                        menu.Add(0, vValue.Id, 5, "Mark as tentative");
                        menu.Add(0, vValue.Id, 6, "Mark as cancelled");
                    }
                    else
                    {
                        menu.Add(0, vValue.Id, 5, "Mark as tentative");
                        menu.Add(0, vValue.Id, 6, "Mark as confirmed");
                    }
                }

                base.OnCreateContextMenu(menu, vValue, menuInfo);
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // Context item selections are offered to each fragment in turn; a tab that is not
            // visible returns false so the visible one handles the choice.
            if (!this.UserVisibleHint)
            {
                return false;
            }

            CustomRecyclerView.RecyclerContextMenuInfo info = (CustomRecyclerView.RecyclerContextMenuInfo)item.MenuInfo;
            EventViewModel currentItem = ((ObservableCollection<EventViewModel>)RecyclerViewEvents.Adapter.ItemsSource)[info.position];

            var index = item.ItemId;
            var title = item.TitleFormatted.ToString();

            if (title == "View")
            {
                ViewModel.ViewEventCommand.Execute(currentItem);
            }
            else if (title == "Clone")
            {
                ViewModel.CloneEventCommand.Execute(currentItem);
            }
            else if (title == "Edit")
            {
                ViewModel.EditEventCommand.Execute(currentItem);
            }
            else if (title == "Delete")
            {
                // Delete runs the event's own command, while View, Clone and Edit go through the
                // tab's view model.
                currentItem.DeleteCommand.Execute(currentItem);
            }
            else if (title == "Mark as confirmed")
            {
                // The status changes are written straight to the event view model; no command runs
                // for them here.
                currentItem.Status = EventStatus.Confirmed;
            }
            else if (title == "Mark as tentative")
            {
                currentItem.Status = EventStatus.Tentative;
            }
            else if (title == "Mark as cancelled")
            {
                currentItem.Status = EventStatus.Cancelled;
            }

            // Returns true for an unrecognised title as well, so the selection is consumed.
            return true;
        }

        private void RecyclerView_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            MvxRecyclerViewHolder viewHolder = (MvxRecyclerViewHolder)((MvxRecyclerView)sender).FindContainingViewHolder(e.Child);

            // The long click is left unhandled so Android goes on to show the registered context
            // menu; non-data rows have long click turned off below.
            viewHolder.ItemView.LongClickable = true;
            viewHolder.ItemView.LongClick += delegate (object clickSender, View.LongClickEventArgs clickEvent) {
                clickEvent.Handled = false;
            };

            if (viewHolder.DataContext != null)
            {
                EventViewModel viewModel = (EventViewModel)viewHolder.DataContext;
                if (viewModel.ItemType == EventViewModel.enmEventItemType.Data)
                {
                    StyledTextView textView = viewHolder.ItemView.FindViewById<StyledTextView>(Resource.Id.textViewEvent);

                    if (viewModel.Status == EventStatus.Cancelled)
                    {
                        // A cancelled event shows its whole text struck through.
                        SpannableString spannableString = new SpannableString(textView.Text);
                        spannableString.SetSpan(new Android.Text.Style.StrikethroughSpan(), 0, textView.Text.Length, SpanTypes.ExclusiveExclusive);
                        textView.TextFormatted = spannableString;
                    }
                    else
                    {
                        // Rebuilding the text without spans clears any strikethrough left from a
                        // previous binding of this recycled view.
                        SpannableString spannableString = new SpannableString(textView.Text);
                        textView.TextFormatted = spannableString;
                    }

                    // Called after a status update: it animates the strikethrough in for Cancelled
                    // and out for any other status, on the text view captured here.
                    viewModel.StatusUpdateCompleteAction = () => {
                        if (viewModel.Status == EventStatus.Cancelled)
                        {
                            AnimateStrikeThrough(textView, viewModel);
                        }
                        else
                        {
                            AnimateStrikeThroughRemove(textView, viewModel);
                        }
                    };

                    ImageView imgAttending = viewHolder.ItemView.FindViewById<ImageView>(Resource.Id.imageViewAttending);
                    ImageView imgNotAttending = viewHolder.ItemView.FindViewById<ImageView>(Resource.Id.imageViewNoAttending);
                    SetAttendanceButtonColours(imgAttending, imgNotAttending, viewModel);

                    // Recolours the two captured icons whenever attendance changes.
                    viewModel.AttendanceUpdatedAction = () => {
                        SetAttendanceButtonColours(imgAttending, imgNotAttending, viewModel);
                    };
                }
                else
                {
                    // Header rows cannot be long-pressed, so they never open the context menu.
                    viewHolder.ItemView.LongClickable = false;
                }
            }
        }

        /// <summary>
        /// When Going is set, the attending icon is tinted with the bottom-bar colour and raised to
        /// elevation 12, while the other icon turns grey at elevation 0. NotGoing does the reverse,
        /// and when neither is set both icons are white and flat. Multiply blends the tint with the
        /// icon's own pixels.
        /// </summary>
        private void SetAttendanceButtonColours(ImageView imgAttending, ImageView imgNotAttending, EventViewModel viewModel)
        {
            int blue = ContextCompat.GetColor(Context, Resource.Color.bottomBarItemColour);

            if (viewModel.Going)
            {
                imgAttending.SetColorFilter(new Color(blue), PorterDuff.Mode.Multiply);
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    Utility.SetElevation(imgAttending, 12);
                }
                imgNotAttending.SetColorFilter(Color.Gray, PorterDuff.Mode.Multiply);
                Utility.SetElevation(imgNotAttending, 0);
            }
            else if (viewModel.NotGoing)
            {
                imgNotAttending.SetColorFilter(new Color(blue), PorterDuff.Mode.Multiply);
                Utility.SetElevation(imgNotAttending, 12);
                imgAttending.SetColorFilter(Color.Gray, PorterDuff.Mode.Multiply);
                Utility.SetElevation(imgAttending, 0);
            }
            else
            {
                imgAttending.SetColorFilter(Color.White, PorterDuff.Mode.Multiply);
                imgNotAttending.SetColorFilter(Color.White, PorterDuff.Mode.Multiply);
                Utility.SetElevation(imgAttending, 0);
                Utility.SetElevation(imgNotAttending, 0);
            }
        }

        /// <summary>
        /// Strikes the text through one character per timer tick over about 75 ms. For a
        /// 15-character title the interval is 75 / 15 = 5 ms. Ticks 1 to 15 widen the span to 15
        /// characters, the 16th tick stops the timer, and 500 ms later the events are reloaded.
        /// </summary>
        private void AnimateStrikeThrough(TextView textView, EventViewModel viewModel)
        {
            double duration = 75;
            int charCount = textView.Text.Length;
            double interval = duration / charCount;

            var timer = new System.Timers.Timer(interval);
            SpannableString span = new SpannableString(textView.Text);
            var strikethroughSpan = new Android.Text.Style.StrikethroughSpan();
            int animatedLength = 0;

            // Elapsed runs on a thread-pool thread, so the span and text updates are posted to the
            // UI thread.
            timer.Elapsed += (sender, e) => {
                if (animatedLength < charCount)
                {
                    animatedLength++;

                    Activity.RunOnUiThread(() => {
                        // The same span object is set again with a larger end on each tick, which
                        // moves it rather than adding new spans.
                        span.SetSpan(strikethroughSpan, 0, animatedLength, SpanTypes.ExclusiveExclusive);
                        textView.TextFormatted = span;
                    });
                }
                else
                {
                    timer.Stop();

                    // The delay leaves the finished strikethrough visible for a moment before the
                    // list reloads.
                    Task t = new Task(async () => {
                        await Task.Delay(500);
                        ViewModel.RefreshEvents.Execute();
                    });

                    t.Start();
                }
            };

            timer.Start();
        }

        /// <summary>
        /// Works like AnimateStrikeThrough in reverse: it starts at full length and shortens the
        /// span by one character per tick, reaching zero before the reload.
        /// </summary>
        private void AnimateStrikeThroughRemove(TextView textView, EventViewModel viewModel)
        {
            double duration = 75;
            int charCount = textView.Text.Length;
            double interval = duration / charCount;

            var timer = new System.Timers.Timer(interval);
            SpannableString span = new SpannableString(textView.Text);
            var strikethroughSpan = new Android.Text.Style.StrikethroughSpan();
            int animatedLength = charCount;

            timer.Elapsed += (sender, e) => {
                if (animatedLength > 0)
                {
                    animatedLength--;

                    Activity.RunOnUiThread(() => {
                        span.SetSpan(strikethroughSpan, 0, animatedLength, SpanTypes.ExclusiveExclusive);
                        textView.TextFormatted = span;
                    });
                }
                else
                {
                    timer.Stop();

                    Task t = new Task(async () => {
                        await Task.Delay(500);
                        ViewModel.RefreshEvents.Execute();
                    });

                    t.Start();
                }
            };

            timer.Start();
        }

        private void InitSwipe(MvxRecyclerView recyclerView)
        {
            // Drag is turned off by the first argument; the second gives the base swipe
            // directions, which GetSwipeDirs narrows for each row. The shared Paint and the
            // fragment's Resources are used for drawing.
            ItemTouchHelper itemTouchHelper = new ItemTouchHelper(new RecyclerScheduleItemTouchHelper(0, 12, Paint, Resources));
            itemTouchHelper.AttachToRecyclerView(recyclerView);
        }

        /// <summary>
        /// Swipe handler that confirms or cancels an event according to the swipe direction, and
        /// draws a coloured background with an icon and a label under the row as it slides.
        /// </summary>
        class RecyclerScheduleItemTouchHelper : ItemTouchHelper.SimpleCallback
        {
            Paint Paint;
            Resources Resources;
            Paint TextPaint;
            Context Context;

            public RecyclerScheduleItemTouchHelper(int dragDirs, int swipeDirs, Paint paint, Resources resources) : base(dragDirs, swipeDirs)
            {
                Paint = paint;
                Resources = resources;
                // White, bold, centred label paint whose size is converted from dp using the
                // application context resolved from MvvmCross.
                TextPaint = new Paint();
                TextPaint.Color = Color.White;
                IMvxAndroidGlobals globals = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>();
                Context = globals.ApplicationContext;
                TextPaint.TextSize = Utility.PxFromDp(Context, 10.77f);
                TextPaint.AntiAlias = true;
                TextPaint.FakeBoldText = true;
                TextPaint.SetStyle(Paint.Style.Fill);
                TextPaint.TextAlign = Paint.Align.Center;
            }

            /// <summary>
            /// Returning false means rows are never reordered.
            /// </summary>
            public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
            {
                return false;
            }

            /// <summary>
            /// Only data rows may swipe. A Confirmed event can only be swiped left, which cancels
            /// it, and a Cancelled one only right, which confirms it. Other statuses use the
            /// directions given to the constructor, and headers and rows without a view model
            /// return 0.
            /// </summary>
            public override int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                MvxRecyclerViewHolder holder = (MvxRecyclerViewHolder)viewHolder;
                if (holder != null)
                {
                    EventViewModel eventViewModel = (EventViewModel)holder.DataContext;
                    if (eventViewModel != null && eventViewModel.ItemType == EventViewModel.enmEventItemType.Data)
                    {
                        return eventViewModel.Status switch
                        {
                            EventStatus.Confirmed => ItemTouchHelper.Left,
                            EventStatus.Cancelled => ItemTouchHelper.Right,
                            _ => base.GetSwipeDirs(recyclerView, viewHolder),
                        };
                    }
                }
                return 0;
            }

            /// <summary>
            /// A left swipe sets Cancelled and any other direction sets Confirmed.
            /// NotifyItemChanged rebinds the row so it comes back from its swiped-off position
            /// showing the new status.
            /// </summary>
            public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
            {
                int position = viewHolder.AdapterPosition;

                MvxRecyclerViewHolder mvxRecyclerViewHolder = (MvxRecyclerViewHolder)viewHolder;
                EventViewModel eventViewModel = (EventViewModel)mvxRecyclerViewHolder.DataContext;

                if (direction == ItemTouchHelper.Left)
                {
                    eventViewModel.Status = EventStatus.Cancelled;
                    ((MvxRecyclerAdapter)((MvxRecyclerView)viewHolder.ItemView.Parent).Adapter).NotifyItemChanged(position);
                }
                else
                {
                    eventViewModel.Status = EventStatus.Confirmed;
                    ((MvxRecyclerAdapter)((MvxRecyclerView)viewHolder.ItemView.Parent).Adapter).NotifyItemChanged(position);
                }
            }

            /// <summary>
            /// Paints only during a swipe, before base moves the row by dX, so the drawing shows in
            /// the gap the row leaves. Sizes come from the row height: at 90 px the width is 30,
            /// the icon fills a 30 × 30 square one width in from the edge and centred vertically,
            /// and the label is centred under it, padding below the icon's bottom.
            /// </summary>
            public override void OnChildDraw(Canvas canvas, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
                if (actionState == ItemTouchHelper.ActionStateSwipe)
                {
                    View itemView = viewHolder.ItemView;
                    float height = (itemView.Bottom - itemView.Top);
                    float width = height / 3;
                    float padding = Utility.PxFromDp(Context, 13.46f);

                    // Rightward swipe: the background runs from the row's left edge to x = dX,
                    // with the confirm icon and label.
                    if (dX > 0) //positive swipe
                    {
                        Paint.Color = Color.ParseColor("#388E3C");
                        RectF background = new RectF(itemView.Left, itemView.Top, dX, itemView.Bottom);
                        canvas.DrawRect(background, Paint);
                        Bitmap icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.ic_event_confirmed);
                        RectF icon_dest = new RectF(itemView.Left + width, itemView.Top + width, itemView.Left + 2 * width, itemView.Bottom - width);
                        canvas.DrawBitmap(icon, null, icon_dest, Paint);

                        float bounds = icon_dest.Left + (icon_dest.Right - icon_dest.Left) / 2;
                        canvas.DrawText("Confirm", bounds, icon_dest.Bottom + padding, TextPaint);
                    }
                    else //negative swipe
                    {
                        // Leftward swipe, or a dX of zero: the background runs from right + dX to
                        // the row's right edge, with the cancel icon and label.
                        Paint.Color = Color.ParseColor("#D32F2F");
                        RectF background = new RectF(itemView.Right + dX, itemView.Top, itemView.Right, itemView.Bottom);
                        canvas.DrawRect(background, Paint);
                        Bitmap icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.ic_event_cancelled);
                        RectF icon_dest = new RectF(itemView.Right - 2 * width, itemView.Top + width, itemView.Right - width, itemView.Bottom - width);
                        canvas.DrawBitmap(icon, null, icon_dest, Paint);

                        float bounds = icon_dest.Left + (icon_dest.Right - icon_dest.Left) / 2;
                        canvas.DrawText("Cancel", bounds, icon_dest.Bottom + padding, TextPaint);
                    }
                }

                base.OnChildDraw(canvas, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }
        }
    }
}
