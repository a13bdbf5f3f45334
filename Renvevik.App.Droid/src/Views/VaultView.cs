/*
 * Hosts the vault screen, which has a vertical list of vault items and a horizontal strip of vault
 * types. The view model drives the screen through delegates this view assigns: dialogs for
 * recording audio and picking a link target, type repainting, and filter-icon tinting. Items can
 * be deleted by swiping left, which goes through the nested ItemTouchHelper callback. Items can
 * also be handled through a long-press context menu whose choices are told apart by their titles.
 * The options menu is stored when it is created, and the filter icon's visibility and tint are
 * updated only once that stored reference is non-null.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;

using Android.Content.PM;
using Android.Views.InputMethods;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Renvevik.App.Core.ViewModels;
using Google.Android.Material.Tabs;
using Renvevik.App.Droid.Fragments;
using AndroidX.Core.Content;
using Renvevik.App.Core.Common;

namespace Renvevik.App.Droid.Views
{
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.content_frame, AddToBackStack = true)]
    [Register("renvevik.app.droid.views.VaultView")]
    public class VaultView : BaseFragment<VaultViewModel>
    {
        protected override int FragmentId => Resource.Layout.vault_view;

        private StyledTextView txtHeader;
        private CustomRecyclerView RecyclerViewItems;
        /// <summary>
        /// This single Paint is handed to the swipe callback and reused for every swipe frame it
        /// draws.
        /// </summary>
        private Paint Paint;
        /// <summary>
        /// This stays null until OnCreateOptionsMenu runs, and the filter-icon methods do nothing
        /// while it is null.
        /// </summary>
        private IMenu menu;

        public VaultView()
        {
            Paint = new Paint();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            HasOptionsMenu = true;

            txtHeader = view.FindViewById<StyledTextView>(Resource.Id.txtHeader);
            // The header is read once, when the view is created, and does not follow later
            // view-model changes.
            txtHeader.Text = ViewModel.HeaderText;

            RecyclerViewItems = view.FindViewById<CustomRecyclerView>(Resource.Id.RecyclerViewItems);
            // This tells the list that item changes do not change its own size, so it can skip
            // re-measuring itself.
            RecyclerViewItems.HasFixedSize = true;
            InitSwipe(RecyclerViewItems);
            /* swipe delete */

            RecyclerViewItems.ChildViewAdded += (sender, e) =>
            {
                var viewHolder = (MvxRecyclerViewHolder)((MvxRecyclerView)sender).FindContainingViewHolder(e.Child);
                viewHolder.ItemView.LongClickable = true;

                viewHolder.ItemView.LongClick += (clickSender, clickEvent) =>
                {
                    // Leaving the long click unhandled lets it go on to the context menu
                    // registered below. A row that is added again just gets another handler that
                    // does the same thing.
                    clickEvent.Handled = false;
                };
            };

            // Long presses on items open OnCreateContextMenu, where CustomRecyclerView supplies a
            // RecyclerContextMenuInfo that carries the item's position.
            RegisterForContextMenu(RecyclerViewItems);

            var recyclerViewTypes = view.FindViewById<MvxRecyclerView>(Resource.Id.RecyclerViewTypes);

            var typesLayoutManager = (LinearLayoutManager)recyclerViewTypes.GetLayoutManager();
            typesLayoutManager.Orientation = LinearLayoutManager.Horizontal;
            recyclerViewTypes.SetLayoutManager(typesLayoutManager);

            // This local copy is what the lambdas below capture.
            var viewModel = ViewModel;

            viewModel.ShowRecordAudioDialogAction = ShowRecordAudioDialog;

            viewModel.TypeSelected = () =>
            {
                // The loop walks every type, but only rows currently laid out have a view holder.
                // Off-screen rows return null and are painted by RecyclerViewTypes_ChildViewAdded
                // when they are added.
                for (int i = 0; i < viewModel.Types.Count; i++)
                {
                    var vaultTypeViewModel = viewModel.Types[i];
                    var viewHolder = recyclerViewTypes.FindViewHolderForAdapterPosition(i);
                    if (viewHolder != null)
                    {
                        SetVaultTypeBackground(vaultTypeViewModel, viewHolder);
                    }
                }
            };

            viewModel.ShowSelectItemDialogAction = ShowSelectItemDialog;

            recyclerViewTypes.ChildViewAdded += RecyclerViewTypes_ChildViewAdded;

            viewModel.FilterSelected = () =>
                {
                    UpdateFilterIcon(viewModel.TagsSelected);
                };

            // This takes effect only if a menu was already stored on this fragment instance, and
            // otherwise it is a no-op.
            UpdateFilterIcon(viewModel.TagsSelected);

            // Removing the handler before adding it stops a recreated view from subscribing twice
            // on the same view model.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            (ParentActivity as HomeView).SetFragmentLoaded();

            return view;
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.HaveItems) || e.PropertyName == nameof(ViewModel.ShowEmptyText))
            {
                SetFilterIconVisibility();
            }
        }

        void SetFilterIconVisibility()
        {
            if (menu != null)
            {
                var filterIcon = menu.FindItem(Resource.Id.menu_tag);
                // The filter icon is hidden only when there are no items and ShowEmptyText is also
                // false.
                filterIcon.SetVisible(ViewModel.HaveItems || ViewModel.ShowEmptyText);
            }
        }

        void RecyclerViewTypes_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            var viewHolder = (MvxRecyclerViewHolder)((MvxRecyclerView)sender).FindContainingViewHolder(e.Child);
            // Rows with no bound DataContext yet are skipped.
            if (viewHolder.DataContext != null)
            {
                var vaultTypeViewModel = (VaultTypeViewModel)viewHolder.DataContext;
                SetVaultTypeBackground(vaultTypeViewModel, viewHolder);
            }
        }

        void SetVaultTypeBackground(VaultTypeViewModel vaultType, RecyclerView.ViewHolder viewHolder)
        {
            var txtType = viewHolder.ItemView.FindViewById<StyledTextView>(Resource.Id.txtType);
            // A selected type gets the action background, and every other type gets the disabled
            // one.
            Utility.SetBackground(txtType,
                vaultType.Selected ? ContextCompat.GetDrawable(this.Context, Resource.Drawable.shape_rounded_bg_action) : ContextCompat.GetDrawable(this.Context, Resource.Drawable.shape_rounded_bg_disabled));
        }

        void UpdateFilterIcon(bool tagSelected)
        {
            if (menu != null)
            {
                var filterIcon = menu.FindItem(Resource.Id.menu_tag);
                if (filterIcon != null)
                {
                    if (tagSelected)
                    {
                        var highlightColor = ContextCompat.GetColor(Context, Resource.Color.secondaryColor);
                        if (filterIcon != null)
                        {
                            // Multiplying by the secondary colour tints the icon while any tag
                            // filter is active. Clearing the filter in the else branch restores
                            // the icon's own colours.
                            filterIcon.Icon.SetColorFilter(new Android.Graphics.Color(highlightColor), PorterDuff.Mode.Multiply);
                        }
                    }
                    else
                    {
                        if (filterIcon != null)
                        {
                            filterIcon.Icon.ClearColorFilter();
                        }
                    }
                }
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The menu must be stored before SetFilterIconVisibility, which returns early while
            // the field is null.
            this.menu = menu;
            base.OnCreateOptionsMenu(menu, inflater);
            SetFilterIconVisibility();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_tag)
            {
                // When ShowFilterCommand is null, nothing runs.
                ViewModel.ShowFilterCommand?.Execute(null);
            }
            return base.OnOptionsItemSelected(item);
        }

        private void ShowRecordAudioDialog()
        {
            // The dialog and its view model are created directly here and linked by hand.
            var newFragment = new DialogAddVaultItemAudioView();
            DialogAddVaultItemAudioViewModel viewModel = new DialogAddVaultItemAudioViewModel();
            var vaultViewModel = ViewModel;
            viewModel.FileReceived = (string filePath) =>
            {
                // Each file path the dialog reports is passed to the vault's AddAudioCommand.
                vaultViewModel.AddAudioCommand.Execute(filePath);
            };
            newFragment.ViewModel = viewModel;
            newFragment.Show(ParentActivity.SupportFragmentManager, null);
        }

        /// <summary>
        /// Item1 says whether the link target is a task or an event. Item2 is passed back with the
        /// chosen item's ID as the first value of the command tuple.
        /// </summary>
        private async void ShowSelectItemDialog((ItemSelection.ItemType, string) param)
        {
            var newFragment = new DialogSelectItemView();
            DialogSelectItemViewModel viewModel = new DialogSelectItemViewModel(param.Item1, param.Item2);
            var vaultViewModel = ViewModel;
            viewModel.SelectAction = (item) =>
            {
                if (param.Item1 == ItemSelection.ItemType.Task)
                {
                    // Task selections go to LinkToTaskCommand, and every other item type goes to
                    // LinkToEventCommand.
                    vaultViewModel.LinkToTaskCommand.Execute((param.Item2, item.ID));
                }
                else
                {
                    vaultViewModel.LinkToEventCommand.Execute((param.Item2, item.ID));
                }
            };
            newFragment.ViewModel = viewModel;
            // The view model is initialized before Show, so the dialog opens only after that load
            // completes.
            await viewModel.Initialize();
            newFragment.Show(ParentActivity.SupportFragmentManager, null);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View vValue, IContextMenuContextMenuInfo menuInfo)
        {
            // This cast relies on the list being a CustomRecyclerView, registered for context
            // menus in OnCreateView.
            var recyclerContextMenuInfo = ((CustomRecyclerView.RecyclerContextMenuInfo)menuInfo);

            var selectedItem = ((System.Collections.ObjectModel.ObservableCollection<VaultItemViewModel>)RecyclerViewItems.Adapter.ItemsSource)[recyclerContextMenuInfo.position];

            menu.SetHeaderTitle("Item Options");

            // All five entries share vValue.Id as their item id and differ only in order and
            // title, which is why OnContextItemSelected branches on the title.
            menu.Add(0, vValue.Id, 1, "View");
            menu.Add(0, vValue.Id, 2, "Edit");
            menu.Add(0, vValue.Id, 3, "Delete");
            menu.Add(0, vValue.Id, 4, "Add link");

            menu.Add(0, vValue.Id, 5, "Manage links");

            base.OnCreateContextMenu(menu, vValue, menuInfo);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            var info = ((CustomRecyclerView.RecyclerContextMenuInfo)item.MenuInfo);

            // The position from the menu info indexes the adapter's ItemsSource, which must be an
            // ObservableCollection of VaultItemViewModel for this cast to hold.
            var selectedItem = ((System.Collections.ObjectModel.ObservableCollection<VaultItemViewModel>)RecyclerViewItems.Adapter.ItemsSource)[info.position];

            int id = item.ItemId;

            var title = item.TitleFormatted.ToString();

            // These strings must match the titles added in OnCreateContextMenu exactly, or a
            // choice falls through and does nothing.
            if (title == "View")
            {
                ViewModel.ViewItemCommand.Execute(selectedItem);
            }
            else if (title == "Edit")
            {
                ViewModel.EditItemCommand.Execute(selectedItem);
            }
            else if (title == "Delete")
            {
                // Deletion runs the item's own DeleteCommand rather than a command on the screen's
                // view model.
                selectedItem.DeleteCommand.Execute(selectedItem);
            }
            else if (title == "Add link")
            {
                ViewModel.AddLinkCommand.Execute(selectedItem);
            }
            else if (title == "Manage links")
            {
                ViewModel.ManageLinksCommand.Execute(selectedItem);
            }

            // Returning true marks every context selection as consumed, including ones that
            // matched no title.
            return true;
        }

        private void InitSwipe(MvxRecyclerView recyclerView)
        {
            // ItemTouchHelper
            ItemTouchHelper itemTouchHelper = new ItemTouchHelper(new RecycleVaultItemTouchHelper(0, ItemTouchHelper.Left, Paint, this.Resources));
            itemTouchHelper.AttachToRecyclerView(recyclerView); // attach ItemTouchHelper to RecyclerView
        }

        /// <summary>
        /// The callback receives the fragment's Paint and Resources, which it needs to draw the
        /// delete background and icon.
        /// </summary>
        class RecycleVaultItemTouchHelper : ItemTouchHelper.SimpleCallback
        {
            private Paint Paint;
            private Resources Resources;
            public RecycleVaultItemTouchHelper(int dragDirs, int swipeDirs, Paint paint, Resources resources) : base(dragDirs, swipeDirs)
            {
                this.Paint = paint;
                this.Resources = resources;
            }

            public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
            {
                // Returning false means no move is ever accepted.
                return false;
            }

            public override int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                var alert = (VaultItemViewModel)((MvxRecyclerViewHolder)viewHolder).DataContext;
                return base.GetSwipeDirs(recyclerView, viewHolder);
            }

            public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
            {
                var position = viewHolder.AdapterPosition;
                var item = (VaultItemViewModel)((MvxRecyclerViewHolder)viewHolder).DataContext;

                // A left swipe deletes the item through its own DeleteCommand.
                if (direction == ItemTouchHelper.Left)
                {
                    item.DeleteCommand.Execute(item);
                }
            }

            public override void OnChildDraw(Canvas canvas, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
                if (actionState == ItemTouchHelper.ActionStateSwipe)
                {
                    View itemView = viewHolder.ItemView;
                    // The icon size is one third of the row's height. For example, a row from 0 to
                    // 300 px gives 100.
                    float height = ((float)itemView.Bottom - (float)itemView.Top) / 3;

                    // Swipe to left
                    if (dX < 0)
                    {
                        Paint.Color = Color.ParseColor("#D32F2F");
                        // The fill covers only the uncovered strip. For example, Right 1080 and dX
                        // -400 fill from x 680 to x 1080.
                        RectF background = new RectF((float)itemView.Right + dX, (float)itemView.Top, (float)itemView.Right, (float)itemView.Bottom);
                        canvas.DrawRect(background, Paint);

                        Bitmap icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.ic_delete);
                        // With Right 1080 and height 100, the icon goes in the square from x 880
                        // to 980 and y 100 to 200. That places it one icon-width in from the right
                        // edge, centred vertically.
                        RectF destIcon = new RectF(itemView.Right - 2 * height, itemView.Top + height, itemView.Right - height, itemView.Bottom - height);
                        canvas.DrawBitmap(icon, null, destIcon, Paint);
                    }
                }

                // The base call runs after the drawing so the row itself is still moved by dX over
                // the background just painted.
                base.OnChildDraw(canvas, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }
        }
    }
}
