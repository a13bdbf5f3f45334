/*
 * Gets prices for any number of product IDs, maps a PricingPlan to its product ID, and buys a
 * Purchase, returning a Receipt.
 */
using Renvevik.App.Core.Models;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface IPurchaseService
    {
        Task<Purchase[]> GetPrices(params string[] ids);
        Task<string> GetProductID(PricingPlan pricingPlan);
        Task<Receipt> Buy(Purchase purchase);
    }
}
