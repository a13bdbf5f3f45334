/*
 * Declares account-level data access: bearer token state, login, registration, token refresh,
 * password reset, Facebook and Apple token exchange, Facebook account listing, user fetch and
 * cache, and account deletion. Unlike IRestClient, HaveBearerToken here is read-only and
 * SetBearerToken also takes a user ID.
 */
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Repositories
{
    public interface IUserRepository
    {
        bool HaveBearerToken { get; }
        void ClearBearerToken();

        Task<List<ExternalLogin>> GetExternalLoginProviders(string returnUrl);
        Task<List<ExternalLogin>> GetExternalLoginProvidersInsights(string returnUrl);

        Task<int> ForgotPassword(string email);
        Task<bool> ResetPassword(string email, string code, string password);
        /// <summary>
        /// fetchType defaults to DataFetchType.ClientOrServer when the caller passes none.
        /// </summary>
        Task<User> GetUser(DataFetchType fetchType = DataFetchType.ClientOrServer);
        Task<UserInfo> GetUserInfo();
        Task<TokenResponse> Login(string email, string password);
        /// <summary>
        /// Takes a source string that IAccountService.Register does not have.
        /// </summary>
        Task<bool> Register(string email, string password, string firstName, string lastName, string source, bool marketingOptIn);
        Task<TokenResponse> RefreshToken(string email, string refreshToken);
        /// <summary>
        /// Returns a named tuple of three strings rather than the TokenResponse that Login and
        /// RefreshToken return.
        /// </summary>
        Task<(string AccessToken, string Expiry, string RefreshToken)> GetApplicationTokenFromFacebookToken(string externalToken);
        Task<(string AccessToken, string Expiry, string RefreshToken)> GetApplicationTokenFromAppleToken(string externalToken, string firstName, string lastName);
        Task<TokenResponse> RegisterExternal(string email, bool marketingOptIn);
        void SetBearerToken(string token, string userID);

        Task<List<FacebookUserAccount>> GetFacebookAccounts(string accessToken);

        Task SaveUserCache(User user);
        Task ClearUserCache();

        Task DeleteAccount();
    }
}
