/*
 * Shows the add-goal form and hides the keyboard when its main layout is tapped; it derives from
 * MvxActivity directly, so BaseView's permission forwarding does not apply.
 */
using MvvmCross.Platforms.Android.Views; using Android.App; using Android.Widget; using Android.OS;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "AddGoalView")]
    public class AddGoalView : MvxActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AddGoalView);
            var linearLayout = FindViewById<RelativeLayout>(Resource.Id.main_content);
            Utility.AddDismissKeyboardEvent(linearLayout, this);
        }
    }
}
