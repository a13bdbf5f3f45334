/*
 * Returns a fixed test quote with no randomness: each call builds a new Quote with a fresh Guid ID
 * and the same author and text.
 */
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Tests.Mocks
{
    public class MockQuoteRepository : IQuoteRepository
    {
        public Task<Quote> GetRandomQuote()
        {
            Quote quote = new Quote
            {
                ID = Guid.NewGuid().ToString(),
                Author = "Author",
                Text = "This is a quote, do you like it?"
            };
            return Task.FromResult(quote);
        }
    }
}
