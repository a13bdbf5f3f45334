/*
 * Downloads one attachment vault item and works out the text shown for its size. Prepare clears
 * HaveFile. Initialize fetches the file and fills Filename, Data and FileSizeText, and sets
 * HaveFile to true only if every step succeeds. ViewFileCommand opens the PDF viewer by ID, but
 * only once a filename is present, which happens only after a successful download.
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
using Plugin.AudioRecorder;

namespace Renvevik.App.Core.ViewModels
{
	public class VaultItemFileViewModel
        : VaultItemViewModel
    {

        #region Public Properties

        private string _Filename;
        public string Filename
        {
            get { return _Filename; }
            set { SetProperty(ref _Filename, value); }
        }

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


        private string _LoadingText;
        public string LoadingText
        {
            get { return _LoadingText; }
            set { SetProperty(ref _LoadingText, value); }
        }



        /// <summary>
        /// A stored flag, not a computed one: it is false from Prepare until a download succeeds.
        /// </summary>
        private bool _HaveFile;
        public bool HaveFile
        {
            get { return _HaveFile; }
            set { SetProperty(ref _HaveFile, value); }
        }

        #endregion Public Properties


        public VaultItemFileViewModel(IMvxMessenger messenger) : base(messenger)
        { }

        public VaultItemFileViewModel(Resource resource, System.Windows.Input.ICommand deleteCommand) : base(resource, deleteCommand)
        { }

        public override void Prepare(VaultItemViewModelNavigation parameter)
        {
            base.Prepare(parameter);
            if (!string.IsNullOrWhiteSpace(parameter?.ID) || !string.IsNullOrWhiteSpace(parameter?.ClientID))
            {
                // Refresh permissions
                LoadUserDetails();
            }

            // Cleared after loading, so the view shows no file until Initialize has fetched it.
            HaveFile = false;

        }

        protected override void LoadItem(Resource resource)
        {
            base.LoadItem(resource);

        }

        public override async Task Initialize()
        {
            await base.Initialize();

            LoadingText = "Loading file details...";

            var resourceService = Mvx.IoCProvider.Resolve<IResourceService>();

            try
            {
                var file = await resourceService.GetFile(UserProfile.Instance.User.CurrentArtist.ID, ID);

                Filename = file.Filename;
                Data = file.Data;

                // The size is kilobytes rounded to one decimal place; for example, 1,536 bytes
                // gives 1.5 KB, and 1,048,576 bytes gives exactly 1024, which is not above 1024
                // and so shows as "1024 KB".
                double filesizeKb = Math.Round(file.Length / 1024D, 1);
                if (filesizeKb > 1024D)
                {
                    // Above 1024 KB the size is shown in whole megabytes using Math.Round's
                    // default to-even rounding; for example, 2,621,440 bytes gives 2560 KB, then
                    // 2.5, which rounds to "2 MB".
                    FileSizeText = $"{ Math.Round(filesizeKb / 1024D) } MB";
                }
                else
                {
                    FileSizeText = $"{ (filesizeKb) } KB";
                }

                // Reached only when the fetch and the size formatting both completed without
                // throwing.
                HaveFile = true;


            }
            catch (OfflineException)
            {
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
                // A 401 is treated as an expired session and not logged; every other status is
                // logged before the generic message is shown.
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
                LoadingText = "Unable to load file";
                LogException(e);
                ReportError("Sorry, something went wrong!");
            }

        }

        #region Commands

        /// <summary>
        /// Built fresh on each read; it uses Filename as the sign that the download succeeded.
        /// </summary>
        public ICommand ViewFileCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (!string.IsNullOrWhiteSpace(Filename))
                    {

                        // Only the ID is passed, so the viewer looks up or fetches the file itself
                        // instead of reusing Data.
                        NavigationService.Navigate<DisplayPDFViewModel, DisplayPDFViewModelNavigation>(new DisplayPDFViewModelNavigation() { ID = ID });
                    }
                    else
                    {
                        ReportError("Sorry, we haven't been able to load the file");
                    }

                });
            }
        }

        #endregion Commands

    }
}
