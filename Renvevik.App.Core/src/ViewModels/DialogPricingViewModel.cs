/*
 * Shows a pricing dialog that lets the user switch between individual and band plans and see store
 * prices for each. Initialize and every switch of the Band property run LoadPrices. LoadPrices
 * fetches the pricing plans for the device region's currency and, once per view model, the store
 * prices for all those plans. It then keeps the plans for the current ArtistType and fills the
 * bound text and price properties. SetColors keeps the two selector colours in step with Band.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using MvvmCross.Commands;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using MvvmCross;

namespace Renvevik.App.Core.ViewModels
{
	public class DialogPricingViewModel: BaseViewModel
    {
		#region Constructors

		/// <summary>
		/// Resolves all three services from the MvvmCross IoC container. Band starts false, so the
		/// dialog opens on the individual option.
		/// </summary>
		public DialogPricingViewModel()
        {
            _CurrencyService = Mvx.IoCProvider.Resolve<ICurrencyService>();
            _PricingPlanService = Mvx.IoCProvider.Resolve<IPricingPlanService>();
            _PurchaseService = Mvx.IoCProvider.Resolve<IPurchaseService>();

            _Band = false;

            SetColors();
        }

        /// <summary>
        /// Takes the currency and plan services as arguments, but still resolves the purchase
        /// service from the container.
        /// </summary>
        public DialogPricingViewModel(ICurrencyService currencyService, IPricingPlanService pricingPlanService)
        {
            _CurrencyService = currencyService;
            _PricingPlanService = pricingPlanService;
            _PurchaseService = Mvx.IoCProvider.Resolve<IPurchaseService>();

            _Band = false;

            SetColors();
        }

        /// <summary>
        /// Loads prices while a loading dialog is shown; the dialog closes when the using block
        /// ends, before the analytics event is sent.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            using (UserDialogs.Loading("Loading"))
            {
                await LoadPrices();
            }

            var analyticsManager = Mvx.IoCProvider.Resolve<IAnalyticsManager>();
            analyticsManager.TrackEvent("Pricing Page viewed");
        }

		#endregion

		#region Public Properties

		public Action CloseDialog { get; set; }

		#endregion

		#region Public Bindings

        /// <summary>
        /// White marks the chosen option and grey the other, as set by SetColors.
        /// </summary>
        private readonly Color SelectedColor = Color.FromArgb(255, 255, 255);
        private readonly Color UnselectedColor = Color.FromArgb(150, 150, 150);

        private ArtistType _ArtistType;
        public ArtistType ArtistType
        {
            get { return _ArtistType; }
            set
            {
                SetProperty(ref _ArtistType, value);
            }
        }

        private string _TextMonthly;
        public string TextMonthly
        {
            get { return _TextMonthly; }
            set
            {
                SetProperty(ref _TextMonthly, value);
            }
        }

        private string _TextYearly;
        public string TextYearly
        {
            get { return _TextYearly; }
            set
            {
                SetProperty(ref _TextYearly, value);
            }
        }

        private string _PriceMonthly;
        public string PriceMonthly
        {
            get { return _PriceMonthly; }
            set
            {
                SetProperty(ref _PriceMonthly, value);
            }
        }

        private string _PriceYearly;
        public string PriceYearly
        {
            get { return _PriceYearly; }
            set
            {
                SetProperty(ref _PriceYearly, value);
            }
        }

        private bool _Band;
        /// <summary>
        /// Setting Band recolours the selectors, sets ArtistType to Band or Individual to match,
        /// and reloads prices. The reload is started without being awaited, so the setter returns
        /// before the new prices arrive.
        /// </summary>
        public bool Band
        {
            get { return _Band; }
            set
            {
                SetProperty(ref _Band, value);
                SetColors();

                ArtistType = value ? ArtistType.Band : ArtistType.Individual;
                LoadPrices();
            }
        }

        private Color _IndividualColor;
        public Color IndividualColor
        {
            get { return _IndividualColor; }
            set
            {
                SetProperty(ref _IndividualColor, value);
            }
        }

        private Color _BandColor;
        public Color BandColor
        {
            get { return _BandColor; }
            set
            {
                SetProperty(ref _BandColor, value);
            }
        }

        /// <summary>
        /// Reads Band, so it must run after Band's backing field is set, as the Band setter does.
        /// </summary>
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
        /// Each read of these properties builds a new command; both route through Band so the
        /// colours and prices update.
        /// </summary>
        public ICommand SetBandCommand => new MvxCommand(() => ToggleBandCommand(true));

        public ICommand SetIndividualCommand => new MvxCommand(() => ToggleBandCommand(false));

        void ToggleBandCommand(Boolean value)
        {
            Band = value;
        }

        public ICommand CloseCommand => new MvxCommand(() => 
        {
            if (CloseDialog != null)
            {
            	CloseDialog?.Invoke();
            }
        });

		#endregion

		#region Internal Methods

		/// <summary>
		/// Holds the running load so that an overlapping call can wait for it.
		/// </summary>
		private Task _LoadPricesTask = null;

		/// <summary>
		/// If a load is still running, a new call only awaits it and does not start a second fetch,
		/// even if ArtistType has changed since. Otherwise it runs a new load on a thread-pool
		/// task. Offline and unreachable-host errors get their own messages, a store connection
		/// error is shown with its own message, and anything else gets a generic one.
		/// </summary>
		internal async Task LoadPrices()
        {
            try
            {
            	if (_LoadPricesTask != null && !_LoadPricesTask.IsCompleted)
				{
					await _LoadPricesTask;
				}
				else
				{
					_LoadPricesTask = Task.Run(async () =>
		            {
		                // Both plan texts carry HTML tags and differ only in the band or
		                // single-user line.
		                TextMonthly = "- Manage your finances, tasks, schedule, and goals<br />" + (Band ? "- Unlimited band members" : "- Single user login");

		                TextYearly = "- Manage your finances, tasks, schedule, and goals<br />" + (Band ? "- Unlimited band members" : "- Single user login");

		                IEnumerable<PricingPlan> pricingPlans = await _PricingPlanService.GetPricingPlans(RegionInfo.CurrentRegion.ISOCurrencySymbol).ConfigureAwait(false);

		                // Store prices are fetched once, for every returned plan of both artist
		                // types, and the cached array is reused by later loads.
		                if (_AppStorePrices == null && pricingPlans.Count() > 0)
		                {
							var productIDs = await Task.WhenAll(pricingPlans.Select(async p => await _PurchaseService.GetProductID(p)));
							_AppStorePrices = await _PurchaseService.GetPrices(productIDs);
						}

		                // Only now is the list narrowed to plans for the selected artist type.
		                pricingPlans = pricingPlans.Where(p => p.ArtistType == ArtistType);                

		                if (pricingPlans.Count() > 0)
		                {
							string productIDMonthly = await _PurchaseService.GetProductID(pricingPlans.FirstOrDefault(p => p.Frequency == PricingPlanFrequency.Monthly));

		                    // Product IDs are matched without regard to case.
		                    _AppStorePriceMonthly = _AppStorePrices.Where(ap => ap.Id.ToLower() == productIDMonthly.ToLower()).FirstOrDefault();

		                    if (_AppStorePriceMonthly != null)
		                    {
		                        PriceMonthly = _AppStorePriceMonthly.Price ?? "";
		                    }
							
							string productIDYearly = await _PurchaseService.GetProductID(pricingPlans.FirstOrDefault(p => p.Frequency == PricingPlanFrequency.Annual));
		                    _AppStorePriceYearly = _AppStorePrices.Where(ap => ap.Id.ToLower() == productIDYearly.ToLower()).FirstOrDefault();

		                    if (_AppStorePriceYearly != null)
		                    {
		                        PriceYearly = _AppStorePriceYearly.Price ?? "";

		                        if (_AppStorePriceMonthly != null)
		                        {
		                            // The saving is twelve monthly payments minus one yearly
		                            // payment, e.g. monthly 10 and yearly 100 give 120 - 100 = 20,
		                            // shown as "Save" plus the monthly currency symbol and 20. It
		                            // is only added when both prices were found.
		                            TextYearly += String.Format("<br /><b>- <em>Save {0}{1} a year</em></b>", _AppStorePriceMonthly.CurrencySymbol, _AppStorePriceMonthly.PriceDecimal * 12 - _AppStorePriceYearly.PriceDecimal);
		                        }
		                    }
		                }

		                // A dash stands in for a price that no load has set yet.
		                if (PriceMonthly == null)
		                {
		                    PriceMonthly = "-";
		                }
		                if (PriceYearly == null)
		                {
		                    PriceYearly = "-";
		                }
		            });

					await _LoadPricesTask;
				}
            }
            catch (OfflineException)
            {
                ReportError("It looks like you're currently offline, please connect to the internet to be able to view the pricing");
            }
            catch (HostUnreachableException)
            {
                ReportError("It looks like we can't connect to the server, please check your connection and try again");
            }
            catch(Exception ex)
            {
                if (ex.Message == "Cannot connect to iTunes Store")
                {
                    ReportError(ex.Message);
                }
                else
                {
                    ReportError("Sorry, something went wrong, please try again");
                }
            }
        }

		#endregion

        #region Services

        ICurrencyService _CurrencyService;
        IPricingPlanService _PricingPlanService;
        /// <summary>
        /// The purchase service and the cached store prices are protected, so subclasses can reach
        /// them.
        /// </summary>
        protected IPurchaseService _PurchaseService;

        protected Purchase[] _AppStorePrices;
        protected Purchase _AppStorePriceMonthly;
        protected Purchase _AppStorePriceYearly;

        #endregion
    }
}
