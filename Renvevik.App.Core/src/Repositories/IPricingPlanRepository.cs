/*
 * Looks up one pricing plan by ID, or lists the plans for a currency code.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
    public interface IPricingPlanRepository
    {
        Task<PricingPlan> GetPricingPlan(string id);
        Task<List<PricingPlan>> GetPricingPlans(string currencyCode);
    }
}
