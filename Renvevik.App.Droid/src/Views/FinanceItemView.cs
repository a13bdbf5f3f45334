/*
 * Activity that runs the base view's creation and then shows the finance item layout, adding
 * nothing else.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Airbnb.Lottie;
using MvvmCross.Binding.BindingContext;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Finance Item View")]
    public class FinanceItemView : BaseView
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout is set only after base creation has run.
            SetContentView(Resource.Layout.finance_item_view);
        }
    }
}
