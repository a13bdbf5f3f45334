/*
 * Lets the user pick a PDF for a new vault item, or load and view an existing one, and builds the
 * save request. BrowseFileCommand first gets storage permission, then stores the picked file's
 * name and bytes. Initialize takes the name from _Resource when it is present; without it, the
 * item is downloaded through IResourceService. ViewFileCommand opens the PDF screen by ID, and
 * validation and the request follow the same new-item rules as the audio screen.
 */
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Plugin.FilePicker;
using MvvmValidation;
using Renvevik.App.Core.Common.Exceptions;
using System.Net;
using Xamarin.Essentials;
using Plugin.FilePicker.Abstractions;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Acr.UserDialogs;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.NavigationModels;
using MvvmCross;
using Newtonsoft.Json;

namespace Renvevik.App.Core.ViewModels
{
    public class AddVaultItemFileViewModel : AddVaultItemViewModel<AddVaultItemViewModelNavigation>
    {
        private string _Filename;
        private byte[] _Data;
        public string Filename
        {
            get
            {
                return _Filename;
            }
            set
            {
                SetProperty(ref _Filename, value);
                // HaveFile is derived from Filename, so every change to the name must also raise
                // it.
                RaisePropertyChanged(nameof(HaveFile));
            }
        }
        public byte[] Data
        {
            get
            {
                return _Data;
            }
            set
            {
                SetProperty(ref _Data, value);
            }
        }

        public bool HaveFile => !string.IsNullOrWhiteSpace(Filename);

        public AddVaultItemFileViewModel(IResourceService resourceService, IMvxMessenger messenger) : base(messenger, resourceService)
        {

        }

        public ICommand BrowseFileCommand =>
            new MvxAsyncCommand(async () =>
            {
                if (await HavePermission())
                {
                    // The filter lists both a MIME type and an Apple type identifier for PDF. A
                    // cancelled pick returns null and keeps the previous selection.
                    var pickedFile = await CrossFilePicker.Current.PickFile(new string[] { "application/pdf", "com.adobe.pdf" });
                    if (pickedFile != null)
                    {
                        Filename = pickedFile.FileName;
                        Data = pickedFile.DataArray;
                    }
                }

            });

        /// <summary>
        /// Returns true only when storage access ends up Granted. If it is not granted yet, it may
        /// show a rationale toast and then asks once. A result of Unknown returns false without a
        /// message, and any other refusal shows a toast.
        /// </summary>
        private async Task<bool> HavePermission()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (status != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {
                    Toast("We need access to the storage so you can browse for a file");
                }

                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                // Takes the status from the result of this request, replacing the earlier check.
                status = results[Permission.Storage];
            }

            if (status == PermissionStatus.Granted)
            {
                return true;
            }
            else if (status != PermissionStatus.Unknown)
            {
                Toast( "Access denied, unable to browse files. Please try again.");
            }
            return false;
        }

        public ICommand ViewFileCommand =>
           new MvxCommand(() =>
           {
               // The PDF screen gets only the resource ID, taken from _Resource when set and from
               // ID otherwise; the local Data is not passed on.
               NavigationService.Navigate<DisplayPDFViewModel, DisplayPDFViewModelNavigation>(new DisplayPDFViewModelNavigation { ID = _Resource?.ID ?? ID });

           });



        protected override void SetValidationRules()
        {
            base.SetValidationRules();
            if (NewItem)
            {
                // Only new items must have a file chosen; existing items keep the file they
                // already have on the server.
                Validator.AddRequiredRule(() => Filename, "Looks like you forgot to select a file");
            }
        }

        /// <summary>
        /// Same as the audio request except that the picked file name is kept and the type is PDF.
        /// For a new item Data must be set, since Convert.ToBase64String throws on null.
        /// </summary>
        protected override ResourceRequest GetResourceRequest()
        {
            User user = UserProfile.Instance.User;
            return new ResourceRequest
            {
                CreatedBy = user.ID,
                Name = Name,
                Visibility = Private ? ResourceVisibility.Private : ResourceVisibility.Public,
                Tags = new System.Collections.Generic.List<string>(Tags),
                Type = ResourceType.File,
                Filename = Filename,
                DataString = NewItem ? Convert.ToBase64String(Data) : null,
                FileType = ResourceFileType.PDF,
                CreatedDate = DateTimeOffset.UtcNow,
            };
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // When _Resource is supplied, only its Name is shown and no download takes place, so
            // Data stays unset.
            if (!NewItem && _Resource != null)
            {
                Filename = _Resource.Name;
                ProceedCommand.Execute(null);
            }else if(!NewItem)
            {
                ProceedCommand?.Execute(null);
                IResourceService resourceService = Mvx.IoCProvider.Resolve<IResourceService>();
                try
                {
                    // Without _Resource, both the file's name and its bytes come from the server.
                    // The catch blocks map errors to messages in the same way as the audio screen.
                    File file = await resourceService.GetFile(UserProfile.Instance.User.CurrentArtist.ID, ID);
                    Filename = file.Filename;
                    Data = file.Data;
                }
                catch (OfflineException)
                {
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to view the file");
                }
                catch (HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                }
                catch (SimpleHttpResponseException ex)
                {
                    if (ex.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        ReportError("It looks like your session might have expired, please logout, log back in, and try again");
                    }
                    else
                    {
                        LogException(ex);
                        ReportError("Sorry, something went wrong!");
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    ReportError("Sorry, something went wrong!");
                }
            }
        }
    }
}
