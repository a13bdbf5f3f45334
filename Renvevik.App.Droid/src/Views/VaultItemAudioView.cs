/*
 * Shows an audio vault item. When the view model raises ProcessFileDataAction with the audio
 * bytes, the view writes them to cache/audio and reads the duration with MediaMetadataRetriever.
 * It then stores the file path, the duration in seconds and a size label back on the view model.
 */
using Android.App;
using Android.Media;
using Android.OS;
using Renvevik.App.Core.ViewModels;
using File = System.IO.File;

namespace Renvevik.App.Droid.Views
{
  [Activity(Label = "Vault Audio")]
  public class VaultItemAudioView : BaseView
  {
    private string _FilePath;

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.view_vault_item_audio);

      var viewModel = (VaultItemAudioViewModel)ViewModel;

      (viewModel).ProcessFileDataAction += async (data) =>
      {
        var filePath = SaveFileToDisk(data, viewModel.Filename);
        MediaMetadataRetriever metaRetriever = new MediaMetadataRetriever();
        await metaRetriever.SetDataSourceAsync(filePath);
        int durationMilliSecs;
        // If the duration metadata is missing or cannot be parsed, TryParse leaves the value at 0,
        // so DurationSecs becomes 0.
        int.TryParse(metaRetriever.ExtractMetadata(MetadataKey.Duration), out durationMilliSecs);

        viewModel.FilePath = filePath;
        // Integer division truncates, so 2999 ms becomes 2 seconds.
        viewModel.DurationSecs = durationMilliSecs / 1000;

        var fileSizeText = string.Empty;

        // The size is taken from viewModel.Data, not from the data argument. For example,
        // 3,500,000 bytes gives 3418.0 KB, which is above 1024, so the label shows "3 MB". 500,000
        // bytes gives "488.3 KB".
        var FileSizeKb = System.Math.Round(viewModel.Data.Length / 1024.0, 1);

        if (FileSizeKb > 1024)
        {
          fileSizeText = string.Format("{0} MB", System.Math.Round(FileSizeKb / 1024.0));
        }
        else
        {
          fileSizeText = string.Format("{0} KB", FileSizeKb);
        }

        viewModel.FileSizeText = fileSizeText;
      };
    }

    public string SaveFileToDisk(byte[] data, string fileName)
    {
      var cachePath = System.IO.Path.Combine(CacheDir.AbsolutePath, "audio");

      if(!System.IO.Directory.Exists(cachePath))
      {
        System.IO.Directory.CreateDirectory(cachePath);
      }

      // Spaces and directory parts are stripped from the name. A file with the same resulting name
      // overwrites the earlier one, and the last path is kept in _FilePath.
      _FilePath = System.IO.Path.Combine(cachePath, System.IO.Path.GetFileName(fileName.Replace(" ", string.Empty)));

      File.WriteAllBytes(_FilePath, data);
      return _FilePath;
    }
  }
}
