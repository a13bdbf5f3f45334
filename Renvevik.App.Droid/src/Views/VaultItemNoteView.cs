/*
 * A vault-note activity that shows the view_vault_item_note layout.
 */
using Android.App;
using Android.OS;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Vault Note")]
    public class VaultItemNoteView : BaseView
    {
      protected override void OnCreate(Bundle savedInstanceState)
      {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.view_vault_item_note);
      }
    }
}
