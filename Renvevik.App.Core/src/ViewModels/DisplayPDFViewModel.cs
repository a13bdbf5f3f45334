/*
 * Shows a PDF from either a stored file or base64 data handed over at navigation, and lets the
 * user download it. MvvmCross calls Prepare with the navigation parameter before Initialize.
 * Initialize then fills Bytes and Filename and raises FileLoadedAction for the view.
 * DownloadFileCommand checks the storage permission and asks for it if needed. Once access is
 * granted, it calls DownloadFileAction, which the view supplies to save the bytes.
 */
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.Models;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Renvevik.App.Core.ViewModels
{
    public class DisplayPDFViewModel
        : BaseViewModel, IMvxViewModel<DisplayPDFViewModelNavigation>
    {
		#region Services

		private readonly IResourceService _ResourceService;

		#endregion

		#region Constructor

		public DisplayPDFViewModel(IResourceService resourceService)
        {
            _ResourceService = resourceService;
        }

		#endregion

		#region Public Properties

		public Action DownloadFileAction { get; set; }

        public Action FileLoadedAction { get; set; }

		#endregion

		#region Public Bindings

		private DisplayPDFViewModelNavigation _Parameter;
		/// <summary>
		/// Stores the parameter for Initialize; it is not read before then.
		/// </summary>
		public void Prepare(DisplayPDFViewModelNavigation parameter)
        {
            _Parameter = parameter;
        }

        System.Byte[] _Bytes;
        public System.Byte[] Bytes
        {
            get { return _Bytes; }
            set
            {
                SetProperty(ref _Bytes, value);
            }
        }

		private String _Filename;
        public String Filename
        {
            get { return _Filename; }
            set
            {
                SetProperty(ref _Filename, value);
            }
        }

        /// <summary>
        /// A blank Filename means no file was loaded, so an error is reported instead. When
        /// permission is not yet granted, the rationale toast comes before the system request. An
        /// Unknown result after the request shows no message.
        /// </summary>
        public ICommand DownloadFileCommand => new MvxAsyncCommand (async () => 
        {
            if (!String.IsNullOrWhiteSpace(Filename))
            {
                var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (storageStatus != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                    {
                        Toast("We need access to the storage so we can download the file");
                    }

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    storageStatus = results[Permission.Storage];
                }

                if (storageStatus == PermissionStatus.Granted)
                {
                    // The loading dialog closes as soon as DownloadFileAction returns, so any work
                    // the action starts in the background is not covered by it.
                    using (UserDialogs.Loading("Downloading document..."))
                    {
                        DownloadFileAction?.Invoke();
                    }
                }
                else if (storageStatus != PermissionStatus.Unknown)
                {
                    Toast("Access denied, unable to download the file. Please try again.");
                }
            }
            else
            {
                ReportError("Sorry, we haven't been able to load the file");
            }
        });

		#endregion

		#region Base Methods

		/// <summary>
		/// A resource ID takes priority over inline data. FileLoadedAction runs even when the
		/// parameter has neither, leaving Bytes and Filename unset. Offline and unreachable-host
		/// errors are reported with their own messages. Other exceptions end the load without a
		/// message, and FileLoadedAction is then not called.
		/// </summary>
		public override async Task Initialize()
        {
            await base.Initialize();

            try
            {
                if (_Parameter?.ID != null)
                {
                    // Fetches the file from the resource service, scoped to the current artist's
                    // ID.
                    File file = await _ResourceService.GetFile(UserProfile.Instance.User.CurrentArtist.ID, _Parameter.ID);

                    Bytes = file.Data;
                    Filename = file.Filename;
                }
                else if (_Parameter?.Data != null)
                {
                    // Data must be valid base64; a malformed string throws and falls into the
                    // final catch.
                    Bytes = Convert.FromBase64String(_Parameter.Data);
                    Filename = _Parameter.Filename;
                }

                FileLoadedAction?.Invoke();
            }
            catch (OfflineException)
            {
                ReportError("It looks like you're currently offline, please connect to the internet to be able to load the document");
            }
            catch (HostUnreachableException)
            {
                ReportError("It looks like we can't connect to the server, please check your connection and try again");
            }
            catch (System.Exception)
            {
            }
        }

		#endregion
	}
}
