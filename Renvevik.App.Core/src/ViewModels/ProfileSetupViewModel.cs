/*
 * Drives a screen that either creates a new artist profile or edits an existing one, and also lets
 * the user join an existing profile with an invitation code. Navigation hands in an artist ID
 * through Prepare before Initialize runs. A null ID means create mode; otherwise the matching
 * artist in UserProfile.Instance.User.Artists fills the bound fields. Changing Band recolours the
 * two type selectors and swaps the name label and the default name. SubmitAsync validates, creates
 * or updates through IArtistService, sets CurrentArtistID, tracks analytics, shows a toast and
 * navigates, and ReportError turns failures into messages for the user.
 */
using Acr.UserDialogs;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using System.Windows.Input;
using Renvevik.App.Core.Services;
using System.Collections.Generic;
using MvvmValidation;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Renvevik.App.Core.Common.Exceptions;
using System.Drawing;
using Renvevik.App.Core.Common.Enums;
using Xamarin.Essentials;
using MvvmCross;
using MvvmCross.Base;

namespace Renvevik.App.Core.ViewModels
{
    /// <summary>
    /// The string navigation parameter is the ID of the artist to edit, or null to create a new
    /// profile.
    /// </summary>
    public class ProfileSetupViewModel : BaseViewModel, IMvxViewModel<string>
    {
        private IArtistService _ArtistService;
        private ICurrencyService _CurrencyService;

        private string _ArtistID;
        private bool _Band;
        private string _Name;
        private string _NameLabel;
        private Currency _DefaultCurrency;
        private List<Currency> _Currencies;

        private bool _NewProfile;
        private string _ActionTitle;

        private Color _IndividualColor;
        private Color _BandColor;

        /// <summary>
        /// Both colours are fully opaque, because the three-argument FromArgb sets alpha to 255.
        /// The selected option is white and the unselected one grey.
        /// </summary>
        private readonly System.Drawing.Color SelectedColor = Color.FromArgb(255, 255, 255);
        private readonly System.Drawing.Color UnselectedColor = Color.FromArgb(150, 150, 150);

        public ProfileSetupViewModel(IArtistService artistService, ICurrencyService currencyService)
        {
            _ArtistService = artistService;
            _CurrencyService = currencyService;
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so ArtistID is already set when Initialize
        /// branches on it.
        /// </summary>
        public void Prepare(string artistID)
        {
            ArtistID = artistID;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // The currency request starts before the branch, so it runs while the rest of setup
            // proceeds. Because of ConfigureAwait(false), the code after each await, including
            // property change notifications, may run off the UI thread.
            var currenciesTask = _CurrencyService.GetCurrencies().ConfigureAwait(false);

            if (ArtistID == null)
            {
                NewProfile = true;
                ActionTitle = HaveExistingProfile ? "CREATE ADDITIONAL PROFILE" : "CREATE PROFILE";

                // Band is still false at this point, so Individual is shown as selected and a
                // blank Name is filled with the user's first name.
                SetColors();
                SetNameLabel();

                Currencies = await currenciesTask;
            }
            else
            {
                NewProfile = false;
                ActionTitle = "SAVE PROFILE";

                // First throws if no cached artist has this ID, and nothing in Initialize catches
                // that.
                Artist artist = UserProfile.Instance.User.Artists.First(a => a.ID == ArtistID);
                // Setting Band runs SetColors and SetNameLabel. For an individual this briefly
                // fills Name with the first name, which the DisplayName assignment below then
                // overwrites.
                Band = artist.ArtistType == ArtistType.Band;

                Currencies = await currenciesTask;
                // This throws if the artist's DefaultCurrencyID is not in the fetched list.
                DefaultCurrency = Currencies.First(c => c.ID == artist.DefaultCurrencyID);
                Name = artist.DisplayName;
            }
        }

        #region Bind Props

        public string ArtistID
        {
            get { return _ArtistID; }
            set { SetProperty(ref _ArtistID, value); }
        }

        public bool Band
        {
            get { return _Band; }
            set
            {
                // SetColors and SetNameLabel run on every assignment, even when the value is
                // unchanged, because the result of SetProperty is ignored.
                SetProperty(ref _Band, value);

                SetColors();
                SetNameLabel();
            }
        }

        public string Name
        {
            get { return _Name; }
            set { SetProperty(ref _Name, value); }
        }

        public string NameLabel
        {
            get { return _NameLabel; }
            set { SetProperty(ref _NameLabel, value); }
        }

        public Currency DefaultCurrency
        {
            get { return _DefaultCurrency; }
            set { SetProperty(ref _DefaultCurrency, value); }
        }

        public List<Currency> Currencies
        {
            get { return _Currencies; }
            set { SetProperty(ref _Currencies, value); }
        }

        public bool NewProfile
        {
            get => _NewProfile;
            set => SetProperty(ref _NewProfile, value);
        }

        /// <summary>
        /// This is recomputed on each read and raises no change notification of its own.
        /// </summary>
        public bool HaveExistingProfile => UserProfile.Instance.User.Artists.Count > 0;

        public string ActionTitle
        {
            get { return _ActionTitle; }
            set { SetProperty(ref _ActionTitle, value); }
        }

        public Color IndividualColor
        {
            get { return _IndividualColor; }
            set { SetProperty(ref _IndividualColor, value); }
        }

        public Color BandColor
        {
            get { return _BandColor; }
            set { SetProperty(ref _BandColor, value); }
        }

        #endregion Bind Props

        #region Helpers

        private void SetColors()
        {
            if (Band)
            {
                IndividualColor = UnselectedColor;
                BandColor = SelectedColor;
            }
            else
            {
                IndividualColor = SelectedColor;
                BandColor = UnselectedColor;
            }
        }

        /// <summary>
        /// Example: with FirstName "Ana", switching to band while Name is "Ana" clears it, and
        /// switching back to individual with a blank Name restores "Ana". A name the user typed
        /// themselves stays across switches.
        /// </summary>
        private void SetNameLabel()
        {
            if (Band)
            {
                NameLabel = "BAND NAME";

                if (Name == UserProfile.Instance.User.FirstName)
                    Name = string.Empty;
            }
            else
            {
                NameLabel = "ARTIST NAME";

                if (string.IsNullOrWhiteSpace(Name))
                    Name = UserProfile.Instance.User.FirstName;
            }
        }

        #endregion Helpers

        #region Binding Commands

        /// <summary>
        /// A new command instance is created on every read of this property.
        /// </summary>
        public ICommand SubmitCommand => new MvxAsyncCommand(SubmitAsync);

        private async Task SubmitAsync()
        {
            // Validate checks the rules added in SetValidationRules, and nothing is sent if any of
            // them fails.
            if (!Validate())
                return;

            try
            {
                var syncService = MvvmCross.Mvx.IoCProvider.Resolve<ISyncService>();
                // Only edits ask for confirmation when unsynced items are pending. New profiles
                // skip this check.
                if (syncService.HaveItemsToSync && !NewProfile)
                {
                   bool confirmed = await UserDialogs.ConfirmAsync(new ConfirmConfig
                    {
                        Title = "Please confirm",
                        Message = "You have updates waiting to be synced to be server which will be lost! Do you really want to update?"
                    });

                    if (!confirmed)
                        return;
                }

                if (NewProfile)
                {
                    // Because of ConfigureAwait(false), the lines after this await, including the
                    // toast and navigation, may run off the UI thread.
                    var artist = await _ArtistService.CreateArtist(new Artist(Name.Trim(), DefaultCurrency.ID,
                        Band ? ArtistType.Band : ArtistType.Individual)).ConfigureAwait(false);

                    UserProfile.Instance.User.CurrentArtistID = artist.ID;

                    AnalyticsManager.TrackEvent("New Profile Created", new Dictionary<string, object>
                    {
                        { "Type", artist.ArtistType.ToString() },
                        { "Currency", DefaultCurrency.Code }
                    });
                }
                else
                {
                    // The cached artist is changed in place before UpdateArtist is called, so it
                    // keeps the new name and currency even if the call throws. ArtistType is not
                    // written, so toggling Band in edit mode does not change the saved type.
                    Artist artist = UserProfile.Instance.User.Artists.First(a => a.ID == ArtistID);
                    artist.DefaultCurrencyID = DefaultCurrency.ID;
                    artist.DisplayName = Name.Trim();

                    artist = await _ArtistService.UpdateArtist(artist).ConfigureAwait(false);

                    UserProfile.Instance.User.CurrentArtistID = artist.ID;

                    AnalyticsManager.TrackEvent("Profile Updated", new Dictionary<string, object>
                    {
                        { "Type", artist.ArtistType.ToString() },
                        { "Currency", DefaultCurrency.Code }
                    });
                }

                // NewProfile still holds the mode chosen in Initialize, so the message matches the
                // action taken.
                Toast($"Your profile has been {(NewProfile ? "created" : "updated")}!", null, true, 1.5);

                // Navigation waits two seconds after the toast is shown.
                await Task.Delay(2000);

                // New profiles continue to PaymentViewModel with the parameter true, while edits
                // return to HomeViewModel.
                if (NewProfile)
                    await NavigationService.Navigate<PaymentViewModel, bool>(true);
                else
                    await NavigationService.Navigate<HomeViewModel>();
            }
            catch (OfflineException)
            {
                ReportError("It looks like you're currently offline, please connect to the internet to be able to create a profile");
            }
            catch(HostUnreachableException)
            {
                ReportError("It looks like we can't connect to the server, please check your connection and try again");
            }
            catch (SimpleHttpResponseException hre)
            {
                // A 400 response is read as invalid input. Every other status gets the generic
                // message.
                if (hre.StatusCode == HttpStatusCode.BadRequest)
                    ReportError("Sorry, the data you entered wasn't valid");
                else
                    ReportError("Sorry, something went wrong! Please try again.");
            }
            catch (Exception)
            {
                ReportError("Sorry, something went wrong! Please try again.");
            }
        }

        /// <summary>
        /// The view supplies this action to display the dialog. If it is null, the AlreadyUsing
        /// command shows nothing.
        /// </summary>
        public Action<DialogInvitationCodeViewModel> ShowInvitationCodeCommandAction { get; set; }

        public ICommand AlreadyUsingCommand => new MvxCommand(LoadInvitationCode);

        private void LoadInvitationCode()
        {
            var invitationViewModel = new DialogInvitationCodeViewModel();
            // The dialog reports the entered code back through InvitationCodeSubmitted.
            invitationViewModel.SubmittedAction = InvitationCodeSubmitted;

            ShowInvitationCodeCommandAction?.Invoke(invitationViewModel);
        }

        /// <summary>
        /// This method is async void, so no caller can observe its exceptions, which is why every
        /// failure is caught inside. The using block disposes the loading indicator on both success
        /// and failure.
        /// </summary>
        private async void InvitationCodeSubmitted(string invitationCode)
        {
            using (UserDialogs.Loading("Validating invitation code..."))
            {
                try
                {
                    Artist artist = await _ArtistService.RedeemInvitationCode(invitationCode);

                    // A null artist means the service rejected the code without an exception.
                    if (artist != null)
                    {
                        UserProfile.Instance.User.CurrentArtistID = artist.ID;

                        var dispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();

                        // This is not awaited: the success dialog is queued on the main thread
                        // while navigation goes ahead.
                        dispatcher.ExecuteOnMainThreadAsync(() =>
                            UserDialogs.ShowSuccess($"You have joined {artist.DisplayName}!", 3000));

                        await NavigationService.Navigate<HomeViewModel>();

                        // The event is only tracked after navigation to the home screen completes.
                        AnalyticsManager.TrackEvent("Invitation Code Redeemed");
                    }
                    else
                    {
                        ReportError("Sorry, your invitation code is not valid or may have expired");
                    }
                }
                catch (OfflineException)
                {
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to verify your invitation code");
                }
                catch (HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                }
                catch (SimpleHttpResponseException ex)
                {
                    // A 409 response means the user already belongs to this profile. Other
                    // statuses get the generic message here, since the following catch (Exception)
                    // belongs to the same try and would not handle a rethrow.
                    if (ex.StatusCode == HttpStatusCode.Conflict)
                    {
                        ReportError("It looks like you already have access to this profile!");
                    }
                    else
                    {
                        ReportError("Sorry, something went wrong, please try again");
                    }
                }
                catch (Exception)
                {
                    ReportError("Sorry, something went wrong, please try again");
                }
            }
        }

        /// <summary>
        /// Both commands go through ToggleBandCommand, so the Band setter's recolouring and name
        /// label logic always runs.
        /// </summary>
        public ICommand SetBandCommand => new MvxCommand(() => ToggleBandCommand(true));

        public ICommand SetIndividualCommand => new MvxCommand(() => ToggleBandCommand(false));

        private void ToggleBandCommand(bool value)
        {
            Band = value;
        }

        #endregion Binding Commands

        #region Validation
        /// <summary>
        /// SubmitAsync refuses to submit until Name and DefaultCurrency both have values.
        /// </summary>
        protected override void SetValidationRules()
        {
            Validator.AddRequiredRule(() => Name, "Looks like you forgot to enter the name");
            Validator.AddRequiredRule(() => DefaultCurrency, "Looks like you forgot to enter the default currency");
        }

        #endregion Validation

    }
}
