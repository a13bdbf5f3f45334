/*
 * Declares account operations that repeat most IUserRepository calls and add token persistence
 * through SaveAccessToken, GetAccessToken and DeleteAccessToken, along with profile refresh,
 * logout and an InitialiseTask. Its Register call has no source argument.
 */
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Services
{
    public interface IAccountService
    {
        bool HaveBearerToken { get; }
        /// <summary>
        /// Exposed as a Task so that callers can await initialisation before they use the service.
        /// </summary>
        Task InitialiseTask { get; }

        /// <summary>
        /// force defaults to false, and the bool result reports how the logout went.
        /// </summary>
        Task<bool> Logout(bool force = false);
        Task<SavedToken> GetAccessToken();
        Task<TokenResponse> RefreshToken(string email, string refreshToken);
        Task<int> ForgotPassword(string email);
        Task<bool> ResetPassword(string email, string code, string password);

        Task<List<ExternalLogin>> GetExternalLoginProviders(string returnUrl);
        Task<List<ExternalLogin>> GetExternalLoginProvidersInsights(string returnUrl);

        Task<User> GetUser(DataFetchType fetchType = DataFetchType.ClientOrServer);
        Task<UserInfo> GetUserInfo();
        Task<TokenResponse> Login(string email, string password);
        Task<bool> RefreshUserProfile();
        Task<bool> Register(string email, string password, string firstName, string lastName, bool marketingOptIn);
        Task<(string AccessToken, string Expiry, string RefreshToken)> GetApplicationTokenFromFacebookToken(string externalToken);
        Task<(string AccessToken, string Expiry, string RefreshToken)> GetApplicationTokenFromAppleToken(string externalToken, string firstName, string lastName);
        Task<TokenResponse> RegisterExternal(string email, bool marketingOptIn);
        /// <summary>
        /// Saves from a TokenResponse; the overload below saves from an Account instead.
        /// </summary>
        Task<bool> SaveAccessToken(TokenResponse tokenResponseModel);
        /// <summary>
        /// externalLogin defaults to false, so callers flag external sign-ins explicitly.
        /// </summary>
        Task<bool> SaveAccessToken(Account account, bool externalLogin = false);
        Task DeleteAccessToken();

        Task<List<FacebookUserAccount>> GetFacebookAccounts(string accessToken);

        Task DeleteAccount();
    }
}
