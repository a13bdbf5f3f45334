/*
 * Handles a photo vault item. For a new item, Prepare decodes the base64 photo from navigation
 * into Data and names it from its bytes; for an existing item, Initialize downloads the stored
 * file into Filename and Data. Filename drives HaveFile and the required-file rule. Data is
 * encoded back to base64 twice: for the create request and for the full-screen image screen.
 * MvvmCross calls Prepare before Initialize, so navigation data is in place before ProceedCommand
 * runs.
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
using MvvmValidation;
using Xamarin.Essentials;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.NavigationModels;
using MvvmCross;
using Renvevik.App.Core.Common.Exceptions;
using System.Net;

namespace Renvevik.App.Core.ViewModels
{
    /// <summary>
    /// View model for adding or viewing a photo vault item. A new photo arrives as base64 through
    /// navigation.
    /// </summary>
    public class AddVaultItemPhotoViewModel : AddVaultItemViewModel<AddVaultItemPhotoViewModelNavigation>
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
                // HaveFile is computed from Filename, so bindings must be told whenever the name
                // changes.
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

        /// <summary>
        /// Only the name is tested, so an existing item counts as having a file once the download
        /// sets Filename.
        /// </summary>
        public bool HaveFile => !string.IsNullOrWhiteSpace(Filename);

        public AddVaultItemPhotoViewModel(IResourceService resourceService, IMvxMessenger messenger) : base(messenger, resourceService)
        {

        }

        protected override void SetValidationRules()
        {
            base.SetValidationRules();
            // An existing item keeps its stored photo, so a file is required only when creating.
            if (NewItem)
            {
                Validator.AddRequiredRule(() => Filename, "Looks like you forgot to select a file");
            }
        }

        protected override ResourceRequest GetResourceRequest()
        {
            User user = UserProfile.Instance.User;
            // For an existing item DataString is null and only the metadata is sent; the bytes are
            // encoded only when creating, which needs Data to be set.
            return new ResourceRequest
            {
                CreatedBy = user.ID,
                Name = Name,
                Visibility = Private ? ResourceVisibility.Private : ResourceVisibility.Public,
                Tags = new System.Collections.Generic.List<string>(Tags),
                Type = ResourceType.File,
                Filename = Filename,
                DataString = NewItem ? Convert.ToBase64String(Data) : null,
                FileType = ResourceFileType.Image,
                CreatedDate = DateTimeOffset.UtcNow,
            };
        }

        public override void Prepare(AddVaultItemPhotoViewModelNavigation parameter)
        {
            base.Prepare(parameter);
            // If there is no data string, Data and Filename stay empty and validation reports the
            // missing file.
            if (!string.IsNullOrWhiteSpace(parameter?.DataString))
            {
                Data = Convert.FromBase64String(parameter.DataString);
                // The extension is worked out from the image bytes, so the name is "Image"
                // followed by whatever GetImageExtension returns.
                Filename = "Image" + ImageHelper.GetImageExtension(Data);
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // ProceedCommand runs before the download starts, so it does not wait for the fetched
            // photo.
            ProceedCommand.Execute(null);
            // Unlike the other item screens, this fetches for every existing item, even when a
            // resource was already passed in.
            if (!NewItem)
            {
                IResourceService resourceService = Mvx.IoCProvider.Resolve<IResourceService>();
                try
                {
                    // The file is looked up by the current artist's ID and this item's ID;
                    // Filename is set before Data, so HaveFile can be true briefly while Data is
                    // still unset.
                    File file = await resourceService.GetFile(UserProfile.Instance.User.CurrentArtist.ID, ID);
                    Filename = file.Filename;
                    Data = file.Data;
                }
                catch(OfflineException)
                {
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to view the file");
                }catch(HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                }catch(SimpleHttpResponseException ex)
                {
                    // A 401 means the session is no longer accepted, so it gets its own message
                    // and is not logged.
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
                    // On any other failure, Filename and Data keep their earlier values, so
                    // ViewPictureCommand stays inert while Data is null.
                    LogException(ex);
                    ReportError("Sorry, something went wrong!");
                }
            }
        }

        /// <summary>
        /// The getter builds a new command on every read.
        /// </summary>
        public ICommand ViewPictureCommand =>
            new MvxCommand(() =>
            {
                // Nothing happens until there is data, which covers a failed or unfinished load.
                if(Data != null)
                    NavigationService.Navigate<DisplayImageViewModel, DisplayImageViewModelNavigation>(new DisplayImageViewModelNavigation { Data = Convert.ToBase64String(Data) });
            });
    }
}
