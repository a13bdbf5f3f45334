/*
 * Serves the currency list through an Akavache cache and keeps the first list received in memory,
 * so later calls skip the cache entirely; a single currency is found by code, and any failure
 * yields an empty list or null.
 */
namespace Renvevik.App.Core.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using Akavache;
    using Renvevik.App.Core.Models;

    internal class CurrencyRepository : BaseRepository, ICurrencyRepository
    {
        private ICacheManager _CacheManager;
        const string CacheKey = "Currencies";
        private List<Currency> _Currencies;

        public CurrencyRepository(ICacheManager cacheManager)
        {
            this._CacheManager = cacheManager;
        }
        public async Task<List<Currency>> GetCurrencies()
        {
            // Once any emission has been stored, this instance keeps returning that list.
            if (this._Currencies != null)
            {
                return this._Currencies;
            }

            try
            {
                var result = (List<Currency>)null;

                var cachedCurrencies = _CacheManager.Cache.GetAndFetchLatest(CacheKey, () => FetchNewCurrencies(), offset =>
                {
                    TimeSpan elapsed = DateTimeOffset.Now - offset;
                    // Refetches only when the cached entry is over ten minutes old: cached 12
                    // minutes ago triggers a fetch, 5 minutes ago does not.
                    return elapsed > new TimeSpan(0, 0, 10, 0);
                });

                // Stores every emission, so a fresh fetch arriving after the cached value replaces
                // the in-memory list.
                cachedCurrencies.Subscribe(subscribedCurrencies =>
                {
                    result = subscribedCurrencies;
                    this._Currencies = subscribedCurrencies;
                }, ex => { });

                // Awaits only the first emission: the cached list when present, otherwise the
                // fetched one.
                result = await cachedCurrencies.FirstOrDefaultAsync();

                return result;
            }
            catch (Exception)
            {
                return new List<Currency>();
            }
        }

        public async Task<Currency> GetCurrency(string code)
        {
            try
            {
                var currencies = await GetCurrencies();
                // Matching is exact and case-sensitive; no match returns null.
                var currency = currencies.Find(c => c.Code == code);
                return currency;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async Task<List<Currency>> FetchNewCurrencies()
        {
            var remoteData = await _RestClient.Get(GetUrl("/Currencies"));
            var remoteCurrencies = await Deserialize<List<Currency>>(remoteData);
            return remoteCurrencies;
        }
    }
}
