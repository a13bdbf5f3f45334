/*
 * Holds the list of social items for the current user's current artist and rebuilds it when a
 * DefaultArtistChangedMessage arrives. Its four UI delegates are set from outside and passed to
 * every SocialItemViewModel when LoadSocialItems runs, so items get whatever values those
 * properties hold at that moment. The small parameter classes those delegates receive are declared
 * here too.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Views;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using Acr.UserDialogs;
using Plugin.FacebookClient;
using Newtonsoft.Json;
using System.Net.Http;

namespace Renvevik.App.Core.ViewModels
{
    public class SocialViewModel : BaseViewModel
    {
        IArtistService _ArtistService;
        /// <summary>
        /// The token is kept in a field because MvvmCross drops a subscription once its token is
        /// disposed or collected.
        /// </summary>
        private readonly MvxSubscriptionToken _DefaultArtistChangedToken;

        public SocialViewModel(IArtistService artistService, IMvxMessenger messenger)
        {
            this._ArtistService = artistService;

            _DefaultArtistChangedToken = messenger.Subscribe<DefaultArtistChangedMessage>(OnDefaultArtistChangedMessage);
        }

        /// <summary>
        /// Only user details are loaded here; the item list is built by LoadSocialItems, which is
        /// public and is also called by the message handler.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            User user = UserProfile.Instance.User;

            LoadUserDetails(user);
        }

        /// <summary>
        /// On a default-artist change the user details and all items are rebuilt, so each item is
        /// recreated for the new artist.
        /// </summary>
        private void OnDefaultArtistChangedMessage(DefaultArtistChangedMessage obj)
        {
            var user = UserProfile.Instance.User;
            LoadUserDetails(user);
            LoadSocialItems();
        }

        private ObservableCollection<SocialItemViewModel> _Items;
        public ObservableCollection<SocialItemViewModel> Items
        {
            get { return _Items; }
            set { SetProperty(ref _Items, value); }
        }

        public Func<SocialConnectInputParams, Task<string>> ShowConnectPopupAction
        {
            get; set;
        }

        public Func<Task<bool>> ConfirmDisconnectAction
        {
            get; set;
        }

        public Func<ConfirmParams, Task<bool>> ConfirmAction
        {
            get; set;
        }

        public Func<SelectAccountParams, Task<FacebookUserAccount>> SelectAccountAction
        {
            get; set;
        }

        /// <summary>
        /// Builds one item per SocialInsightsPlatform value except Twitter, in the order
        /// Enum.GetValues returns them (by underlying value). Each item gets the artist's profile
        /// for that platform, which may be null, plus the current delegate values.
        /// </summary>
        public void LoadSocialItems()
        {
            var artist = UserProfile.Instance.User.CurrentArtist;
            var social = artist.Social;
            var platforms = (SocialInsightsPlatform[])Enum.GetValues(typeof(SocialInsightsPlatform));
            var items = platforms.Where(platform => platform != SocialInsightsPlatform.Twitter).Select(platform => new SocialItemViewModel(artist.ID, artist.ArtistType, platform, social.GetByPlatform(platform), ShowConnectPopupAction, ConfirmDisconnectAction, ConfirmAction, SelectAccountAction));
            // A new collection replaces the old one, so the view rebinds through the Items change
            // notification rather than through per-item collection events.
            Items = new ObservableCollection<SocialItemViewModel>(items);
        }
    }

    /// <summary>
    /// Labels for the manual-entry popup; the callers pass "[Username]" or "[Channel ID]" as
    /// UrlFragment.
    /// </summary>
    public class SocialConnectInputParams
    {
        public string InputName { get; set; }
        public string HintText { get; set; }
        public string UrlFragment { get; set; }

        public SocialConnectInputParams(string inputName, string hintText, string urlFragment)
        {
            InputName = inputName;
            HintText = hintText;
            UrlFragment = urlFragment;
        }
    }

    /// <summary>
    /// In SocialItemViewModel, Height is passed as 260 or 240 and IsHtml as false, and Link is set
    /// only for the Instagram notice.
    /// </summary>
    public class ConfirmParams
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; }
        public int Height { get; set; }
        public bool IsHtml { get; set; }
        public string Link { get; set; }

        public ConfirmParams(
            string title, 
            string message, 
            string okText, 
            int height,
            bool isHtml,
            string link)
        {
            Title = title;
            Message = message;
            OkText = okText;
            Height = height;
            IsHtml = isHtml;
            Link = link;
        }
    }

    /// <summary>
    /// Passed to the account picker with the pages read from me/accounts, plus the platform and
    /// artist type so the picker can word its prompt.
    /// </summary>
    public class SelectAccountParams
    {
        public ArtistType ArtistType { get; set; }
        public SocialInsightsPlatform Platform { get; set; }
        public List<FacebookUserAccount> Accounts { get; set; }

        public SelectAccountParams(
            ArtistType artistType,
            SocialInsightsPlatform platform,
            List<FacebookUserAccount> accounts)
        {
            ArtistType = artistType;
            Platform = platform;
            Accounts = accounts;
        }
    }
}
