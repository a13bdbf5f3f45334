// Stands in for MvvmCross.Platforms.Android (Android is not on this machine): the binding context and binding inflation; a layout inflates as the stand-in's inflater does and no binding is made.
using Android.Content;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxAndroidBindingContext
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }
        object DataContext { get; set; }
        View BindingInflate(int resourceId, ViewGroup viewGroup);
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    public class MvxAndroidBindingContext : IMvxAndroidBindingContext
    {
        private readonly Context _DroidContext;

        public MvxAndroidBindingContext(Context droidContext, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
        {
            _DroidContext = droidContext;
            LayoutInflaterHolder = layoutInflaterHolder;
            DataContext = source;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }
        public object DataContext { get; set; }

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingInflate(resourceId, viewGroup, viewGroup != null);

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot) => CommonInflate(resourceId, viewGroup, attachToRoot);

        /// <summary>
        /// A plain inflation: the layout's MvvmCross bind attributes are not read and nothing binds
        /// to DataContext.
        /// </summary>
        protected virtual View CommonInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot) => LayoutInflater.From(_DroidContext).Inflate(resourceId, viewGroup, attachToRoot);
    }

    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>The fragment's layout, inflated in its activity.</summary>
        public static View BindingInflate(this AndroidX.Fragment.App.Fragment fragment, int resourceId, ViewGroup viewGroup) => LayoutInflater.From(fragment.Activity).Inflate(resourceId, viewGroup);
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    using global::Android.Util;

    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public class MvxListView : ViewGroup
    {
        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class MvxSpinner : ViewGroup
    {
        /// <summary>A spinner has a background of its own (its drop-down arrow).</summary>
        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Background = new global::Android.Graphics.Drawables.Drawable();
        }
    }
}
