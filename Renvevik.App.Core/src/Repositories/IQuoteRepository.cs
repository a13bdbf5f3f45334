using Renvevik.App.Core.Models;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
    /// <summary>
    /// Returns one Quote for each call to GetRandomQuote, which takes no arguments.
    /// </summary>
    public interface IQuoteRepository
    {
        Task<Quote> GetRandomQuote();
    }
}
