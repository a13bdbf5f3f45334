/*
 * A logout alert shown with a transparent theme and a fade-in animation. NoHistory keeps it out of
 * the back stack once the user leaves it.
 */
using Android.App;
using Android.Content.Res;
using Android.OS;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Logout Alert", Theme = "@style/Theme.TransparentAlert", NoHistory = true)]
    public class AlertLogoutNotificationsView : BaseView<AlertLogoutNotificationsViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Window.Attributes.WindowAnimations = Resource.Style.FadeInAnimationStyle_StaticTitle;
            SetContentView(Resource.Layout.view_alert_logout_notifications);
        }
   }
}
