/*
 * Vault item links activity, bound to VaultLinksViewModel, that shows the view_vault_item_link
 * layout.
 */
using Android.App;
using Android.OS;
using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Droid.Views
{
  [Activity(Label = "Vault Item Links")]
  public class VaultLinksView : BaseView<VaultLinksViewModel>
  {
    public VaultLinksView() : base()
    {
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.view_vault_item_link);
    }
  }
}
