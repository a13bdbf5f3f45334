/*
 * Shows a PDF that the view model holds as bytes. The bytes are written to the cache and opened in
 * the pdf.js viewer bundled in the assets, inside a WebView. If the view model has no file name
 * yet, loading waits until it calls FileLoadedAction. Once the file is saved, the view sets
 * DownloadFileAction, which copies the cached file into the app's external Downloads folder,
 * registers it with DownloadManager and shows a toast. The toast offers to open the copy in
 * another app.
 */
using System;
using System.Net;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Renvevik.App.Core.ViewModels;
using File = System.IO.File;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "View PDF")]
    public class DisplayPDFView : BaseView
  {
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.view_display_pdf);

      var viewModel = (DisplayPDFViewModel)ViewModel;

      // A file name that is already set means the bytes are in hand, so the viewer loads now and
      // no callback is set.
      if (!string.IsNullOrWhiteSpace(viewModel.Filename))
      {
        Initialise();
        return;
      }

      viewModel.FileLoadedAction = () =>
      {
        Initialise();
      };
    }

    private void Initialise()
    {
      var viewModel = (DisplayPDFViewModel)ViewModel;

      if (!string.IsNullOrWhiteSpace(viewModel.Filename))
      {
        var localPath = SaveFileToDisk(viewModel.Bytes, viewModel.Filename);
        var webView = FindViewById<WebView>(Resource.Id.webView);
        webView.Settings.JavaScriptEnabled = true;
        // The asset-hosted viewer has to read a file outside the assets folder, which needs file
        // access from file URLs. Universal access is not needed and stays off.
        webView.Settings.AllowUniversalAccessFromFileURLs = false;
        webView.Settings.AllowFileAccess = true;
        webView.Settings.AllowFileAccessFromFileURLs = true;
        // The path is URL-encoded because it becomes the value of the viewer's "file" query
        // parameter, so its slashes become %2F.
        var convertedPath = WebUtility.UrlEncode(localPath);
        webView.LoadUrl($"file:///android_asset/pdfjs/web/viewer.html?file={convertedPath}");

        // The download action captures the cached path, so downloading only works once this method
        // has saved the file.
        viewModel.DownloadFileAction = () => { DownloadFile(localPath, viewModel.Filename); };
      }
    }

    private string SaveFileToDisk(byte[] data, string fileName)
    {
      var cachePath = System.IO.Path.Combine(CacheDir.AbsolutePath, "pdf");

      if(!System.IO.Directory.Exists(cachePath))
      {
        System.IO.Directory.CreateDirectory(cachePath);
      }

      // Spaces are removed and any directory part is dropped, so "My Report.pdf" becomes
      // cache/pdf/MyReport.pdf. A later file with the same name overwrites it.
      var cachedFilePath = System.IO.Path.Combine(cachePath, System.IO.Path.GetFileName(fileName.Replace(" ", string.Empty)));

      File.WriteAllBytes(cachedFilePath, data);
      return cachedFilePath;
    }

    public void DownloadFile(string localFilePath, string filename)
    {
      try
      {
        if (File.Exists(localFilePath))
        {
          filename = System.IO.Path.GetFileName(filename);
          var downloadPath = System.IO.Path.Combine(ApplicationContext.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath, filename);

          // If the name is already taken, a timestamp is inserted before each dot, so "a.pdf"
          // becomes "a_<yyyyMMddHHmmssfff>.pdf".
          if (File.Exists(downloadPath))
          {
            var updatedFilename = filename.Replace(".", "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".");
            downloadPath = downloadPath.Replace(filename, updatedFilename);
          }

          File.Copy(localFilePath, downloadPath);
          var downloadManager = (DownloadManager)GetSystemService(DownloadService);
          // The size is read back from the copied file. The last argument shows a notification for
          // the completed download.
          downloadManager.AddCompletedDownload(filename, "Downloaded from Renvevik", true, "application/pdf", downloadPath, File.ReadAllBytes(downloadPath).Length, true);

          var viewModel = (DisplayPDFViewModel)ViewModel;
          viewModel.Toast("The download has completed successfully", new ToastAction
          {
            Text = "Open",
            Action = () =>
            {
              Java.IO.File file = new(downloadPath);
              // From API 24 the file is shared as a content URI through FileProvider, with a read
              // grant. The authority must match a FileProvider that the app declares. Older
              // versions pass a plain file URI.
              if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
              {
                Intent intent = new(Intent.ActionView);
                Android.Net.Uri _uri = AndroidX.Core.Content.FileProvider.GetUriForFile(this, $"{PackageName}.fileprovider", file);
                intent.SetDataAndType(_uri, "application/pdf");
                intent.AddFlags(ActivityFlags.NewTask);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                StartActivity(intent);
              }
              else
              {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.FromFile(file));
                intent.SetDataAndType(Android.Net.Uri.FromFile(file), "application/pdf");
                StartActivity(intent);
              }
            }
          } );
        }
      }
      catch (Exception e)
      {
        var errmsg = e.Message;
      }
    }
  }
}
