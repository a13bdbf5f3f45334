namespace Renvevik.App.Core.ViewModels
{
    /// <summary>
    /// Marks a view model that only an artist with an active subscription may open; App's
    /// BeforeNavigate handler redirects to PaymentViewModel otherwise.
    /// </summary>
    public interface ISubscriptionRequired
    {
    }
}
