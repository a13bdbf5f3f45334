using Android.Content;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Renvevik.App.Droid
{
    /// <summary>
    /// Binding context whose inflation paths all route through the base CommonInflate.
    /// </summary>
    public class CustomBindingContext : MvxAndroidBindingContext
    {
        public CustomBindingContext(Context droidContext, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
            : base(droidContext, layoutInflaterHolder, source)
        {
        }

        public override View BindingInflate(int resourceId, ViewGroup viewGroup)
        {
            return base.BindingInflate(resourceId, viewGroup);
        }

        public override View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            return base.BindingInflate(resourceId, viewGroup, attachToRoot);
        }

        /// <summary>
        /// Calls base.CommonInflate, since the base BindingInflate itself calls CommonInflate.
        /// </summary>
        protected override View CommonInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            return base.CommonInflate(resourceId, viewGroup, attachToRoot);
        }

    }

}
