/*
 * Maps a finance category to a drawable resource ID, taking the value as an object so that one
 * converter serves both IncomeType and ExpenseType. A type pattern picks the enum, and a switch
 * picks the icon. Unmapped enum members, values of any other type, and null all get the money-bill
 * icon.
 */
using System;
using System.Globalization;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Converters;

namespace Renvevik.App.Droid.Converters
{
    public class FinanceTypeToResourceValueConverter : MvxValueConverter
    {
        /// <summary>
        /// The untyped override lets the bound value be either enum. targetType, parameter and
        /// culture are not consulted.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Income and expense share the storefront icon (MerchSales and Merch).
            if(value is IncomeType i) {
				// GigIncome, Crowdfunding, MerchSales and MusicSales each get their own icon, and
				// any other IncomeType member falls to the default.
				switch (i) {
                    case IncomeType.GigIncome:
                        return Resource.Drawable.ic_docs_FILL0_wght200_GRAD0_opsz24;
                    case IncomeType.Crowdfunding:
                        return Resource.Drawable.ic_request_quote_FILL0_wght200_GRAD0_opsz24;
                    case IncomeType.MerchSales:
                        return Resource.Drawable.ic_storefront_FILL0_wght200_GRAD0_opsz24;
                    case IncomeType.MusicSales:
                        return Resource.Drawable.ic_library_music_FILL0_wght200_GRAD0_opsz24;
                    // DeviceSales, DVDSales, Grant and Sponsorship have no counterpart in the
                    // core's IncomeType.
                    default:
                        return Resource.Drawable.ic_money_bill_wave_FILL0_wght200_GRAD0_opsz24;
                }
            } else if(value is ExpenseType e) {
                // Six ExpenseType members are mapped, and any other member goes to the default
                // below.
                switch (e) {
                    case ExpenseType.Equipment:
                        return Resource.Drawable.ic_instrument_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.Merch:
                        return Resource.Drawable.ic_storefront_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.Other:
                        return Resource.Drawable.ic_wallet_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.Promotion:
                        return Resource.Drawable.ic_campaign_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.StudioTime:
                        return Resource.Drawable.ic_studio_rentals_FILL0_wght200_GRAD0_opsz24;
                    case ExpenseType.Accommodation:
                        return Resource.Drawable.ic_hotel_FILL0_wght200_GRAD0_opsz24;
                    // AccountingCosts, EventCosts, Group, Insurance, Membership, Rehearsal,
                    // ReservationAgreement, TourManager, TourmanagerSecurity and WebsiteCosts have
                    // no counterpart in the core's ExpenseType.
                    default:
                        return Resource.Drawable.ic_money_bill_wave_FILL0_wght200_GRAD0_opsz24;
                }
            }
            // Reached for null and for any value that is neither enum, such as a boxed int, which
            // the type patterns do not match.
            return Resource.Drawable.ic_money_bill_wave_FILL0_wght200_GRAD0_opsz24;
        }
    }
}
