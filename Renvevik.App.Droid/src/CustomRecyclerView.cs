using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.Views;
using System;

namespace Renvevik.App.Droid
{
    // This should really be called MvxRecyclerViewWithFixesAndContextMenus, but ppfffftttt :D
    public class CustomRecyclerView : MvxRecyclerView
    {
        public CustomRecyclerView(Context context, IAttributeSet attrs)
    : base(context, attrs)
        {
        }

        public CustomRecyclerView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        public CustomRecyclerView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter)
            : base(
                context, attrs, defStyle, adapter)
        {
        }

        /// <summary>
        /// Returns the info built for the most recent child, which Android passes to
        /// OnCreateContextMenu.
        /// </summary>
        protected override IContextMenuContextMenuInfo ContextMenuInfo
        {
            get { return _ContextMenuInfo; }
        }

        /// <summary>
        /// Records the adapter position and item id of the pressed child so context menu handlers
        /// can tell which item was chosen.
        /// </summary>
        public override bool ShowContextMenuForChild(View originalView)
        {
            var position = GetChildAdapterPosition(originalView);

            // A negative position (NoPosition) means the view is no longer bound to an item, so no
            // menu is shown.
            if (position >= 0)
            {
                var id = GetAdapter().GetItemId(position);
                _ContextMenuInfo = new RecyclerContextMenuInfo(position, id);
                return base.ShowContextMenuForChild(originalView);
            }

            return false;
        }
        // Keeping a reference to the ContextMenuInfo to prevent garbage collection before
        // our OnCreateContextMenu listener has a chance to be called.
        private RecyclerContextMenuInfo _ContextMenuInfo;

        // Implementation of the IContextMenuContextMenuInfo that holds all information specifically
        // needed for context menu creation of recycler view items.
        public class RecyclerContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            /// <summary>
            /// Public fields so menu handlers can read them after casting the menu info.
            /// </summary>
            public int position;
            public long id;

            public RecyclerContextMenuInfo(int position, long id)
            {
                this.position = position;
                this.id = id;
            }
        }
    };
}
