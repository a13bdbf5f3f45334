/*
 * Shows the add-file screen, whose only behaviour here is cancelling: when a finger lifts outside
 * the central panel, the view model's cancel command runs. The panel's on-screen box is measured
 * on every lift, so it follows layout changes, and the touch is passed on in every case.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Snackbar;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.ViewModels;
using Java.IO;
using Android.Runtime;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Add File")]
    public class AddVaultItemFileView : BaseView
  {
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.view_additem_file);
      // The cast throws if the screen is opened with a different view model type.
      var viewModel = (AddVaultItemFileViewModel)ViewModel;

      var completeNoteLayout = FindViewById<RelativeLayout>(Resource.Id.completeNoteLayout);

      RelativeLayout mainLayout = FindViewById<RelativeLayout>(Resource.Id.mainLayout);
      Utility.AddDismissKeyboardEvent(mainLayout, this);
      // The touch is never consumed, so other touch listeners and child views still see it.
      mainLayout.Touch += (sender, e) =>
      {
        // Down and Move events skip the bounds test entirely.
        if(e.Event.Action == MotionEventActions.Up)
        {
          //get the touch coordinates
          float x = e.Event.RawX;
          float y = e.Event.RawY;

          // On-screen panel bounds are tested against raw screen coordinates.
          int[] panelLocation = new int[2];
          completeNoteLayout.GetLocationOnScreen(panelLocation);
          int outsideViewLeftBorder = panelLocation[0];
          int outsideViewRightBorder = outsideViewLeftBorder + completeNoteLayout.Width + completeNoteLayout.PaddingLeft + completeNoteLayout.PaddingRight;
          int outsideViewTopBorder = panelLocation[1];
          // Height plus top and bottom padding, so a panel at y 200 with Height 400 and padding 10
          // and 10 ends at 620.
          int outsideViewBottomBorder = outsideViewTopBorder + completeNoteLayout.Height + completeNoteLayout.PaddingTop + completeNoteLayout.PaddingBottom;

          // A point on any edge fails the strict tests and so counts as outside.
          bool isClickInsideView = x > outsideViewLeftBorder && x < outsideViewRightBorder && y > outsideViewTopBorder && y < outsideViewBottomBorder;

          // Only a finger lift outside the panel cancels the add.
          if (!isClickInsideView)
          {
            (viewModel).CancelProceedCommand.Execute(null);
            e.Handled = false;
            return;
          }
        }
        e.Handled = false;
      };

    }
  }
}
