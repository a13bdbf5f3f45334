/*
 * Serves a quote from an Akavache in-memory cache under one fixed key, fetching /Quotes/Random
 * only when no cached quote is available. A fetched quote is cached for two hours, so the same
 * "random" quote is returned until it expires.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.Repositories
{
    class QuoteRepository : BaseRepository, IQuoteRepository
    {
        private ICacheManager _CacheManager;
        private const string CacheKey = "Quote";

        public QuoteRepository(ICacheManager cacheManager)
        {
            _CacheManager = cacheManager;
        }

        public async Task<Quote> GetRandomQuote()
        {
            try
            {
                // Catch turns a missing or unreadable cache entry into null, so a cache miss leads
                // to a fetch instead of an error.
                Quote quote = await _CacheManager.MemoryCache.GetObject<Quote>(CacheKey)
                    .Catch(System.Reactive.Linq.Observable.Return((Quote)null));

                if (quote == null)
                {
                    string response = await _RestClient.Get(GetUrl("/Quotes/Random"));
                    quote = await Deserialize<Quote>(response);
                    // The entry expires two hours after the fetch; for example, a quote fetched at
                    // 10:00 is served until 12:00.
                    await _CacheManager.MemoryCache.InsertObject<Quote>(CacheKey, quote, DateTimeOffset.Now.AddHours(2));
                }

                return quote;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
