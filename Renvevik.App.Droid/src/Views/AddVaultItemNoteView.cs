/*
 * An activity for adding a note to the vault, drawn as a panel on top of the screen. Lifting a
 * finger anywhere outside that panel runs the view model's CancelProceedCommand. The activity also
 * passes activity results on to the speech-to-text service, which needs those results to finish
 * its work.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Services;
using MvvmCross;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Add Note")]
    public class AddVaultItemNoteView : BaseView
    {
      protected override void OnCreate(Bundle savedInstanceState)
      {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.view_additem_note);
        var viewModel = (AddVaultItemNoteViewModel)ViewModel;

        var completeNoteLayout = FindViewById<RelativeLayout>(Resource.Id.completeNoteLayout);

        var mainLayout = FindViewById<RelativeLayout>(Resource.Id.mainLayout);
        Utility.AddDismissKeyboardEvent(mainLayout, this);
        // Only the finger-up action is checked. Down and move events skip the test and are left
        // unhandled.
        mainLayout.Touch += (sender, e) =>
        {
          if (e.Event.Action == MotionEventActions.Up)
          {
            //get the touch coordinates
            float x = e.Event.RawX;
            float y = e.Event.RawY;

            // Raw screen coordinates are compared with the panel's on-screen bounds.
            int[] panelLocation = new int[2];
            completeNoteLayout.GetLocationOnScreen(panelLocation);
            int outsideViewLeftBorder = panelLocation[0];
            // Padding is added on top of Width to get the right edge. For example, a panel at
            // x=100 with width 500 and 20 padding on each side gives a right edge of 640.
            int outsideViewRightBorder = outsideViewLeftBorder + completeNoteLayout.Width + completeNoteLayout.PaddingLeft + completeNoteLayout.PaddingRight;
            int outsideViewTopBorder = panelLocation[1];
            int outsideViewBottomBorder = outsideViewTopBorder + completeNoteLayout.Height + completeNoteLayout.PaddingTop + completeNoteLayout.PaddingBottom;

            // The comparisons are strict, so a touch exactly on an edge counts as outside and
            // cancels.
            bool isClickInsideView = x > outsideViewLeftBorder && x < outsideViewRightBorder && y > outsideViewTopBorder && y < outsideViewBottomBorder;

            if (!isClickInsideView)
            {
              (viewModel).CancelProceedCommand.Execute(null);
              // Handled stays false on both paths, so other handlers still receive the event.
              e.Handled = false;
              return;
            }
          }
          e.Handled = false;
        };
      }

      protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
      {
        base.OnActivityResult(requestCode, resultCode, data);
        ((SpeechToTextService)Mvx.IoCProvider.Resolve<ISpeechToTextService>())
          .HandleActivityResult(requestCode, resultCode, data);
      }
    }
}
