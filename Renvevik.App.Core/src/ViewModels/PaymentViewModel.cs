/*
 * Sells a monthly or yearly subscription for the current artist through the store purchase service
 * and records the resulting receipt with the artist service. A successful recording marks the
 * artist as subscribed and closes the screen. Prepare receives the navigation parameter that
 * decides whether closing returns to Home or uses the base close. _Monthly is set by whichever pay
 * command ran and tells the button texts and analytics which plan is in progress. IsLoading
 * brackets each purchase and refreshes both button texts.
 */
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using MvvmCross;

namespace Renvevik.App.Core.ViewModels
{
    public class PaymentViewModel : DialogPricingViewModel, IMvxViewModel<bool>
    {
        private IArtistService _ArtistService;


        public PaymentViewModel()
        {
            // The parameterless path resolves the artist service from the IoC container, while the
            // other constructor receives it injected.
            _ArtistService = Mvx.IoCProvider.Resolve<IArtistService>();

            SetBandFlag();
        }

        bool _NewProfile;
        /// <summary>
        /// Called by MvvmCross navigation with the bool parameter. When nothing sets it, the view
        /// behaves as for an existing profile.
        /// </summary>
        public void Prepare(bool newProfile = false)
        {
            _NewProfile = newProfile;
        }

        public PaymentViewModel(ICurrencyService currencyService, IPricingPlanService pricingPlanService, IArtistService artistService) : base(currencyService, pricingPlanService)
        {
            _ArtistService = artistService;

            SetBandFlag();
        }

        private void SetBandFlag()
        {
            // Both constructors read the current artist here, so UserProfile must already have
            // one. Band decides SubscriptionName.
            Band = UserProfile.Instance.User.CurrentArtist.ArtistType == Common.Enums.ArtistType.Band;
        }

        public new ICommand CloseCommand
        {
            get
            {
                // With `new`, calls made inside this class, including the one in Buy, use this
                // version and not the base one.
                if (!_NewProfile)
                {
                    return base.CloseCommand;
                }

                // The bundle is built when the getter runs and tagged like a menu navigation, so
                // Home receives Source "Menu".
                IMvxBundle bundle = new MvxBundle();
                bundle.Data.Add("Source", "Menu");

                return new MvxCommand(() =>
                {
                    NavigationService.Navigate<HomeViewModel>(bundle);
                });
            }
        }

        /// <summary>
        /// Set by the pay command that ran, before Buy starts. Read by the button texts and the
        /// analytics payment type.
        /// </summary>
        private bool _Monthly;
        public ICommand PayMonthlyCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    _Monthly = true;
                    await Buy(_AppStorePriceMonthly);
                });
            }
        }


        public ICommand PayYearlyCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    _Monthly = false;
                    await Buy(_AppStorePriceYearly);
                });
            }
        }

        private bool _IsLoading;
        public bool IsLoading
        {
            get { return _IsLoading; }
            set
            {
                SetProperty(ref _IsLoading, value);

                // Both texts depend on IsLoading and _Monthly, so both are refreshed whenever
                // loading changes.
                RaisePropertyChanged(nameof(StartTrialMonthlyText));
                RaisePropertyChanged(nameof(StartTrialYearlyText));
            }
        }

        /// <summary>
        /// During a monthly purchase, IsLoading is true and _Monthly is true, so only the monthly
        /// button shows "PROCESSING..." and the yearly button keeps the trial text.
        /// </summary>
        public string StartTrialMonthlyText => IsLoading && _Monthly ? "PROCESSING..." : "START 1 MONTH FREE TRIAL";
        public string StartTrialYearlyText => IsLoading && !_Monthly ? "PROCESSING..." : "START 1 MONTH FREE TRIAL";


        public string SubscriptionName => Band ? "Band" : "Individual";

        public ICommand TermsCommand
        {
            get { return new MvxCommand(() => { OpenBrowser(Constants.TermsUrl); }); }
        }

        public ICommand PrivacyPolicyCommand
        {
            get { return new MvxCommand(() => { OpenBrowser(Constants.PrivacyPolicyUrl); }); }
        }

        private async Task Buy(Purchase purchase)
        {
            try
            {
                // Set before the store call so that the button of the chosen plan shows processing
                // while the purchase is under way.
                IsLoading = true;

                var receipt = await _PurchaseService.Buy(purchase);

                AnalyticsManager.TrackEvent("PURCHASE", new System.Collections.Generic.Dictionary<string, object>()
                {
                    { "Artist Type", UserProfile.Instance.User.CurrentArtist.ArtistType.ToString() },
                    { "Payment Type",  _Monthly ? "Monthly" : "Annual" }
                });

                // The receipt type picks the matching CreatePurchase overload. A receipt of
                // neither type is only tracked in analytics before loading ends.
                if (receipt is AppleReceipt)
                {
                    bool purchaseCompleted = await _ArtistService.CreatePurchase(UserProfile.Instance.User.CurrentArtist.ID, (AppleReceipt)receipt);

                    if (purchaseCompleted)
                    {
                        UserProfile.Instance.User.CurrentArtist.HasActiveSubscription = true;

                        // Runs the overriding CloseCommand, so a newly created profile goes to
                        // Home after paying.
                        CloseCommand.Execute(null);
                    }
                    else
                    {
                        ReportError("Sorry, we couldn't verify your receipt");
                    }
                }
                else if (receipt is GoogleReceipt)
                {
                    bool purchaseCompleted = await _ArtistService.CreatePurchase(UserProfile.Instance.User.CurrentArtist.ID, (GoogleReceipt)receipt);

                    if (purchaseCompleted)
                    {
                        UserProfile.Instance.User.CurrentArtist.HasActiveSubscription = true;

                        CloseCommand.Execute(null);
                    }
                    else
                    {
                        ReportError("Sorry, we couldn't verify your receipt");
                    }
                }
                

                // Every path, including each catch block below, clears IsLoading so the buttons
                // return to their trial text.
                IsLoading = false;
            }
            catch (OfflineException)
            {
                ReportError("It looks like you're currently offline, please connect to the internet to be able to complete your subscription");
                IsLoading = false;
            }
            catch (HostUnreachableException)
            {
                ReportError("It looks like we can't connect to the server, please check your connection and try again");
                IsLoading = false;
            }
            catch (Exception ex)
            {
                // Matched on the exact message text. This case shows a specific message and,
                // unlike other failures, is not logged.
                if (ex.Message == "Receipt conflict")
                {
                    ReportError("It looks like this subscription has been used for a different profile");
                }
                else
                {
                    LogException(ex);
                    ReportError("Unable to complete purchase");
                }
                
                IsLoading = false;
            }
        }
    }
}
