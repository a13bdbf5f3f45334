/*
 * Forwards pricing plan lookups, by ID or by currency code, straight to the injected repository.
 * Results come back unchanged, with no caching or filtering.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.Services
{
    class PricingPlanService : IPricingPlanService
    {
        IPricingPlanRepository _PricingPlanRepository;

        public PricingPlanService(IPricingPlanRepository pricingPlanRepository)
        {
            _PricingPlanRepository = pricingPlanRepository;
        }

        public async Task<PricingPlan> GetPricingPlan(string id)
        {
            return await _PricingPlanRepository.GetPricingPlan(id);
        }

        /// <summary>
        /// The currency code is passed through as given, and whatever list the repository returns
        /// is returned.
        /// </summary>
        public async Task<List<PricingPlan>> GetPricingPlans(string currencyCode)
        {
            return await _PricingPlanRepository.GetPricingPlans(currencyCode);
        }
    }
}
