/*
 * Shows the login alert as a transparent dialog-style activity with a dialog window animation;
 * NoHistory keeps it off the back stack once the user leaves it.
 */
using Android.App; using Android.OS; using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Login Alert", Theme = "@style/Theme.TransparentAlert", NoHistory = true)]
    public class AlertLoginView : BaseView<AlertLoginViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Window.Attributes.WindowAnimations =  Resource.Style.DialogAnimation;
            SetContentView(Resource.Layout.AlertLoginView);
        }
    }
}
