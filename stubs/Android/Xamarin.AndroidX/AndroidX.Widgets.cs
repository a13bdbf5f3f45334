// Stands in for Xamarin.AndroidX (Android is not on this machine): the AndroidX widgets the head lays out (toolbar, drawer, pager, recycler view, percent layout, swipe refresh); nothing is scrolled; a recycler view's rows count as laid out.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public int ContentInsetStartWithNavigation { get; set; }

        public void SetContentInsetsAbsolute(int contentInsetLeft, int contentInsetRight)
        {
        }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }

        public void AddDrawerListener(IDrawerListener listener)
        {
        }

        public interface IDrawerListener : IJavaObject
        {
            void OnDrawerOpened(View drawerView);
            void OnDrawerClosed(View drawerView);
            void OnDrawerSlide(View drawerView, float slideOffset);
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal ViewPager Pager { get; set; }

        public virtual int Count => 0;

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;

        public virtual string GetPageTitle(int position) => null;

        /// <summary>The pager shows its current page again, as the items may have changed.</summary>
        public void NotifyDataSetChanged()
        {
            Pager?.Populate();
            Pager?.DataSetChanged?.Invoke();
        }
    }

    /// <summary>Holds its adapter and current page; the current page is instantiated when either changes.</summary>
    public class ViewPager : ViewGroup
    {
        private int _CurrentItem;
        private PagerAdapter _Adapter;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        /// <summary>The adapter's pages changed (a linked tab layout makes its tabs again).</summary>
        internal Action DataSetChanged;

        public PagerAdapter Adapter
        {
            get => _Adapter;
            set
            {
                _Adapter = value;
                // A null adapter throws NullReferenceException here, whereas AndroidX's ViewPager
                // accepts null to clear its adapter.
                _Adapter.Pager = this;
                Populate();
            }
        }

        public int CurrentItem
        {
            get => _CurrentItem;
            set
            {
                if (value != _CurrentItem)
                {
                    _CurrentItem = value;
                    PageSelected?.Invoke(this, new PageSelectedEventArgs(value));
                    Populate();
                }
            }
        }

        internal void Populate()
        {
            // Only the current page is instantiated, and it is instantiated again on every call
            // without being destroyed first. AndroidX also instantiates the pages next to it, up
            // to the offscreen page limit, and destroys the pages that drop out of that range.
            _Adapter?.InstantiateItem(this, _CurrentItem);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }
}

namespace AndroidX.PercentLayout.Widget
{
    public class PercentRelativeLayout : ViewGroup
    {
        public PercentRelativeLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public PercentLayoutHelper.PercentLayoutInfo PercentLayoutInfo { get; } = new PercentLayoutHelper.PercentLayoutInfo();
        }
    }

    public class PercentLayoutHelper : Java.Lang.Object
    {
        public class PercentLayoutInfo : Java.Lang.Object
        {
            public float HeightPercent { get; set; }
            public float AspectRatio { get; set; }
        }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetColorSchemeResources(params int[] colorResIds)
        {
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool HasFixedSize { get; set; }

        /// <summary>
        /// This always gives null, whereas AndroidX returns the adapter that was set.
        /// </summary>
        public Adapter GetAdapter() => null;

        private LayoutManager _LayoutManager;

        public LayoutManager GetLayoutManager() => _LayoutManager;

        public void SetLayoutManager(LayoutManager layout) => _LayoutManager = layout;

        /// <summary>
        /// No lookups are made here: these give null and -1 for any view or position, whereas
        /// AndroidX finds the holder or position of a laid-out child.
        /// </summary>
        public ViewHolder FindContainingViewHolder(View view) => null;

        public virtual ViewHolder FindViewHolderForAdapterPosition(int position) => null;

        public int GetChildAdapterPosition(View child) => -1;

        public abstract class Adapter : Java.Lang.Object
        {
            public virtual long GetItemId(int position) => -1;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public void NotifyItemChanged(int position)
            {
            }

            public void NotifyDataSetChanged()
            {
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }
            public int AdapterPosition { get; set; } = -1;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        /// <summary>
        /// Orientation stays 0, which is Horizontal here, whereas AndroidX's LinearLayoutManager
        /// made with only a context lays out vertically. The reverseLayout argument below is
        /// ignored.
        /// </summary>
        public LinearLayoutManager(Context context)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
        }

        public int Orientation { get; set; }
    }

    /// <summary>Attaching does nothing: no swipe happens here.</summary>
    public class ItemTouchHelper : Java.Lang.Object
    {
        public const int Left = 4;
        public const int Right = 8;
        public const int ActionStateSwipe = 1;

        public ItemTouchHelper(Callback callback)
        {
        }

        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
        }

        public abstract class Callback : Java.Lang.Object
        {
            public virtual void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
            }
        }

        public abstract class SimpleCallback : Callback
        {
            private readonly int _SwipeDirs;

            protected SimpleCallback(int dragDirs, int swipeDirs)
            {
                _SwipeDirs = swipeDirs;
            }

            public virtual int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => _SwipeDirs;

            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
        }
    }
}
