/*
 * A vault-file activity that shows the view_vault_item_file layout. SaveFileToDisk writes the
 * bytes to the cache's "pdf" folder, the same folder DisplayPDFView uses, with spaces and
 * directory parts stripped from the name. It overwrites any file of the same name and keeps the
 * path in _FilePath.
 */
using Android.App;
using Android.OS;
using File = System.IO.File;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Vault File")]
    public class VaultItemFileView : BaseView
  {
    private string _FilePath;

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.view_vault_item_file);
    }

    public string SaveFileToDisk(byte[] data, string fileName)
    {
      var cachePath = System.IO.Path.Combine(CacheDir.AbsolutePath, "pdf");

      if(!System.IO.Directory.Exists(cachePath))
      {
        System.IO.Directory.CreateDirectory(cachePath);
      }

      _FilePath = System.IO.Path.Combine(cachePath, System.IO.Path.GetFileName(fileName.Replace(" ", string.Empty)));

      File.WriteAllBytes(_FilePath, data);
      return _FilePath;
    }
  }
}
