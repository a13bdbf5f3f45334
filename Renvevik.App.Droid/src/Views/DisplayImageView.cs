/*
 * Shows an image in a transparent-themed activity, laid out from the DisplayImageView layout.
 */
using Android.App; using Android.OS;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "DisplayImageView", Theme = "@style/Theme.Transparent")]
    public class DisplayImageView : BaseView
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.DisplayImageView);
        }
    }
}
