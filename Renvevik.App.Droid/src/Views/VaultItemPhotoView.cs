/*
 * A vault-image activity that shows the view_vault_item_photo layout.
 */
using Android.App;
using Android.OS;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Vault Image")]
    public class VaultItemPhotoView : BaseView
  {
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.view_vault_item_photo);
    }
  }
}
