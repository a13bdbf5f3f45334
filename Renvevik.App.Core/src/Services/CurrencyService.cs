/*
 * Exposes currency lookups, a full list or a single currency by code, by delegating each call to
 * the injected repository and returning its result as is.
 */
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    internal class CurrencyService : ICurrencyService
    {
        private ICurrencyRepository _CurrencyRepository;

        public CurrencyService(ICurrencyRepository currencyRepository)
        {
            _CurrencyRepository = currencyRepository;
        }

        public async Task<List<Currency>> GetCurrencies()
        {
            return await _CurrencyRepository.GetCurrencies();
        }

        /// <summary>
        /// The code is passed through unchanged; any matching rules live in the repository.
        /// </summary>
        public async Task<Currency> GetCurrency(string code)
        {
            return await _CurrencyRepository.GetCurrency(code);
        }
    }
}
