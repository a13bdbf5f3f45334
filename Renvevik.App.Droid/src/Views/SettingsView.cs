/*
 * Settings activity that only shows the view_settings layout, bound to a SettingsViewModel.
 */
using Android.App;
using Android.OS;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid;
using MvvmCross.Platforms.Android.Views;

namespace Renvevik.App.Droid.Views
{
  [Activity(Label = "Settings")]
  public class SettingsView : BaseView<SettingsViewModel>
  {
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.view_settings);
    }
  }
}
