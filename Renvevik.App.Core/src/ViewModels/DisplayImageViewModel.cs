/*
 * Prepare stores the navigation parameter, which MvvmCross supplies before Initialize runs.
 * Initialize then fills Bytes, the only bound image data, either by fetching the receipt for the
 * current artist or by decoding the inline data. Offline and unreachable-host failures are
 * reported to the user and leave Bytes unset.
 */
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.ViewModels
{
    /// <summary>
    /// Shows a receipt image, either fetched by ID from the finance service or decoded from Base64
    /// data passed in.
    /// </summary>
    public class DisplayImageViewModel
        : BaseViewModel, IMvxViewModel<DisplayImageViewModelNavigation>
    {
		#region Services

		/// <summary>
		/// Used only to fetch a receipt by ID during Initialize.
		/// </summary>
		private readonly IFinanceService _FinanceService;

		#endregion

		#region Constructor

		public DisplayImageViewModel(IFinanceService financeService)
        {
            _FinanceService = financeService; 
        }

		#endregion

		#region Public Bindings

		private DisplayImageViewModelNavigation _Parameter;
		/// <summary>
		/// Must receive a non-null parameter before Initialize, which reads _Parameter.ID without a
		/// null check.
		/// </summary>
		public void Prepare(DisplayImageViewModelNavigation parameter)
        {
            _Parameter = parameter;
        }

        System.Byte[] _Bytes;
        public System.Byte[] Bytes
        {
            get { return _Bytes; }
            set
            {
                // SetProperty raises the change notification so the bound view redraws the image.
                SetProperty(ref _Bytes, value);
            }
        }

		#endregion

		#region Base Methods

		public override async Task Initialize()
        {
            await base.Initialize();

            try
            {
                // An ID takes priority over inline data; with neither, Bytes stays null.
                if (_Parameter.ID != null)
                {
                    // The overlay is disposed when the block ends, so it covers only the network
                    // fetch and is never shown for inline data.
                    using (UserDialogs.Loading("Loading image..."))
                    {
                        // The receipt is looked up by the current artist's ID together with the
                        // receipt ID.
                        File file = await _FinanceService.GetReceipt(UserProfile.Instance.User.CurrentArtist.ID, _Parameter.ID);
                        Bytes = file.Data;
                    }
                }
                else if (_Parameter.Data != null)
                {
                    // Invalid Base64 throws FormatException here, which none of the handlers below
                    // catch.
                    Bytes = Convert.FromBase64String(_Parameter.Data);
                }
            }
            catch (OfflineException)
            {
                // After either handled failure Bytes keeps its previous value, null on first load.
                ReportError("It looks like you're currently offline, please connect to the internet to be able to load the image");
            }
            catch (HostUnreachableException)
            {
                ReportError("It looks like we can't connect to the server, please check your connection and try again");
            }
        }

		#endregion
	}
}
