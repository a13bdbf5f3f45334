/*
 * A tag-selection activity whose main layout dismisses the keyboard when tapped.
 */
using Android.App;
using Android.OS;
using Renvevik.App.Core;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid;
using MvvmCross.Platforms.Android.Views;

namespace Renvevik.App.Droid.Views
{
  [Activity(Label = "Select Tags")]
  public class SelectVaultTagsView : BaseView
  {
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.view_select_vault_tags);

      var mainLayout = FindViewById<Android.Widget.RelativeLayout>(Resource.Id.mainLayout);
      Utility.AddDismissKeyboardEvent(mainLayout, this);
    }
  }
}
