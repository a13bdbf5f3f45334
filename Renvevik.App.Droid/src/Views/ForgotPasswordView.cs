/*
 * A forgot-password activity that shows its layout and lets a tap on the main layout dismiss the
 * keyboard.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using MvvmCross.Platforms.Android.Views;
using Xamarin.Essentials;
using UserDialogs = Acr.UserDialogs.UserDialogs;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "ForgotPasswordView")]
    public class ForgotPasswordView : MvxActivity
    {
      protected override void OnCreate(Bundle savedInstanceState)
      {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.view_forgotpassword);

        var mainLayout = FindViewById<RelativeLayout>(Resource.Id.mainLayout);
        Utility.AddDismissKeyboardEvent(mainLayout, this);
      }
    }
}
