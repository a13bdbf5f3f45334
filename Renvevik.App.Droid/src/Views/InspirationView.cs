/*
 * Shows the inspiration screen as an MvvmCross activity bound to InspirationViewModel; it only
 * inflates inspiration_view.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Views;
using Renvevik.App.Core.ViewModels;


namespace Renvevik.App.Droid.Views
{
    /// <summary>
    /// Declaring screen size, orientation and keyboard changes as handled stops Android from
    /// recreating the activity when they occur.
    /// </summary>
    [Activity(Label = "Inspiration", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class InspirationView : MvxActivity<InspirationViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.inspiration_view);
        }
    }
}
