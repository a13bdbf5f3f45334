/*
 * A payment activity bound to PaymentViewModel. The view model's CloseDialog finishes the
 * activity. Activity results go only to the base class.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Util;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid;
using MvvmCross.Platforms.Android.Views;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Payment View")]
    public class PaymentView : BaseView<PaymentViewModel>
    {
      protected override void OnCreate(Bundle savedInstanceState)
      {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.view_payment);
        // As DialogPricingView does: the inherited close (and a completed purchase) closes this screen.
        ViewModel.CloseDialog = Finish;
      }

      protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
      {
        base.OnActivityResult(requestCode, resultCode, data);
      }
    }
}
