/*
 * Currency lookups, the same two calls as ICurrencyRepository.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface ICurrencyService
    {
        Task<List<Currency>> GetCurrencies();
        Task<Currency> GetCurrency(string code);
    }
}
