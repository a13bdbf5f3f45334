/*
 * Base class for in-app purchases. Platforms supply product IDs, price lookup and buying, and this
 * class caches price lookups per set of IDs for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.Services
{
    public abstract class PurchaseService : IPurchaseService
    {
        Dictionary<string, Purchase[]> _Prices = new Dictionary<string, Purchase[]>();

        #region IPurchaseService Methods

        public abstract Task<string> GetProductID(PricingPlan pricingPlan);

        public async Task<Purchase[]> GetPrices(params string[] ids)
        {
            // The key is the IDs joined with semicolons, so ("a", "b") and ("b", "a") are fetched
            // and cached as separate entries.
            string key = string.Join(";", ids);

            if (!_Prices.ContainsKey(key))
            {
                _Prices[key] = await GetPricesNative(ids);
            }

            return _Prices[key];
        }

        public async Task<Receipt> Buy(Purchase purchase)
        {
            Receipt receipt = await BuyNative(purchase);
            
            return receipt;
        }

        #endregion

        #region Abstract Methods

        protected abstract Task<Purchase[]> GetPricesNative(params string[] ids);

        protected abstract Task<Receipt> BuyNative(Purchase purchase);

        #endregion
    }
}
