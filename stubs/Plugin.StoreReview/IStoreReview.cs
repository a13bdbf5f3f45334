// Stands in for Plugin.StoreReview (not served here): the review interface the dashboard awaits.
using System.Threading.Tasks;

namespace Plugin.StoreReview.Abstractions
{
    public interface IStoreReview
    {
        Task RequestReview(bool testMode);
    }
}
