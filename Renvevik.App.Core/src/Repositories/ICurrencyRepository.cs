/*
 * Asynchronous currency lookup, either all currencies or one by its code.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
    public interface ICurrencyRepository
    {
        Task<List<Currency>> GetCurrencies();
        Task<Currency> GetCurrency(string code);
    }
}
