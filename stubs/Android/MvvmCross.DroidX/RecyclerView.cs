// Stands in for MvvmCross.DroidX (Android is not on this machine): the bindable recycler view, its adapter, holder and template selector, and the swipe-refresh layout; they hold what is set on them; a row is created only when looked up by its position.
using System;
using System.Collections;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.DroidX
{
    public class MvxSwipeRefreshLayout : AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout
    {
        public MvxSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace MvvmCross.DroidX.RecyclerView
{
    using MvvmCross.DroidX.RecyclerView.ItemTemplates;

    public interface IMvxRecyclerAdapter
    {
        IEnumerable ItemsSource { get; set; }
        int ItemTemplateId { get; set; }
        IMvxTemplateSelector ItemTemplateSelector { get; set; }
        ICommand ItemClick { get; set; }
    }

    public class MvxRecyclerAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter, IMvxRecyclerAdapter
    {
        private readonly IMvxAndroidBindingContext _BindingContext;

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            _BindingContext = bindingContext;
        }

        public IEnumerable ItemsSource { get; set; }
        public int ItemTemplateId { get; set; }
        public IMvxTemplateSelector ItemTemplateSelector { get; set; }
        public ICommand ItemClick { get; set; }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The holder's DataContext is never set here, so no row is bound to an item as it is
            // in MvvmCross.
            return new MvxRecyclerViewHolder(InflateViewForHolder(parent, viewType, _BindingContext));
        }

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            // The view type is inflated as a layout id itself; MvvmCross first maps it through the
            // template selector's GetItemLayoutId.
            return bindingContext.BindingInflate(viewType, parent, false);
        }
    }

    public class MvxRecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        public MvxRecyclerViewHolder(View itemView) : base(itemView)
        {
        }

        public object DataContext { get; set; }
    }

    /// <summary>Its adapter (MvxRecyclerAdapter unless one is given) holds the items, template and click command.</summary>
    public class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs, defStyle, null)
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter) : base(context, attrs, defStyle)
        {
            Adapter = adapter ?? new MvxRecyclerAdapter(new MvxAndroidBindingContext(context, null));
            SetLayoutManager(new LinearLayoutManager(context));
        }

        public IMvxRecyclerAdapter Adapter { get; set; }

        /// <summary>Rows count as laid out: a position's holder is one its adapter creates from the item template.</summary>
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder FindViewHolderForAdapterPosition(int position)
        {
            // Each call builds a new holder, not the one shown for that position, with
            // ItemTemplateId as its view type and ItemTemplateSelector left unused.
            var holder = position < 0 ? null : (Adapter as AndroidX.RecyclerView.Widget.RecyclerView.Adapter)?.OnCreateViewHolder(this, ItemTemplateId);
            if (holder != null)
            {
                holder.AdapterPosition = position;
            }
            return holder;
        }

        public IEnumerable ItemsSource
        {
            get => Adapter.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => Adapter.ItemTemplateId;
            set => Adapter.ItemTemplateId = value;
        }

        public IMvxTemplateSelector ItemTemplateSelector
        {
            get => Adapter.ItemTemplateSelector;
            set => Adapter.ItemTemplateSelector = value;
        }

        public ICommand ItemClick
        {
            get => Adapter.ItemClick;
            set => Adapter.ItemClick = value;
        }
    }
}

namespace MvvmCross.DroidX.RecyclerView.ItemTemplates
{
    public interface IMvxTemplateSelector
    {
        int GetItemViewType(object forItemObject);
        int GetItemLayoutId(int fromViewType);
    }

    public abstract class MvxTemplateSelector<TItem> : IMvxTemplateSelector where TItem : class
    {
        public int GetItemViewType(object forItemObject) => SelectItemViewType(forItemObject as TItem);

        public abstract int GetItemLayoutId(int fromViewType);

        protected abstract int SelectItemViewType(TItem forItemObject);
    }
}
