/*
 * Shows the form for adding a task and hides the keyboard when its main layout is tapped. On back,
 * an existing task closes at once, while a new one closes only if ConfirmGoBack, given the name
 * and description, returns true.
 */
using MvvmCross.Platforms.Android.Views; using Android.App; using Android.Widget; using Android.OS; using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Add Task View")]
    public class AddTaskView : BaseView
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AddTaskView);
            var linearLayout = FindViewById<RelativeLayout>(Resource.Id.main_content);
            Utility.AddDismissKeyboardEvent(linearLayout, this);
        }

        public override async void OnBackPressed()
        {
            var viewModel = (AddTaskViewModel)ViewModel;
            
            var CanGoBack = !viewModel.NewTask;
            if (!CanGoBack)
                CanGoBack = await viewModel.ConfirmGoBack("Task", new string[] { viewModel.Name, viewModel.Description });

            if (CanGoBack)
                base.OnBackPressed();
        }
    }
}
