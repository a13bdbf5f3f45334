using System;
using System.Globalization;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Converters;

namespace Renvevik.App.Droid.Converters
{
    /// <summary>
    /// Untyped so one converter can serve both income and expense values; anything else, null
    /// included, gets the bill icon.
    /// </summary>
    public class FinanceTypeToResourceValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Income and expense share some icons, such as Fundraiser and AccountingCosts, and
            // both Merchandise values.
            if(value is IncomeType i) {
				switch (i) {
                    case IncomeType.Bookings:
                        return Resource.Drawable.ic_docs_FILL0_wght200_GRAD0_opsz24;
                    case IncomeType.DeviceSales:
                        return Resource.Drawable.ic_debit_card_FILL0_wght200_GRAD0_opsz24;
                    case IncomeType.DVDSales:
                        return Resource.Drawable.ic_dvd_FILL0_wght200_GRAD0_opsz24;
                    case IncomeType.Fundraiser:
                        return Resource.Drawable.ic_request_quote_FILL0_wght200_GRAD0_opsz24;
                    case IncomeType.Grant:
                        return Resource.Drawable.ic_money_bag_FILL0_wght200_GRAD0_opsz24;
                    case IncomeType.Merchandise:
                        return Resource.Drawable.ic_storefront_FILL0_wght200_GRAD0_opsz24;
                    case IncomeType.MusicDownloads:
                        return Resource.Drawable.ic_library_music_FILL0_wght200_GRAD0_opsz24;
                    case IncomeType.Sponsorship:
                        return Resource.Drawable.ic_sponsorship_FILL0_wght200_GRAD0_opsz24;
                    default:
                        return Resource.Drawable.ic_money_bill_wave_FILL0_wght200_GRAD0_opsz24;
                }
            } else if(value is ExpenseType e) {
                switch (e) {
                    case ExpenseType.AccountingCosts:
                        return Resource.Drawable.ic_request_quote_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.EventCosts:
                        return Resource.Drawable.ic_event_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.Group:
                        return Resource.Drawable.ic_groups_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.InstrumentsEquipment:
                        return Resource.Drawable.ic_instrument_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.Insurance:
                        return Resource.Drawable.ic_insurance_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.Membership:
                        return Resource.Drawable.ic_assignment_ind_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.Merchandise:
                        return Resource.Drawable.ic_storefront_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.MiscCosts:
                        return Resource.Drawable.ic_wallet_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.PromoCosts:
                        return Resource.Drawable.ic_campaign_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.Rehearsal:
                        return Resource.Drawable.ic_rehearsal_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.ReservationAgreement:
                        return Resource.Drawable.ic_reservation_agreement_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.StudioRentals:
                        return Resource.Drawable.ic_studio_rentals_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.TourManager:
                        return Resource.Drawable.ic_handshake_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.TourmanagerSecurity:
                        return Resource.Drawable.ic_guard_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.TravelAccommodation:
                        return Resource.Drawable.ic_hotel_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.WebsiteCosts:
                        return Resource.Drawable.ic_website_FILL0_wght200_GRAD0_opsz24;
                    default:
                        return Resource.Drawable.ic_money_bill_wave_FILL0_wght200_GRAD0_opsz24;
                }
            }
            // Reached for null and for values that are neither IncomeType nor ExpenseType.
            return Resource.Drawable.ic_money_bill_wave_FILL0_wght200_GRAD0_opsz24;
        }
    }
}
