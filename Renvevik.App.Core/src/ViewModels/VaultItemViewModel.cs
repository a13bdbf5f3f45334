/*
 * Base view model for one vault item. It fills the shared fields from a Resource and offers delete
 * and edit commands. Items come either directly from a Resource, for list rows, or from the
 * current artist's resources by ID or ClientID, for detail pages; detail pages also reload when a
 * matching ResourcesUpdatedMessage arrives. The virtual LoadItem, GetFilePath and GetData let the
 * audio, file and note subclasses add their own data, and EditCommand reads them when building
 * navigation to the editor for the item's type.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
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
	public class VaultItemViewModel
        : BaseViewModel<VaultItemViewModelNavigation>
    {
        /// <summary>
        /// Holds the messenger subscription. MvvmCross messenger subscriptions are weak by default
        /// and end once their token is collected, so the token is kept in a field.
        /// </summary>
        readonly MvxSubscriptionToken _Token;

        /// <summary>
        /// The display category derived in LoadItem from the resource's Type and FileType; it
        /// selects the edit page and the description text.
        /// </summary>
        public enum enmType
        {
            Text,
            Audio,
            File,
            Image
        }

        #region Public Properties

        public string ID { get; set; }
        public string ClientID { get; set; }

        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { SetProperty(ref _Name, value); }
        }

        private DateTimeOffset _Date;

        public DateTimeOffset Date
        {
            get { return _Date; }
            set { SetProperty(ref _Date, value); }
        }

        private string _DateText;
        public string DateText
        {
            get { return _DateText; }
            set { SetProperty(ref _DateText, value); }
        }

        private bool _Private;
        public bool Private
        {
            get { return _Private; }
            set { SetProperty(ref _Private, value); }
        }
        private enmType _Type;

        public enmType Type
        {
            get { return _Type; }
            set { SetProperty(ref _Type, value); }
        }

        /// <summary>
        /// Computed on each read from the current Type; GetDescription gives "" for an unknown
        /// Type.
        /// </summary>
        public string TypeDesc => GetDescription().ToSentenceCase();

		#endregion Public Properties

		/// <summary>
		/// Looks the item up in the current artist's resources by ID or ClientID; if nothing
		/// matches, the fields keep their previous values.
		/// </summary>
		public override void Prepare(VaultItemViewModelNavigation parameter)
        {
            if (!string.IsNullOrWhiteSpace(parameter?.ID) || !string.IsNullOrWhiteSpace(parameter?.ClientID))
            {
                var item = GetMatchingResource(parameter?.ID, parameter?.ClientID);

                if (item != null)
                {
                    LoadItem(item);

                }
            }

        }

        protected void LoadItem(string id, string clientID)
        {
            var item = GetMatchingResource(id, clientID);

            if (item != null)
            {
                LoadItem(item);

            }
        }

        /// <summary>
        /// FirstOrDefault returns null when no resource matches, and both callers check for that
        /// before loading.
        /// </summary>
        protected Resource GetMatchingResource(string id, string clientID)
        {
            return UserProfile.Instance.User.CurrentArtist.Resources.FirstOrDefault(r => r.Equals(id, clientID));
                
        }

        /// <summary>
        /// Used for detail pages: subscribing here makes the item reload when a matching resource
        /// update is published.
        /// </summary>
        public VaultItemViewModel(IMvxMessenger messenger) : base()
        {
            _Token = messenger.Subscribe<ResourcesUpdatedMessage>(OnResourcesUpdatedMessage);
        }

        /// <summary>
        /// Used for list rows; there is no subscription, so the row only changes through
        /// LoadItem(resource, deleteCommand). The virtual LoadItem runs subclass overrides before
        /// the subclass constructor bodies do.
        /// </summary>
        public VaultItemViewModel(Resource resource, ICommand deleteCommand) : base()
        {
            LoadItem(resource);
            _DeleteCommand = deleteCommand;

        }

        private void OnResourcesUpdatedMessage(ResourcesUpdatedMessage obj)
        {
            // A match on either ID or ClientID is enough. The reload then looks the resource up
            // again using the message's values, not this item's.
            if (obj.ID.IsNotNullAndEquals(ID) ||
                obj.ClientID.IsNotNullAndEquals(ClientID))
            {
                LoadItem(obj.ID, obj.ClientID);

            }
        }

        /// <summary>
        /// Lets a list reuse an existing row for another resource by swapping both its data and its
        /// delete handler.
        /// </summary>
        public void LoadItem(Resource resource, ICommand deleteCommand)
        {
            LoadItem(resource);
            _DeleteCommand = deleteCommand;
        }

        /// <summary>
        /// Copies the shared fields, then derives Type; a FileType that matches none of the
        /// branches leaves Type unchanged.
        /// </summary>
        protected virtual void LoadItem(Resource resource)
        {

            ID = resource.ID;
            ClientID = resource.ClientID;
            Name = resource.Name;
            Date = resource.CreatedDate;
            DateText = GetDateText(resource.CreatedDate);
            Private = resource.Visibility == ResourceVisibility.Private;

            // Set Type
            if (resource.Type == ResourceType.Text)
            {
                Type = enmType.Text;
            }
            else if (resource.FileType.Value == ResourceFileType.Audio)
            {
                Type = enmType.Audio;
            }
            else if (resource.FileType == ResourceFileType.Image)
            {
                Type = enmType.Image;
            }
            else if (resource.FileType == ResourceFileType.PDF)
            {
                Type = enmType.File;
            }
        }


        /// <summary>
        /// The handler supplied by the owning list; when none has been supplied, DeleteCommand does
        /// nothing.
        /// </summary>
        public ICommand _DeleteCommand { get; set; }
        public ICommand DeleteCommand
        {
            get
            {
                // Passes on the command parameter, or this item when the parameter is null, so a
                // bound button can delete its own row without passing itself.
                return new
                    MvxCommand<
                        VaultItemViewModel
                    >((VaultItemViewModel item) =>
                    {
                        _DeleteCommand?.Execute(item ?? this);

                    });
            }
        }

        public ICommand ViewCommand { get; set; }
        /// <summary>
        /// Picks the target page from Type each time it is read, so it should be bound after
        /// LoadItem has set Type.
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                if (Type == enmType.Text)
                {
                    return new MvxCommand(() => NavigationService.Navigate<AddVaultItemNoteViewModel, AddVaultItemViewModelNavigation>(new AddVaultItemViewModelNavigation(ID, ClientID)));
                }
                if (Type == enmType.File)
                {
                    return new MvxCommand(() => NavigationService.Navigate<AddVaultItemFileViewModel, AddVaultItemViewModelNavigation>(new AddVaultItemViewModelNavigation(ID, ClientID)));
                }
                else if (Type == enmType.Audio)
                {
                    // The audio editor also receives GetFilePath(), which is null unless a
                    // subclass overrides it.
                    return new MvxCommand(() => NavigationService.Navigate<AddVaultItemAudioViewModel, AddVaultItemAudioViewModelNavigation>(new AddVaultItemAudioViewModelNavigation(ID, ClientID, GetFilePath())));
                }
                else if (Type == enmType.Image)
                {
                    // This relies on GetData returning bytes. The base class returns null, and
                    // while there are no bytes the command does nothing.
                    return new MvxCommand(() =>
                    {
                        var data = GetData();
                        if (data == null)
                        {
                            return;
                        }
                        NavigationService.Navigate<AddVaultItemPhotoViewModel, AddVaultItemPhotoViewModelNavigation>(new AddVaultItemPhotoViewModelNavigation(ID, ClientID, Convert.ToBase64String(data)));
                    });
                }
                else return new MvxCommand(() => NavigationService.Navigate<AddVaultItemViewModel, AddVaultItemViewModelNavigation>(new AddVaultItemViewModelNavigation(ID, ClientID)));
            }
        }

        /// <summary>
        /// Hooks for subclasses; the base returns null, which the audio navigation passes on and
        /// the image branch treats as "do nothing".
        /// </summary>
        protected virtual string GetFilePath()
        {
            return null;
        }
        protected virtual byte[] GetData()
        {
            return null;
        }

        /// <summary>
        /// Maps the four types to lower-case labels; any other value gives an empty string.
        /// </summary>
        public string GetDescription()
        {
            switch (Type)
            {
                case enmType.Text:
                    return "note";
                case enmType.Audio:
                    return "audio file";
                case enmType.Image:
                    return "image file";
                case enmType.File:
                    return "attachment";
                default:
                    return "";
            }
        }

        private string GetDateText(DateTimeOffset createdDate)
        {
            // Treats the extreme values as "no date" and shows nothing for them.
            if(createdDate == DateTimeOffset.MinValue ||
                    createdDate == DateTimeOffset.MaxValue)
            {
                return string.Empty;
            }

            // Counts whole days between today's local date and the date part of the creation time,
            // using the creation time's own offset.
            var dateDif = (int)(DateTimeOffset.Now.Date - createdDate.Date).TotalDays;
            if (dateDif > 7)
            {
                // Items more than a week old show the culture's short date pattern instead of a
                // relative label.
                return createdDate.ToString("d");
            }
            else if (dateDif == 0)
            {
                return "TODAY";
            }
            else if (dateDif == 1)
            {
                return "YESTERDAY";
            }
            else
            {
                // Covers differences of 2 to 7 days; a future date gives a negative count and also
                // lands here, for example "-2 DAYS AGO".
                return $"{ dateDif } DAYS AGO";
            }
        }

    }
}
