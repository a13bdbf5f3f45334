/*
 * Wraps the account and token endpoints behind the REST client, URL builder and (de)serialisation
 * helpers inherited from the base class, and keeps the signed-in user both in a field and in a
 * cache entry under one key. The sign-up, login, refresh and external-provider methods send one
 * request each and return the deserialised reply. Most of them turn a connection failure into a
 * friendly message. GetUser chooses between server, cache or both, and checks a locally found user
 * against the ID recorded by SetBearerToken, so that call should come first. Clearing the token
 * leaves the cached user in place.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Net.Http;
using System.Reactive.Linq;
using System.Text;
using Akavache;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common.Exceptions;
using Encoding = System.Text.Encoding;

namespace Renvevik.App.Core.Repositories
{
    internal class UserRepository : BaseRepository, IUserRepository
    {
        /// <summary>
        /// One key shared by SaveUserCache, ClearUserCache and every GetUser mode, so all of them
        /// read and write the same cache entry.
        /// </summary>
        private const string CacheKey = "User";
        /// <summary>
        /// In-memory copy of the current user; in the default GetUser mode a non-null value is used
        /// without touching the cache, and GetUserFromServer also assigns it when a fetch succeeds.
        /// </summary>
        private User _User = null;
        /// <summary>
        /// Account ID recorded with the latest bearer token; it stays null until SetBearerToken
        /// runs, and GetUser compares a locally found user's ID against it.
        /// </summary>
        string UserID = null;
        ICacheManager _CacheManager;

        /// <summary>
        /// Same flag GetUserFromServer checks; when false no request is made for the user and null
        /// comes back.
        /// </summary>
        public Boolean HaveBearerToken => _RestClient.HaveBearerToken;

        public UserRepository(ICacheManager cacheManager)
        {
            _CacheManager = cacheManager;
        }

        /// <summary>
        /// Password is copied into ConfirmPassword, and any platform other than Android is reported
        /// as "iOS". The response is never read, so true means only that the post did not throw.
        /// </summary>
        public async Task<Boolean> Register(String email, String password, String firstName, String lastName, string source,
            bool marketingOptIn)
        {

            try
            {
                var model = new RegisterInfo
                {
                    ConfirmPassword = password,
                    Password = password,
                    Email = email,
                    FirstName = firstName,
                    LastName = lastName,
                    Source = source,
                    SignupPlatform = DeviceInfo.Platform == DevicePlatform.Android ? "Android" : "iOS",
                    MarketingOptIn = marketingOptIn
                };

                var response = await _RestClient.Post(GetUrl("/Account/Register"), await GetPostContent(model));
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Only the server call is made here; the cached user and bearer token are left as they
        /// are, so callers must clear them.
        /// </summary>
        public async Task DeleteAccount()
        {
            await _RestClient.Delete(GetUrl("/Account"));
        }

        /// <summary>
        /// Password-grant request to the token endpoint. A ConnectFailure is replaced with a
        /// service-down message, and any other WebException is rethrown.
        /// </summary>
        public async Task<TokenResponse> Login(string email, string password)
        {
            try
            {
                var loginInfo = new LoginInfo
                {
                    Username = WebUtility.HtmlEncode(email),
                    Password = WebUtility.HtmlEncode(password),
                    Grant_Type = "password"
                };

                var response = await _RestClient.Post(GetUrl("/Token"), await GetPostContent(loginInfo));
                var tokenResponse = await Deserialize<TokenResponse>(response);
                return tokenResponse;
            }
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new Exception("Sorry, the login service is currently down, please try again later.");
                }

                throw webEx;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reuses the token endpoint with grant type refresh_token; the refresh token travels in
        /// the Password field and, unlike the email, is sent without HTML encoding.
        /// </summary>
        public async Task<TokenResponse> RefreshToken(string email, string refreshToken)
        {
            try
            {
                var loginInfo = new LoginInfo
                {
                    Username = WebUtility.HtmlEncode(email),
                    Password = refreshToken,
                    Grant_Type = "refresh_token"
                };

                var response = await _RestClient.Post(GetUrl("/Token"), await GetPostContent(loginInfo));
                var tokenResponse = await Deserialize<TokenResponse>(response);
                return tokenResponse;
            }
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new Exception("Sorry, the login service is currently down, please try again later.");
                }

                throw webEx;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The server replies with a TimeSpan, and the cast truncates whole hours: 1:45:00 gives 1
        /// and 0:30:00 gives 0.
        /// </summary>
        public async Task<Int32> ForgotPassword(String email)
        {
            try
            {
                Object model = new { Email = email };

                var response = await _RestClient.Post(GetUrl("/Account/ForgotPassword"), await GetPostContent(model));

                var ts = await Deserialize<TimeSpan>(response);

                var remainingTime = (Int32)ts.TotalHours;
                return remainingTime;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// True means only that the post completed; any error from the client reaches the caller as
        /// an exception.
        /// </summary>
        public async Task<Boolean> ResetPassword(String email, String code, String password)
        {
            try
            {
                Object model = new { Email = email, Code = code, Password = password };

                await _RestClient.Post(GetUrl("/Account/ResetPassword"), await GetPostContent(model));

                return true;
            }

            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// OfflineException passes through untouched so callers can tell missing connectivity apart
        /// from other failures; every other error becomes a generic message and the original
        /// exception is dropped.
        /// </summary>
        public async Task<List<ExternalLogin>> GetExternalLoginProviders(string returnUrl)
        {
            try
            {
                var url = GetUrl("/Account/ExternalLogins?returnUrl=" + returnUrl + "&generateState=true");
                var response = await _RestClient.Get(url);
                var externalLoginProviders = await Deserialize<List<ExternalLogin>>(response);
                return externalLoginProviders;
            }
            catch (OfflineException)
            {
                throw;
            }
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new Exception("Sorry, the login service is currently down, please try again later.");
                }

                throw new Exception("Sorry, something went wrong, please try again later");
            }
            catch (Exception e)
            {
                throw new Exception("Sorry, something went wrong, please try again later");
            }
        }

        /// <summary>
        /// Same flow and error mapping as GetExternalLoginProviders; only the endpoint path
        /// differs.
        /// </summary>
        public async Task<List<ExternalLogin>> GetExternalLoginProvidersInsights(string returnUrl)
        {
            try
            {
                var url = GetUrl("/Account/ExternalLoginsInsights?returnUrl=" + returnUrl + "&generateState=true");
                var response = await _RestClient.Get(url);
                var externalLoginProviders = await Deserialize<List<ExternalLogin>>(response);
                return externalLoginProviders;
            }
            catch (OfflineException)
            {
                throw;
            }
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new Exception("Sorry, the login service is currently down, please try again later.");
                }

                throw new Exception("Sorry, something went wrong, please try again later");
            }
            catch (Exception e)
            {
                throw new Exception("Sorry, something went wrong, please try again later");
            }
        }

        /// <summary>
        /// No separate OfflineException clause here, so an offline failure also ends up as the
        /// generic message.
        /// </summary>
        public async Task<UserInfo> GetUserInfo()
        {
            try
            {
                var response = await _RestClient.Get(GetUrl("/Account/UserInfo"));
                var userInfo = await Deserialize<UserInfo>(response);
                return userInfo;
            }
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new Exception("Sorry, the login service is currently down, please try again later.");
                }

                throw new Exception("Sorry, something went wrong, please try again later");
            }
            catch (Exception e)
            {
                throw new Exception("Sorry, something went wrong, please try again later");
            }
        }


        public async Task<User> GetUser(DataFetchType fetchType = DataFetchType.ClientOrServer)
        {
            try
            {
                // Server mode always asks the server and caches a non-null result. A null result
                // is returned without removing the existing cache entry, although the field is set
                // to null.
                if (fetchType == DataFetchType.Server)
                {
                    _User = await GetUserFromServer().ConfigureAwait(false);

                    if (_User != null)
                    {
                        await SaveUserCache(_User).ConfigureAwait(false);
                    }

                    return _User;
                }

                // Client mode reads only the cache; a KeyNotFoundException means there is no entry
                // and yields null.
                if (fetchType == DataFetchType.Client)
                {
                    try
                    {
                        _User = await _CacheManager.Cache.GetObject<User>(CacheKey);
                    }
                    catch (KeyNotFoundException)
                    {
                        _User = null;
                    }
                    return _User;
                }

                // Default mode. The flag stays true unless the fetch delegate runs, meaning the
                // user came from the field or the cache rather than from a fresh request.
                Boolean userRetrievedLocally = true;
                if (_User == null)
                {
                    // Returns the cached entry when present; otherwise it runs the delegate, which
                    // asks the server, and the cache manager keeps the result.
                    _User = await _CacheManager.Cache.GetOrFetchObject(CacheKey, async () =>
                    {
                        userRetrievedLocally = false;
                        return await GetUserFromServer();
                    });

                    // A null from the server (no token or an invalid one) clears the entry so no
                    // user stays cached for this key.
                    if (_User == null)
                    {
                        await ClearUserCache().ConfigureAwait(false);
                    }
                }

                // Guards against a cached user from another account. If the cache holds user "A"
                // and SetBearerToken recorded "B", the user is fetched again; with UserID still
                // null, any user with an ID also mismatches and is refetched.
                if (_User != null && userRetrievedLocally && _User.ID != UserID)
                {
                    _User = await GetUserFromServer().ConfigureAwait(false);

                    if (_User == null)
                    {
                        await ClearUserCache().ConfigureAwait(false);
                    }
                    else
                    {
                        // Written through the cache manager directly; the field already holds the
                        // fresh user, so SaveUserCache is not needed.
                        await _CacheManager.Add(CacheKey, _User).ConfigureAwait(false);
                    }
                }

                return _User;
            }
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new Exception("Sorry, the login service is currently down, please try again later.");
                }

                throw new Exception("Sorry, something went wrong, please try again later");
            }
            catch (OfflineException)
            {
                // Connectivity errors are rethrown as they are; the SimpleHttpResponseException
                // clause after them turns an HTTP error into a null user instead of an exception.
                throw;
            }
            catch (HostUnreachableException)
            {
                throw;
            }
            catch (SimpleHttpResponseException e)
            {
                // If we can't get the current user, then the token will be invalid so return null
                return null;
            }
            catch (Exception e)
            {
                // The message is read but not passed on; callers see only the generic text.
                var error = e.Message;
                throw new Exception("Sorry, something went wrong, please try again later");
            }
        }

        /// <summary>
        /// Returns null when no bearer token is set, and also when any error other than offline or
        /// unreachable host occurs, treating it as an invalid token. Only a successful fetch
        /// assigns the field; on failure it keeps its previous value, though GetUser overwrites it
        /// with the null return.
        /// </summary>
        private async Task<User> GetUserFromServer()
        {
            if (_RestClient.HaveBearerToken)
            {
                try
                {

                    var response = await _RestClient.Get(GetUrl("/Account/Me"));
                    _User = await Deserialize<User>(response);
                }
                catch (OfflineException)
                {
                    throw;
                }
                catch (HostUnreachableException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // If we're connected to the internet and we can't get the current user, then the token will be invalid
                    return null;
                }

                return _User;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The cache is written before the field is updated, so if the write throws, the field
        /// keeps its previous user.
        /// </summary>
        public async Task SaveUserCache(User user)
        {
            await _CacheManager.Add(CacheKey, user);
            _User = user;
        }

        /// <summary>
        /// If invalidation throws, the exception is rethrown and the field is left unchanged.
        /// </summary>
        public async Task ClearUserCache()
        {
            try
            {
                await _CacheManager.Cache.InvalidateObject<User>(CacheKey);
                _User = null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Exchanges a Facebook token for app tokens by reading accessToken, expiry and
        /// refreshToken from a dynamically deserialised reply. Unlike most methods here, every
        /// failure is wrapped with the original as its inner exception.
        /// </summary>
        public async Task<(string AccessToken, string Expiry, string RefreshToken)> GetApplicationTokenFromFacebookToken(string externalToken)
        {
            try
            {
                var response = await _RestClient.Get(GetUrl("/Account/ExternalLoginTokenCallback/Facebook?externalToken=" + externalToken));
                dynamic deserialised = await Deserialize<dynamic>(response);

                var accessToken = (string)deserialised.accessToken;
                var expiry = (string)deserialised.expiry;
                var refreshToken = (string)deserialised.refreshToken;

                return (accessToken, expiry, refreshToken);
            }
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new Exception("Sorry, the login service is currently down, please try again later.", webEx);
                }
                throw new Exception("Sorry, something went wrong, please try again later", webEx);
            }
            catch (SimpleHttpResponseException httpEx)
            {
                throw new Exception("Sorry, something went wrong, please try again later", httpEx);
            }
            catch (Exception e)
            {
                throw new Exception("Sorry, something went wrong, please try again later", e);
            }
        }

        /// <summary>
        /// Same exchange as the Facebook variant, with the first and last names added to the query
        /// string.
        /// </summary>
        public async Task<(string AccessToken, string Expiry, string RefreshToken)> GetApplicationTokenFromAppleToken(string externalToken, string firstName,
            string lastName)
        {
            try
            {
                var response = await _RestClient.Get(GetUrl("/Account/ExternalLoginTokenCallback/Apple?externalToken=" + externalToken + "&firstName=" +
                                                            firstName + "&lastName=" + lastName));
                dynamic deserialised = await Deserialize<dynamic>(response);

                var accessToken = (string)deserialised.accessToken;
                var expiry = (string)deserialised.expiry;
                var refreshToken = (string)deserialised.refreshToken;

                return (accessToken, expiry, refreshToken);
            }
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new Exception("Sorry, the login service is currently down, please try again later.", webEx);
                }
                throw new Exception("Sorry, something went wrong, please try again later", webEx);
            }
            catch (SimpleHttpResponseException httpEx)
            {
                throw new Exception("Sorry, something went wrong, please try again later", httpEx);
            }
            catch (Exception e)
            {
                throw new Exception("Sorry, something went wrong, please try again later", e);
            }
        }

        /// <summary>
        /// Uses the same Android-or-"iOS" platform rule as Register but returns the token reply;
        /// all errors are rethrown.
        /// </summary>
        public async Task<TokenResponse> RegisterExternal(String email, bool marketingOptIn)
        {
            try
            {
                var model = new RegisterExternalBinding
                {
                    Email = email,
                    SignupPlatform = DeviceInfo.Platform == DevicePlatform.Android ? "Android" : "iOS",
                    MarketingOptIn = marketingOptIn
                };

                var response = await _RestClient.Post(GetUrl("/Account/RegisterExternal"), await GetPostContent(model));
                var tokenResponse = await Deserialize<TokenResponse>(response);
                return tokenResponse;
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// The supplied access token is passed to the client's Get along with the URL. Offline
        /// errors pass through, and others map to the service-down or generic message.
        /// </summary>
        public async Task<List<FacebookUserAccount>> GetFacebookAccounts(String accessToken)
        {

            try
            {

                var url = GetUrl("/Account/Facebook");
                var response = await _RestClient.Get(url, accessToken);
                var accounts = await Deserialize<List<FacebookUserAccount>>(response);
                return accounts;
            }
            catch (OfflineException)
            {
                throw;
            }
            catch (WebException webEx)
            {
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw new Exception("Sorry, the login service is currently down, please try again later.");
                }

                throw new Exception("Sorry, something went wrong, please try again later");
            }
            catch (Exception e)
            {
                throw new Exception("Sorry, something went wrong, please try again later");
            }
        }


        /// <summary>
        /// Records the user ID with the token; GetUser's default mode compares cached users against
        /// it, so call this before GetUser after a login or refresh.
        /// </summary>
        public void SetBearerToken(String token, String userID)
        {
            _RestClient.SetBearerToken(token);
            UserID = userID;
        }

        /// <summary>
        /// Only the client's token is cleared. UserID and the cached user remain, so the default
        /// GetUser mode can still return the previous user from the field or the cache.
        /// </summary>
        public void ClearBearerToken()
        {
            _RestClient.ClearBearerToken();
        }
    }
}
