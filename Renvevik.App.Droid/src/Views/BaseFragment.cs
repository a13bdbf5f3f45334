/*
 * Base classes for MvvmCross fragments: a subclass supplies a layout id, which OnCreateView
 * inflates with bindings, and the generic form exposes a typed ViewModel.
 */
using MvvmCross.Platforms.Android.Views.Fragments; using MvvmCross.ViewModels; using Android.Views; using Android.OS; using MvvmCross.Platforms.Android.Binding.BindingContext; using MvvmCross.Platforms.Android.Views;

namespace Renvevik.App.Droid.Views
{
    public abstract class BaseFragment : MvxFragment
    {
        protected BaseFragment()
        {
            // Retained fragments keep the same instance, and so their fields, across configuration
            // changes.
            RetainInstance = true;
        }

        protected abstract int FragmentId { get; }

        public MvxActivity ParentActivity => (MvxActivity) Activity;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates with no parent view; the framework attaches the returned view to the
            // container.
            return this.BindingInflate(FragmentId, null);
        }
    }

    public abstract class BaseFragment<TViewModel> : BaseFragment
        where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel) base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
