/*
 * Activity showing the CheckAccountView layout; NoHistory keeps it off the back stack once the
 * user leaves it, so back never returns here.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Renvevik.App.Core.ViewModels;
using MvvmCross.Navigation;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "CheckAccountView", NoHistory = true)]
    public class CheckAccountView : BaseView
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CheckAccountView);
        }
    }
}
