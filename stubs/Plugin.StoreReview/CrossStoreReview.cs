// Stands in for Plugin.StoreReview (not served here): the store review prompt, which only counts requests.
using System.Threading;
using System.Threading.Tasks;
using Plugin.StoreReview.Abstractions;

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        public static IStoreReview Current { get; set; } = new StoreReviewStandIn();
    }

    public class StoreReviewStandIn : IStoreReview
    {
        private int _Requests;

        public int Requests => _Requests;

        public Task RequestReview(bool testMode)
        {
            Interlocked.Increment(ref _Requests);
            return Task.CompletedTask;
        }
    }
}
