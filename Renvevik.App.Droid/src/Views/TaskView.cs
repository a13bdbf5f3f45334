/*
 * An activity that shows the shared view_base layout instead of a layout of its own.
 */
using Android.App;
using Android.OS;
using Java.Util;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid;
using MvvmCross.Platforms.Android.Views;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "TaskView")]
    public class TaskView : BaseView
    {
      protected override void OnCreate(Bundle savedInstanceState)
      {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.view_base);
      }
    }
}
