/*
 * Backs one row of the social-profile list: it turns a stored social profile into display values
 * (connected flag, formatted count, trend arrow and text) and runs the connect and disconnect
 * flows for one platform. Connecting takes one of two routes: Facebook, Instagram and Twitter go
 * through an OAuth connect that hands back a token, and the other platforms ask the user to type a
 * username or channel ID in an injected popup. Both routes end in ConnectInputComplete, which
 * saves the value through the artist service and then calls InitialiseData again with the profile
 * from the returned artist. Disconnect rebuilds the display state the same way after deleting the
 * profile. Every prompt comes from a delegate passed to the constructor, so the only UI this class
 * opens itself is the loading indicator.
 */
using System;
using System.Net;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Plugin.FacebookClient;
using Newtonsoft.Json;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.ViewModels
{
    public class SocialItemViewModel : BaseViewModel
    {
        /// <summary>
        /// The artist ID is what the connect and disconnect service calls act on; the artist type
        /// only changes confirmation wording, where bands get a note that stats are shared with
        /// members.
        /// </summary>
        private string _ArtistID;
        private ArtistType _ArtistType;
        private long _Current;
        private string _Metric;
        private SocialInsightsChange _Change;
        private bool _IsConnected;

        public SocialInsightsPlatform Platform { get; set; }

        /// <summary>
        /// The image name comes from the enum name in lower case, e.g. platform YouTube gives
        /// "social_youtube.png".
        /// </summary>
        public string ImageSource => $"social_{Platform.ToString().ToLower()}.png";

        public long Current
        {
            get { return _Current; }
            set
            {
                SetProperty(ref _Current, value);
                // CurrentText is computed from Current, so the view must also be told that it
                // changed.
                RaisePropertyChanged(() => CurrentText);
            }
        }

        /// <summary>
        /// "n0" adds group separators and no decimals, e.g. 12345 shows as "12,345" under an
        /// English culture; a disconnected item shows "-" whatever Current holds.
        /// </summary>
        public string CurrentText => IsConnected ? Current.ToString("n0") : "-";

        public string Metric
        {
            get { return _Metric; }
            set { SetProperty(ref _Metric, value); }
        }

        public SocialInsightsChange Change
        {
            get { return _Change; }
            set
            {
                SetProperty(ref _Change, value);
                // ChangeImage and ChangeImageRotation are both derived from Change, so both are
                // raised here.
                RaisePropertyChanged(() => ChangeImage);
                RaisePropertyChanged(() => ChangeImageRotation);
            }
        }

        /// <summary>
        /// Change None maps to a null image, so no arrow is shown.
        /// </summary>
        public string ChangeImage => Change == SocialInsightsChange.Increase ? "triangle_green.png" : Change == SocialInsightsChange.Decrease ? "triangle_red.png" : null;

        /// <summary>
        /// Decrease turns the triangle by 180 degrees, so the red arrow points the opposite way to
        /// the green one.
        /// </summary>
        public int ChangeImageRotation => Change == SocialInsightsChange.Decrease ? 180 : 0;

        /// <summary>
        /// Set only inside InitialiseData and, unlike the properties around it, raises no change
        /// notification.
        /// </summary>
        public string ChangeText { get; set; }

        public bool IsConnected
        {
            get { return _IsConnected; }
            set
            {
                SetProperty(ref _IsConnected, value);
                // CurrentText switches between the number and "-" on this flag.
                RaisePropertyChanged(() => CurrentText);
            }
        }

        private MvxAsyncCommand connectCommand;
        public System.Windows.Input.ICommand ConnectCommand
        {
            get
            {
                // Built on first read and reused after that; Connect is passed to
                // CheckSubscription as the action to run.
                connectCommand = connectCommand ?? new MvxAsyncCommand(async () => await CheckSubscription(Connect));
                return connectCommand;
            }
        }

        private MvxAsyncCommand disconnectCommand;
        public System.Windows.Input.ICommand DisconnectCommand
        {
            get
            {
                disconnectCommand = disconnectCommand ?? new MvxAsyncCommand(Disconnect);
                return disconnectCommand;
            }
        }

        private MvxCommand viewInsightsCommand;
        public System.Windows.Input.ICommand ViewInsightsCommand
        {
            get
            {
                viewInsightsCommand = viewInsightsCommand ?? new MvxCommand(() =>
                {
                    // Opens the insights page with the platform's enum name as its string
                    // parameter.
                    NavigationService.Navigate<SocialInsightsViewModel, string>(Platform.ToString());
                });
                return viewInsightsCommand;
            }
        }
        
        /// <summary>
        /// UI callbacks supplied by the creator; in order they return the typed input, a yes/no for
        /// disconnecting, a general yes/no, and the account the user picked.
        /// </summary>
        private Func<SocialConnectInputParams, Task<string>> _ShowConnectPopupFunc;
        private Func<Task<bool>> _ConfirmDisconnectFunc;
        private Func<ConfirmParams, Task<bool>> _ConfirmFunc;
        private Func<SelectAccountParams, Task<FacebookUserAccount>> _SelectAccountFunc;

        public SocialItemViewModel(
            string artistID,
            ArtistType artistType,
            SocialInsightsPlatform platform,
            SocialProfile socialProfile,
            Func<SocialConnectInputParams, Task<string>> showConnectPopupFunc,
            Func<Task<bool>> confirmDisconnectFunc,
            Func<ConfirmParams, Task<bool>> confirmFunc,
            Func<SelectAccountParams, Task<FacebookUserAccount>> selectAccountFunc)
        {
            _ArtistID = artistID;
            _ArtistType = artistType;
            Platform = platform;
            _ShowConnectPopupFunc = showConnectPopupFunc;
            _ConfirmDisconnectFunc = confirmDisconnectFunc;
            _ConfirmFunc = confirmFunc;
            _SelectAccountFunc = selectAccountFunc;

            // The profile may be null, which leaves the item disconnected.
            InitialiseData(socialProfile);
        }

        /// <summary>
        /// Recomputes display state from a profile at construction and after each completed connect
        /// or disconnect. A null or unconfigured profile only clears IsConnected, leaving Current,
        /// Metric, Change and ChangeText as they were.
        /// </summary>
        private void InitialiseData(SocialProfile socialProfile)
        {
            if (socialProfile != null && socialProfile.IsConfigured)
            {
                IsConnected = true;
                // A missing count is shown as 0.
                Current = socialProfile.Current.GetValueOrDefault();
                Metric = socialProfile.Metric;
                // The trend is set only when a previous count exists; otherwise Change and
                // ChangeText keep their earlier values.
                if (socialProfile.Previous != null)
                {
                    // Example: Current 1200 and Previous 1150 give 50, an Increase with text "50
                    // over the last" followed by PreviousPeriod; Current 900 and Previous 1000
                    // give -100, a Decrease whose text keeps the minus sign.
                    var change = (socialProfile.Current.GetValueOrDefault() - socialProfile.Previous.Value);
                    if (change == 0)
                    {
                        Change = SocialInsightsChange.None;
                        ChangeText = $"No change";
                    }
                    else
                    {
                        Change = change > 0 ? SocialInsightsChange.Increase : SocialInsightsChange.Decrease;
                        ChangeText = $"{change} over the last {socialProfile.PreviousPeriod}";
                    }
                }
            }
            else
            {
                IsConnected = false;
            }
        }

        private async Task Connect()
        {
            // OAuth route for these three platforms; every other platform takes the typed-input
            // route in the else branch.
            if (Platform == SocialInsightsPlatform.Facebook || Platform == SocialInsightsPlatform.Instagram || Platform == SocialInsightsPlatform.Twitter)
            {
                // Only Instagram asks first, explaining its account requirements with a help link;
                // Facebook and Twitter go on as if confirmed.
                var shouldConnect = Platform == SocialInsightsPlatform.Instagram
                    ? await _ConfirmFunc?.Invoke(new ConfirmParams(
                        "Here's how it works", $"To connect to Instagram, you need to have a professional Instagram account which is linked to a Facebook page you're an admin for.{Environment.NewLine}Find out how to connect your Instagram account to a Facebook page at:", "I'm all set!", 260, false, "https://help.instagram.com/399237934150902"))
                    : true;

                if (shouldConnect == true)
                {
                    var oAuthService = Mvx.IoCProvider.Resolve<IOAuthService>();
                    // ConnectInsights is given the platform name, a callback that receives the
                    // access token, and a callback whose error value is reported as it is.
                    await oAuthService.ConnectInsights(Platform.ToString(), async accessToken =>
                    {
                        try
                        {
                        // For Facebook and Instagram the login token itself is not saved: the
                        // pages the user manages are fetched and the chosen page's access token is
                        // saved instead.
                        if (Platform == SocialInsightsPlatform.Facebook || Platform == SocialInsightsPlatform.Instagram)
                        {
                                // Each entry in the "data" array of the me/accounts JSON becomes a
                                // FacebookUserAccount with its id, name and page access token.
                                var accountsResponse = await CrossFacebookClient.Current.QueryDataAsync("me/accounts");
                                dynamic responseObj = JsonConvert.DeserializeObject<dynamic>(accountsResponse.Data);
                                var accounts = new List<FacebookUserAccount>();
                                foreach (var account in responseObj.data)
                                {
                                accounts.Add(new FacebookUserAccount() { ID = account.id, Name = account.name, AccessToken = account.access_token });
                            }

                            var accountService = Mvx.IoCProvider.Resolve<IAccountService>();

                            // One page is confirmed by name, several are offered in the picker,
                            // and none is reported as an error.
                            if (accounts.Count == 1)
                            {
                                var account = accounts.First();
                                // For Instagram the message names the linked account, and for a
                                // band it adds that stats are shared with all members.
                                var confirmationMessage = $"Do you want to connect this profile to {(Platform == SocialInsightsPlatform.Instagram ? $"the Instagram account linked to " : string.Empty)}Facebook account '{account.Name}'?{(_ArtistType == ArtistType.Band ? " The account stats will be available to all members of this band." : string.Empty)}";
                                if (await _ConfirmFunc?.Invoke(new ConfirmParams("Confirmation", confirmationMessage, "Connect", 240, false, null)))
                                {
                                    await ConnectInputComplete(account.AccessToken, null);
                                }
                            }
                            else if (accounts.Count > 1)
                            {
                                var account = await _SelectAccountFunc?.Invoke(new SelectAccountParams(_ArtistType, Platform, accounts));
                                // A null result from the picker gets the same error as having no
                                // pages.
                                if (account != null)
                                {
                                    await ConnectInputComplete(account.AccessToken, null);
                                }
                                else
                                {
                                    ReportError("Sorry, we didn't get a Facebook page to connect to");
                                }
                            }
                            else
                            {
                                ReportError("Sorry, we didn't get a Facebook page to connect to");
                            }
                        }
                        else if (Platform == SocialInsightsPlatform.Twitter)
                        {
                            // Twitter saves the token from the login itself once the user
                            // confirms.
                            var confirmationMessage = $"Do you want to connect this profile to your Twitter account?{(_ArtistType == ArtistType.Band ? " The account stats will be available to all members of this band." : string.Empty)}";

                            if (await _ConfirmFunc?.Invoke(new ConfirmParams("Confirmation", confirmationMessage, "Connect", 240, false, null)))
                            {
                                await ConnectInputComplete(accessToken, null);
                            }
                        }
                        }
                        catch
                        {
                            // An exception from the page query, JSON parsing or a prompt ends here
                            // as a generic message; ConnectInputComplete reports its own service
                            // errors.
                            ReportError("Sorry, something went wrong!");
                        }
                    }, error =>
                    {
                        ReportError(error);
                    });
                }
            }
            else
            {
                // Typed-input route: the popup labels are chosen per platform, and a platform not
                // listed here gets null labels.
                string inputName = null;
                string hintText = null;
                string urlFragment = null;

                if (Platform == SocialInsightsPlatform.LoudUp)
                {
                    inputName = "LoudUp Username";
                    hintText = "This is the part of your profile url at https://www.loudup.com/";
                    urlFragment = "[Username]";
                }
                else if (Platform == SocialInsightsPlatform.SoundCloud)
                {
                    inputName = "SoundCloud Username";
                    hintText = "This is the part of your profile url at https://www.soundcloud.com/";
                    urlFragment = "[Username]";
                }
                else if (Platform == SocialInsightsPlatform.YouTube)
                {
                    inputName = "Channel ID";
                    hintText = "This is the part of your channel url at https://www.youtube.com/channel/";
                    urlFragment = "[Channel ID]";
                }

                var input = await _ShowConnectPopupFunc?.Invoke(new SocialConnectInputParams(inputName, hintText, urlFragment));

                // inputName is passed on so that a not-found error can name the field the user
                // typed.
                await ConnectInputComplete(input, inputName);
            }
        }

        /// <summary>
        /// Saves a token or typed value for this item's platform and refreshes display state from
        /// the server's reply. Null, empty or whitespace input, such as a cancelled popup, does
        /// nothing.
        /// </summary>
        private async Task ConnectInputComplete(string input, string inputName)
        {
            if (!string.IsNullOrWhiteSpace(input))
            {
                var artistService = Mvx.IoCProvider.Resolve<IArtistService>();
                try
                {
                    // The loading indicator is disposed when the block exits, including when an
                    // exception is thrown.
                    using (UserDialogs.Loading("Loading..."))
                    {
                        Artist artist = null;
                        if (Platform == SocialInsightsPlatform.Facebook)
                        {
                            artist = await artistService.SetSocialProfileFacebook(_ArtistID, input);
                        }
                        else if (Platform == SocialInsightsPlatform.Twitter)
                        {
                            artist = await artistService.SetSocialProfileTwitter(_ArtistID, input);
                        }
                        else if (Platform == SocialInsightsPlatform.Instagram)
                        {
                            artist = await artistService.SetSocialProfileInstagram(_ArtistID, input);
                        }
                        else if (Platform == SocialInsightsPlatform.LoudUp)
                        {
                            artist = await artistService.SetSocialProfileLoudUp(_ArtistID, input);
                        }
                        else if (Platform == SocialInsightsPlatform.SoundCloud)
                        {
                            artist = await artistService.SetSocialProfileSoundCloud(_ArtistID, input);
                        }
                        else if (Platform == SocialInsightsPlatform.YouTube)
                        {
                            artist = await artistService.SetSocialProfileYouTube(_ArtistID, input);
                        }
                        // This platform's profile from the returned artist replaces the displayed
                        // values.
                        InitialiseData(artist.Social.GetByPlatform(Platform));
                    }
                }
                catch (OfflineException)
                {
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to connect your social profile");
                }
                catch (HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                }
                catch (Exception ex)
                {
                    // A 404 is read as an invalid entry and named by inputName, and LoudUp adds a
                    // hint about fan profiles; any other failure gets the generic message.
                    if (ex is SimpleHttpResponseException httpResponseException && httpResponseException.StatusCode == HttpStatusCode.NotFound)
                    {
                        var error = $"Sorry, looks like the {inputName} entered is invalid!";
                        if (Platform == SocialInsightsPlatform.LoudUp)
                        {
                            error += " Make sure you aren't using a fan profile.";
                        }
                        ReportError(error);
                    } else
                    {
                        ReportError("Sorry, something went wrong!");
                    }
                }
            }
        }

        /// <summary>
        /// Acts only after the injected confirmation returns true, then rebuilds display state from
        /// the artist the service returns. Offline and unreachable-host failures get their own
        /// messages, and everything else gets the generic one.
        /// </summary>
        private async Task Disconnect()
        {
            try
            {
                if (await _ConfirmDisconnectFunc?.Invoke())
                {
                    using (UserDialogs.Loading("Loading..."))
                    {
                        var artistService = Mvx.IoCProvider.Resolve<IArtistService>();
                        var artist = await artistService.DeleteSocialProfile(_ArtistID, Platform);
                        InitialiseData(artist.Social.GetByPlatform(Platform));
                    }
                }
            }
            catch (OfflineException)
            {
                ReportError("It looks like you're currently offline, please connect to the internet to be able to disconnect your social profile");
            }
            catch (HostUnreachableException)
            {
                ReportError("It looks like we can't connect to the server, please check your connection and try again");
            }
            catch
            {
                ReportError("Sorry, something went wrong!");
            }
        }
    }
}
