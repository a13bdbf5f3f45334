/*
 * Supplies a fixed set of four active pricing plans for tests, one monthly and one annual plan for
 * each of the individual and band artist types, each priced in USD, GBP and EUR. The constructor
 * builds the list once, and both lookups read that same list.
 */
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Tests.Mocks
{
    public class MockPricingPlanRepository : IPricingPlanRepository
    {
        /// <summary>
        /// Filled once by InitialisePricingPlans; its IDs are new Guids for each instance, so a
        /// test must read an ID from GetPricingPlans before passing it to GetPricingPlan.
        /// </summary>
        List<PricingPlan> _PricingPlans;

        public MockPricingPlanRepository()
        {
            InitialisePricingPlans();
        }

        /// <summary>
        /// Yields null when no plan has the ID, including an ID taken from another instance.
        /// </summary>
        public Task<PricingPlan> GetPricingPlan(string id)
        {
            return Task.FromResult(_PricingPlans.FirstOrDefault(p => p.ID == id));
        }

        /// <summary>
        /// Every call returns all four plans whatever currencyCode holds, and it returns the stored
        /// list itself, so changes a caller makes to it persist.
        /// </summary>
        public Task<List<PricingPlan>> GetPricingPlans(string currencyCode)
        {
            return Task.FromResult(_PricingPlans);
        }

        /// <summary>
        /// Each plan's Timestamp is the construction time, and its prices are decimal amounts keyed
        /// by currency code; whole numbers such as 80 convert to decimal implicitly.
        /// </summary>
        void InitialisePricingPlans()
        {
            _PricingPlans = new List<PricingPlan>();

            _PricingPlans.Add(new PricingPlan()
            {
                ID = Guid.NewGuid().ToString(),
                Active = true,
                ArtistType = ArtistType.Individual,
                Frequency = PricingPlanFrequency.Monthly,
                ProductID = "co.mikeapp.Renvevik.Individual.Monthly",
                Timestamp = DateTime.Now,
                Prices = new Dictionary<string, decimal>()
                {
                    { "USD", 8.99M },
                    { "GBP", 6.99M },
                    { "EUR", 7.99M }
                }
            });

            // The annual entries carry their own prices rather than twelve times the monthly ones;
            // for example, USD 80 here compares with 12 × 8.99 = 107.88 for the monthly individual
            // plan.
            _PricingPlans.Add(new PricingPlan()
            {
                ID = Guid.NewGuid().ToString(),
                Active = true,
                ArtistType = ArtistType.Individual,
                Frequency = PricingPlanFrequency.Annual,
                ProductID = "co.mikeapp.Renvevik.Individual.Annual",
                Timestamp = DateTime.Now,
                Prices = new Dictionary<string, decimal>()
                {
                    { "USD", 80 },
                    { "GBP", 60 },
                    { "EUR", 70 }
                }
            });

            _PricingPlans.Add(new PricingPlan()
            {
                ID = Guid.NewGuid().ToString(),
                Active = true,
                ArtistType = ArtistType.Band,
                Frequency = PricingPlanFrequency.Monthly,
                ProductID = "co.mikeapp.Renvevik.Band.Monthly",
                Timestamp = DateTime.Now,
                Prices = new Dictionary<string, decimal>()
                {
                    { "USD", 10 },
                    { "GBP", 8 },
                    { "EUR", 9 }
                }
            });

            _PricingPlans.Add(new PricingPlan()
            {
                ID = Guid.NewGuid().ToString(),
                Active = true,
                ArtistType = ArtistType.Band,
                Frequency = PricingPlanFrequency.Annual,
                ProductID = "co.mikeapp.Renvevik.Band.Annual",
                Timestamp = DateTime.Now,
                Prices = new Dictionary<string, decimal>()
                {
                    { "USD", 90 },
                    { "GBP", 70 },
                    { "EUR", 80 }
                }
            });
        }
    }
}
