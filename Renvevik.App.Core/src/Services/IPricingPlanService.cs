/*
 * The same two pricing plan lookups as IPricingPlanRepository, listed in the other order.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface IPricingPlanService
    {
        Task<List<PricingPlan>> GetPricingPlans(string currencyCode);
        Task<PricingPlan> GetPricingPlan(string id);
    }
}
