/*
 * Hosts a fragment built from a serialized view model request. The request string arrives in the
 * "FormsRequest" intent extra and is deserialized into an MvxViewModelRequest. The resolved
 * IFormsViewPresenter turns it into a fragment, which is added to layoutFormsFragment. Without the
 * extra, no content view is set.
 */
using MvvmCross.Core.Parse.StringDictionary; using MvvmCross.ViewModels; using Android.App; using Android.OS; using AndroidX.AppCompat.App; using AndroidX.Fragment.App; using MvvmCross;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "FormsActivity")]
    public class FormsActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var request = Intent.Extras.GetString("FormsRequest");

            if (request != null)
            {
                var presenter = Mvx.IoCProvider.Resolve<IFormsViewPresenter>();
                var deserialize = new MvxViewModelRequestCustomTextSerializer().DeserializeObject<MvxViewModelRequest>(request);

                (var _fragment, _) = presenter.GetFormsFragment(deserialize);
                SetContentView(Resource.Layout.FormsLayout);
                FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                transaction.Add(Resource.Id.layoutFormsFragment, _fragment);
                transaction.Commit();
            }
        }
    }
}
