/*
 * Loads one image item and its bytes for the current artist. MvvmCross calls Prepare first, where
 * the base class fills in name, date and type from the profile's resources. Initialize then
 * downloads the file by ID and stores the name, the bytes and a readable size. Filename drives
 * HaveFile, and Data feeds both the base EditCommand through GetData and ViewPictureCommand. Any
 * download failure is caught, shown through ReportError, and noted in LoadingText.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Renvevik.App.Core.ViewModels
{
	/// <summary>
	/// View model for an image. It downloads the bytes for the preview, the full-screen view and
	/// the photo editor.
	/// </summary>
	public class VaultItemPhotoViewModel
        : VaultItemViewModel
    {

        #region Public Properties

        /// <summary>
        /// FileSizeText is set only after a successful download. If the download fails, it stays
        /// null.
        /// </summary>
        private string _FileSizeText;
        public string FileSizeText
        {
            get { return _FileSizeText; }
            set { SetProperty(ref _FileSizeText, value); }
        }


        private byte[] _Data;
        public byte[] Data
        {
            get { return _Data; }
            set { SetProperty(ref _Data, value); }
        }

        private string _Filename;
        public string Filename
        {
            get { return _Filename; }
            set
            {
                SetProperty(ref _Filename, value);
                RaisePropertyChanged("HaveFile");
            }
        }

        private string _LoadingText;
        public string LoadingText
        {
            get { return _LoadingText; }
            set { SetProperty(ref _LoadingText, value); }
        }

        /// <summary>
        /// HaveFile depends on Filename, so the Filename setter raises this property's change
        /// notice.
        /// </summary>
        public bool HaveFile => !string.IsNullOrWhiteSpace(Filename);


        #endregion Public Properties


        public VaultItemPhotoViewModel(IMvxMessenger messenger) : base(messenger)
        { }

        public VaultItemPhotoViewModel(Resource resource, System.Windows.Input.ICommand deleteCommand) : base(resource, deleteCommand)
        { }

        public override void Prepare(VaultItemViewModelNavigation parameter)
        {
            base.Prepare(parameter);
            // This is the same ID test the base Prepare uses. LoadUserDetails still runs when no
            // matching resource was found.
            if (!string.IsNullOrWhiteSpace(parameter?.ID) || !string.IsNullOrWhiteSpace(parameter?.ClientID))
            {
                // Refresh permissions
                LoadUserDetails();
            }

        }

        protected override void LoadItem(Resource resource)
        {
            base.LoadItem(resource);

        }

        public override async Task Initialize()
        {
            // The base Initialize is awaited before the download begins.
            await base.Initialize();

            LoadingText = "Downloading image...";

            var resourceService = Mvx.IoCProvider.Resolve<IResourceService>();

            try
            {
                // ID was set by LoadItem during Prepare. A null anywhere in the profile chain
                // throws inside the try, so it ends up in the last catch.
                var file = await resourceService.GetFile(UserProfile.Instance.User.CurrentArtist.ID, ID);

                // Filename is set before Data, so bindings can briefly see HaveFile as true while
                // Data is still null.
                Filename = file.Filename;
                Data = file.Data;

                // This is the same size rule as for attachments. KB is rounded to one decimal, and
                // anything above 1024 KB shows whole MB.
                double filesizeKb = Math.Round(file.Length / 1024D, 1);
                // At exactly 1,048,576 bytes this gives 1024 KB, which is not above the limit, so
                // it shows "1024 KB". At 1,100,000 bytes it gives 1074.2 KB, then 1.049 MB, which
                // rounds to "1 MB".
                if (filesizeKb > 1024D)
                {
                    FileSizeText = $"{ Math.Round(filesizeKb / 1024D) } MB";
                }
                else
                {
                    FileSizeText = $"{ (filesizeKb) } KB";
                }



            }
            catch (OfflineException)
            {
                // A successful download leaves LoadingText as "Downloading image...". Only a
                // failure changes it.
                LoadingText = "Unable to load file";
                ReportError("It looks like you're currently offline, please connect to the internet to be able to view the file");
            }
            catch (HostUnreachableException)
            {
                LoadingText = "Unable to load file";
                ReportError("It looks like we can't connect to the server, please check your connection and try again");
            }
            catch (SimpleHttpResponseException e)
            {
                LoadingText = "Unable to load file";
                // A 401 is shown as an expired session and is not logged.
                if (e.StatusCode == HttpStatusCode.Unauthorized)
                {
                    ReportError("It looks like your session might have expired, please logout, log back in, and try again");
                }
                else
                {
                    LogException(e);
                    ReportError("Sorry, something went wrong!");
                }

            }
            catch (Exception e)
            {
                // The catch-all logs the error and shows a generic message. The exception is not
                // thrown again, so Initialize still completes.
                LoadingText = "Unable to load file";
                LogException(e);
                ReportError("Sorry, something went wrong!");
            }

        }

        /// <summary>
        /// This gives the downloaded bytes to the base EditCommand, which Base64-encodes them for
        /// the photo editor. It is null until the download succeeds.
        /// </summary>
        protected override byte[] GetData()
        {
            return Data;
        }


        #region Commands

        public ICommand ViewPictureCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Taps before the download finishes, or after it fails, do nothing.
                    if (Data != null)
                    {
                        // The image is passed to the next screen as a Base64 string in the
                        // navigation parameter, not as raw bytes.
                        NavigationService.Navigate<DisplayImageViewModel, DisplayImageViewModelNavigation>(new DisplayImageViewModelNavigation() {
                            Data = Convert.ToBase64String(Data)
                        });

                    }

                });
            }
        }

        #endregion Commands

    }
}
