/*
 * Shows the dashboard's add options in a transparent-themed activity, laid out from the
 * DashboardAddView layout.
 */
using Android.App; using Android.OS;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "DashboardAddView", Theme = "@style/Theme.Transparent")]
    public class DashboardAddView : BaseView
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.DashboardAddView);
        }
    }
}
