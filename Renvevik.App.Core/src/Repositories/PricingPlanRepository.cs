/*
 * GetPricingPlan fetches one plan from the API on each call and returns null on failure.
 * GetPricingPlans caches per currency in two layers: an in-memory cache checked first, then
 * Akavache's GetAndFetchLatest on the persistent cache. That call emits the stored copy and, when
 * the copy is stale, a fresh fetch. Each emitted list is also written to the memory cache, and any
 * failure gives an empty list.
 */
using Akavache;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
	internal class PricingPlanRepository : BaseRepository, IPricingPlanRepository
	{
		private ICacheManager _CacheManager;

		public PricingPlanRepository(ICacheManager cacheManager) :base()
		{
			_CacheManager = cacheManager;
		}

		public async Task<PricingPlan> GetPricingPlan(string id)
		{
			try
			{
				var result = await _RestClient.Get(GetUrl($"/PricingPlans/{id}"));
				var pricingPlan = await Deserialize<PricingPlan>(result);
				return pricingPlan;
			}
			catch (Exception )
			{
				return null;
			}
		}

		public async Task<List<PricingPlan>> GetPricingPlans(string currencyCode)
		{
			try
			{
				string cacheKey = $"PricingPlans_{currencyCode}";
				return await _CacheManager.MemoryCache.GetOrFetchObject(cacheKey, async () =>
				{
					List<PricingPlan> result = null;
					var pricingPlansObservable = _CacheManager.Cache.GetAndFetchLatest(cacheKey, async () =>
					{
						var response = await _RestClient.Get(GetUrl($"/PricingPlans?currencyCode={currencyCode}"));
						var pricingPlans = await Deserialize<List<PricingPlan>>(response);
						return pricingPlans;
					}, offset =>
					{
						// Stale means older than ten minutes: a copy cached 11 minutes ago is
						// fetched again, one cached 5 minutes ago is not.
						var elapsed = DateTimeOffset.Now - offset;
						return elapsed > new TimeSpan(0, 0, 10, 0);
					});
					// Each emitted list, including a fresh one that arrives later, replaces the
					// memory-cache entry; errors on this subscription are dropped.
					pricingPlansObservable.Subscribe(subscribedPricingPlans =>
					{
						result = subscribedPricingPlans;
						_CacheManager.MemoryCache.InsertObject(cacheKey, subscribedPricingPlans);
					}, error => { });
					// Awaits only the first emitted value, which is the stored copy if there is
					// one, otherwise the fetched list.
					result = await pricingPlansObservable.FirstOrDefaultAsync();
					return result;
				});
			}
			catch (Exception ex)
			{
				return new List<PricingPlan>();
			}
		}
	}
}
