/*
 * Shows the form for adding a finance item and hides the keyboard when the main layout is tapped.
 * On back, a new item asks ConfirmGoBack before closing; the item type's text is the label, and
 * the title and description are the values passed in.
 */
using MvvmCross.Platforms.Android.Views; using Android.App; using Android.Widget; using Android.OS; using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "AddFinanceItemView")]
    public class AddFinanceItemView : BaseView
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AddFinanceItemView);
            var linearLayout = FindViewById<RelativeLayout>(Resource.Id.main_content);
            Utility.AddDismissKeyboardEvent(linearLayout, this);
        }

        public override async void OnBackPressed()
        {
            var viewModel = (AddFinanceItemViewModel)ViewModel;
            
            // Items that are not new close at once, with no prompt.
            var CanGoBack = !viewModel.NewItem;
            if (!CanGoBack)
                CanGoBack = await viewModel.ConfirmGoBack(viewModel.ItemType.ToString(), new string[] { viewModel.Title, viewModel.Description });

            if (CanGoBack)
                base.OnBackPressed();
        }
    }
}
