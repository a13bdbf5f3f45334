/*
 * Shows the add-photo screen and cancels it when a finger lifts outside the central panel. On each
 * lift the panel's on-screen box is computed, and the raw touch position is tested against it
 * before the view model's cancel command runs.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Add Photo")]
    public class AddVaultItemPhotoView : BaseView
  {
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.view_additem_photo);
      // The touch handler captures this variable, so the cancel command runs on the view model
      // cast here in OnCreate.
      var viewModel = (AddVaultItemPhotoViewModel)ViewModel;

      var completeNoteLayout = FindViewById<RelativeLayout>(Resource.Id.completeNoteLayout);

      RelativeLayout mainLayout = FindViewById<RelativeLayout>(Resource.Id.mainLayout);
      Utility.AddDismissKeyboardEvent(mainLayout, this);
      // Touches are passed on rather than consumed.
      mainLayout.Touch += (sender, e) =>
      {
        if (e.Event.Action == MotionEventActions.Up)
        {
          //get the touch coordinates
          float x = e.Event.RawX;
          float y = e.Event.RawY;

          // Bounds are in screen coordinates and padding is added beyond Width and Height.
          int[] location = new int[2];
          // The location is read at lift time rather than once, so a moved or resized panel is
          // measured where it is now.
          completeNoteLayout.GetLocationOnScreen(location);
          int outsideViewLeftBorder = location[0];
          int outsideViewRightBorder = outsideViewLeftBorder + completeNoteLayout.Width + completeNoteLayout.PaddingLeft + completeNoteLayout.PaddingRight;
          int outsideViewTopBorder = location[1];
          int outsideViewBottomBorder = outsideViewTopBorder + completeNoteLayout.Height + completeNoteLayout.PaddingTop + completeNoteLayout.PaddingBottom;

          // The comparisons are strict: for bounds running from x 50 to 350, a lift at exactly 350
          // is outside.
          bool isClickInsideView = x > outsideViewLeftBorder && x < outsideViewRightBorder && y > outsideViewTopBorder && y < outsideViewBottomBorder;

          // Only a lift outside the panel cancels.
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
