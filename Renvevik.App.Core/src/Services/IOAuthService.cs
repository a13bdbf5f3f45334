using Renvevik.App.Core.Models;
using MvvmCross;
using MvvmCross.Navigation;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Services
{
    /// <summary>
    /// Login to Facebook, Twitter or Apple reports its result through Success and Error callbacks
    /// rather than a return value. ConnectInsights does the same for a named provider and passes a
    /// string on success.
    /// </summary>
    public interface IOAuthService
    {
        Task LoginToFacebook(System.Action<bool> Success, System.Action<string> Error);
        Task LoginToTwitter(System.Action<bool> Success, System.Action<string> Error);
        Task LoginToApple(System.Action<bool> Success, System.Action<string> Error);

        void Logout();

        Task ConnectInsights(string provider, System.Action<string> Success, System.Action<string> Error);
    }
}
