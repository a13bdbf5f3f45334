/*
 * Builds a fragment whose view is inflated with MvvmCross data binding from the SlideTextView
 * layout, and keeps the same fragment instance when its activity is recreated.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Renvevik.App.Droid.Views
{
    [Register("renvevik.app.droid.views.SlideTextView")]
    public class SlideTextView : MvxFragment
    {
        public SlideTextView()
        {
            // Keeps this instance across configuration changes such as rotation instead of
            // creating a new fragment.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            
            var view = this.BindingInflate(Resource.Layout.SlideTextView, null);       
            
            return view;
        }
    }
}
