/*
 * Shows the add-audio screen. When a finger lifts outside the central panel, the view model's
 * cancel command runs. When the view model raises its metadata callback with a file path, the
 * file's duration and bytes are written back to it. Both handlers capture the single view model
 * cast in OnCreate, so they act on the same instance.
 */
using Android.App;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Add Audio")]
    public class AddVaultItemAudioView : BaseView
  {
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.view_additem_audio);
      var viewModel = (AddVaultItemAudioViewModel)ViewModel;

      var completeNoteLayout = FindViewById<RelativeLayout>(Resource.Id.completeNoteLayout);

      RelativeLayout mainLayout = FindViewById<RelativeLayout>(Resource.Id.mainLayout);
      Utility.AddDismissKeyboardEvent(mainLayout, this);
      // The touch is never marked handled, so it still reaches other listeners.
      mainLayout.Touch += (sender, e) =>
      {
        if (e.Event.Action == MotionEventActions.Up)
        {
          //get the touch coordinates
          float x = e.Event.RawX;
          float y = e.Event.RawY;

          // These bounds are screen positions, like the raw touch position.
          int[] completeNoteLocation = new int[2];
          completeNoteLayout.GetLocationOnScreen(completeNoteLocation);
          int outsideViewLeftBorder = completeNoteLocation[0];
          // For example, a panel at screen x 100 with Width 300 and padding 20 on each side gets a
          // right border of 440, so a lift at x 450 lies outside.
          int outsideViewRightBorder = outsideViewLeftBorder + completeNoteLayout.Width + completeNoteLayout.PaddingLeft + completeNoteLayout.PaddingRight;
          int outsideViewTopBorder = completeNoteLocation[1];
          int outsideViewBottomBorder = outsideViewTopBorder + completeNoteLayout.Height + completeNoteLayout.PaddingTop + completeNoteLayout.PaddingBottom;

          // The comparisons are strict, so a lift exactly on a border counts as outside and
          // cancels.
          bool isClickInsideView = x > outsideViewLeftBorder && x < outsideViewRightBorder && y > outsideViewTopBorder && y < outsideViewBottomBorder;

          if (!isClickInsideView)
          {
            (viewModel).CancelProceedCommand.Execute(null);
            e.Handled = false;
            return;
          }
        }
        e.Handled = false;
      };

      (viewModel).GetMetaDataAction += async (string filePath) =>
      {
        // A null or blank path leaves both DurationSecs and Data untouched.
        if(!string.IsNullOrWhiteSpace(filePath))
        {
          MediaMetadataRetriever metaRetriever = new MediaMetadataRetriever();
          await metaRetriever.SetDataSourceAsync(filePath);
          // The duration is only set when the metadata holds a readable value.
          int durationMilliSecs;
          if (int.TryParse(metaRetriever.ExtractMetadata(MetadataKey.Duration), out durationMilliSecs))
          {
            // Integer division truncates. For example 2999 ms gives 2 seconds.
            viewModel.DurationSecs = durationMilliSecs / 1000;
          }
          // The bytes are read after the awaited metadata step, so Data is set last and holds the
          // whole file.
          viewModel.Data = System.IO.File.ReadAllBytes(filePath);
        }
      };
    }
  }
}
