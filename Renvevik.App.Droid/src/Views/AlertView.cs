/*
 * Shows a general alert as a transparent dialog-style activity with a dialog window animation;
 * NoHistory removes it from the back stack after it is left.
 */
using Android.App; using Android.OS; using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Alert", Theme = "@style/Theme.TransparentAlert", NoHistory = true)]
    public class AlertView : BaseView<AlertViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Window.Attributes.WindowAnimations =  Resource.Style.DialogAnimation;
            SetContentView(Resource.Layout.AlertView);
        }
    }
}
