/*
 * MvvmCross recycler adapter built from an Android binding context. Both overrides only forward to
 * MvxRecyclerAdapter, so view holder creation and item view inflation behave exactly as in the
 * base adapter.
 */
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;

using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Java.Lang;

using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace Renvevik.App.Droid
{
    public class CustomRecyclerViewAdapter : MvxRecyclerAdapter
    {
        public CustomRecyclerViewAdapter(IMvxAndroidBindingContext bindingContext) 
            : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {   
            return base.OnCreateViewHolder(parent, viewType);
        }

        /// <summary>
        /// The bindingContext argument is the context the item view is inflated with; this override
        /// leaves the choice of layout and binding to the base.
        /// </summary>
        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {   
            return base.InflateViewForHolder(parent, viewType, bindingContext);
        }
    }

}
