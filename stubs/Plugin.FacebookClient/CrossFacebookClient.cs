// Stands in for Plugin.FacebookClient (not served here): a Facebook client with no account unless a hook signs one in.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.FacebookClient
{
    public static class CrossFacebookClient
    {
        public static IFacebookClient Current { get; set; } = new FacebookClientStandIn();

        /// <summary>
        /// Sign-in answer: given the permissions asked for (may be null), the access token of the
        /// account that signs in, or null to cancel. Unset means cancelled.
        /// </summary>
        public static Func<string[], string> SignIn { get; set; }

        /// <summary>
        /// Graph answer for a signed-in account: given the path (e.g. "me/accounts"), the JSON
        /// text. Unset answers {"data":[]}.
        /// </summary>
        public static Func<string, string> Query { get; set; }
    }

    public interface IFacebookClient
    {
        string ActiveToken { get; }

        string[] ActivePermissions { get; }

        bool IsLoggedIn { get; }

        Task<FacebookResponse<bool>> LoginAsync(string[] permissions);

        Task<FacebookResponse<string>> QueryDataAsync(string path);

        void Logout();
    }

    public enum FacebookActionStatus
    {
        Canceled,
        Unauthorized,
        Completed,
        Error
    }

    public class FacebookResponse<T>
    {
        public FacebookResponse(FacebookActionStatus status, T data, string message = null)
        {
            Status = status;
            Data = data;
            Message = message;
        }

        public FacebookActionStatus Status { get; }

        public T Data { get; }

        public string Message { get; }
    }

    /// <summary>
    /// Every permission asked for is granted when the hook signs an account in.
    /// </summary>
    public class FacebookClientStandIn : IFacebookClient
    {
        public string ActiveToken { get; private set; }

        public string[] ActivePermissions { get; private set; } = new string[0];

        public bool IsLoggedIn => ActiveToken != null;

        public Task<FacebookResponse<bool>> LoginAsync(string[] permissions)
        {
            var token = CrossFacebookClient.SignIn?.Invoke(permissions);
            if (string.IsNullOrEmpty(token))
            {
                return Task.FromResult(new FacebookResponse<bool>(FacebookActionStatus.Canceled, false, "Login was canceled"));
            }
            ActiveToken = token;
            ActivePermissions = (permissions ?? new string[0]).Union(ActivePermissions).ToArray();
            return Task.FromResult(new FacebookResponse<bool>(FacebookActionStatus.Completed, true));
        }

        /// <summary>
        /// Signs in first when no account is signed in, as the SDK does; the Graph answer then
        /// comes from the Query hook.
        /// </summary>
        public async Task<FacebookResponse<string>> QueryDataAsync(string path)
        {
            var login = IsLoggedIn ? null : await LoginAsync(null);
            if (!IsLoggedIn)
            {
                return new FacebookResponse<string>(login.Status, null, login.Message);
            }
            var json = CrossFacebookClient.Query?.Invoke(path) ?? "{\"data\":[]}";
            return new FacebookResponse<string>(FacebookActionStatus.Completed, json);
        }

        public void Logout()
        {
            ActiveToken = null;
            ActivePermissions = new string[0];
        }
    }
}
