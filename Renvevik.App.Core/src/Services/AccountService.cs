/*
 * Manages the signed-in account's bearer token and the session built around it, and forwards most
 * account calls straight to the user repository. The constructor starts loading any token held in
 * secure storage and passes it to the repository, exposing that work as InitialiseTask. Saving a
 * token replaces the stored entry and sets the bearer token, then fetches the user and starts sync
 * and notification work. Logging out reverses this by deleting the token and clearing the user
 * cache, sync state, notifications and settings. GetUser keeps UserProfile.Instance and the
 * current artist in step with what the repository returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Renvevik.App.Core;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using Renvevik.App.Core.ViewModels;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Navigation;
using Renvevik.App.Core.Common.Enums;
using Acr.UserDialogs.Infrastructure;

namespace Renvevik.App.Core.Services
{
    class AccountService : IAccountService
    {
        #region Constructor
        /// <summary>
        /// Task for the token load started in the constructor; await it before relying on
        /// HaveBearerToken to reflect a previously saved login.
        /// </summary>
        public Task InitialiseTask { get; private set; }

        IUserRepository _UserRepository;
        ICustomUserDialogs _UserDialogs;

        public bool HaveBearerToken
        {
            get { return _UserRepository.HaveBearerToken; }
        }

        public AccountService(IUserRepository userRepository, ICustomUserDialogs userDialogs)
        {
            _UserRepository = userRepository;
            _UserDialogs = userDialogs;
            // Started without awaiting so construction stays synchronous; callers that need the
            // restored token await InitialiseTask.
            InitialiseTask = this.Initialise();
        }

        public async Task Initialise()
        {
            // GetAccessToken returns an empty SavedToken on any storage error, so a failure here
            // just leaves the repository without a bearer token.
            var savedToken = await GetAccessToken().ConfigureAwait(false);
            // GetAccessToken fills Token and UserID together, so a non-blank token always comes
            // with the user_id value stored beside it.
            if (!string.IsNullOrWhiteSpace(savedToken.Token))
            {
                _UserRepository.SetBearerToken(savedToken.Token, savedToken.UserID);
            }
        }
        #endregion

        #region IAccountService
        public async Task<bool> Register(string email, string password, string firstName, string lastName, bool marketingOptIn)
        {
            try
            {
                // The analytics manager is resolved from the container at call time, and its user
                // source is sent with the registration.
                var analyticsManager = Mvx.IoCProvider.Resolve<IAnalyticsManager>();
                var source = analyticsManager.UserSource;
                return await _UserRepository.Register(email, password, firstName, lastName, source, marketingOptIn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<TokenResponse> Login(string email, string password)
        {
            return await _UserRepository.Login(email, password);
        }

        public async Task<TokenResponse> RefreshToken(string email, string refreshToken)
        {
            return await _UserRepository.RefreshToken(email, refreshToken);
        }

        public async Task<List<ExternalLogin>> GetExternalLoginProviders(string returnUrl)
        {
            return await _UserRepository.GetExternalLoginProviders(returnUrl);
        }

        public async Task<List<ExternalLogin>> GetExternalLoginProvidersInsights(string returnUrl)
        {
            return await _UserRepository.GetExternalLoginProvidersInsights(returnUrl);
        }

        public async Task<UserInfo> GetUserInfo()
        {
            return await _UserRepository.GetUserInfo();
        }

        public async Task<User> GetUser(DataFetchType fetchType = DataFetchType.ClientOrServer)
        {
            try
            {
                // Without a bearer token no request is made and null is returned, so a null result
                // can mean either not logged in or no user returned.
                if (this._UserRepository.HaveBearerToken)
                {
                    var user = await this._UserRepository.GetUser(fetchType)
                                                         .ConfigureAwait(false);

                    if (user != null)
                    {
                        // Only a non-null user replaces UserProfile.Instance.User; a null result
                        // leaves the previous profile in place.
                        UserProfile.Instance.User = user;

                        string defaultArtistID = Common.Settings.UserSettings.DefaultArtistID;
                        // The saved default artist is applied only if it is non-blank and matches
                        // one of the user's artists. With a default of "a2" and artists "a1" and
                        // "a2", CurrentArtistID becomes "a2"; with a default of "a9",
                        // CurrentArtistID stays as the repository returned it.
                        if (user != null && !string.IsNullOrWhiteSpace(defaultArtistID) && user.Artists != null && user.Artists.Any(a => a.ID == defaultArtistID))
                        {
                            user.CurrentArtistID = defaultArtistID;
                        }
                    }
                    return user;
                }

                return null;
            }
            catch (OfflineException)
            {
                throw;
            }
            catch (HostUnreachableException)
            {
                throw;
            }
        }

        public async Task<(string AccessToken, string Expiry, string RefreshToken)> GetApplicationTokenFromFacebookToken(string externalToken)
        {
            return await _UserRepository.GetApplicationTokenFromFacebookToken(externalToken);
        }

        public async Task<TokenResponse> RegisterExternal(string email, bool marketingOptIn)
        {
            return await _UserRepository.RegisterExternal(email, marketingOptIn);
        }

        public async Task<bool> SaveAccessToken(TokenResponse tokenResponseModel)
        {
            // GetAccessToken and SaveAccessToken(Account) read these keys back by name, so the
            // names must stay in step. ExpiresIn is stored in its string form.
            var properties = new Dictionary<string, string>();
            properties.Add("access_token", tokenResponseModel.AccessToken);
            properties.Add("refresh_token", tokenResponseModel.RefreshToken);
            properties.Add("token_type", tokenResponseModel.TokenType);
            properties.Add("expires_in", tokenResponseModel.ExpiresIn.ToString());
            properties.Add("expires_at", tokenResponseModel.ExpiresAt);
            properties.Add("user_id", tokenResponseModel.UserID);
            properties.Add("username", tokenResponseModel.Username);

            // The username also serves as the account name stored under the token key.
            var account = new Account(tokenResponseModel.Username, properties);
            return await this.SaveAccessToken(account, true);
        }


        public async Task<bool> SaveAccessToken(Account account, bool initialise = true)
        {
            try
            {
                // Deleting first leaves at most one entry under the token key, and GetAccessToken
                // relies on this when it takes the first account. Errors from the delete or the
                // save are swallowed, so the steps below still run when nothing was persisted.
                await this.DeleteAccessToken();
                await SecureStorageAccountStore.SaveAsync(account, Renvevik.App.Core.Common.Constants.TokenKey);
            }
            catch (Exception)
            { }

            // These values come from the account passed in, not from storage, so they are used
            // even when the save above failed.
            var accessToken = account.Properties["access_token"];
            var userID = account.Properties["user_id"];

            this._UserRepository.SetBearerToken(accessToken, userID);
            // With initialise false only the bearer token is set; the user fetch and the sync and
            // notification start-up are skipped.
            if (initialise)
            {
                // GetUser uses the default ClientOrServer fetch here and can throw
                // OfflineException or HostUnreachableException, which leave this method after the
                // bearer token has already been set.
                var user = await this.GetUser();
                if (user != null)
                {
                    var syncService = Mvx.IoCProvider.Resolve<ISyncService>();
                    // The sync service is initialised before outbound sync starts; SyncOutbound is
                    // not awaited.
                    await syncService.Initialise();
                    syncService.SyncOutbound();

                    // Notification set-up runs only when Utility.IsActiveUser is true, and push
                    // registration happens only if the service is not already registered.
                    if (Utility.IsActiveUser)
                    {
                        var notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
                        notificationService.UpdateLocalNotifications();

                        if (!notificationService.RegisteredForPushNotifications)
                        {
                            notificationService.RegisterForPushNotifications();
                        }
                    }
                }
            }

            // Returns true whenever execution reaches this point, whether or not the storage step
            // succeeded.
            return true;
        }

        /// <summary>
        /// Reads the first account stored under the token key. An entry without user_id or
        /// access_token is deleted and reported as having no token. Optional fields keep their
        /// starting values when they are absent.
        /// </summary>
        public async Task<SavedToken> GetAccessToken()
        {
            string userID = null;
            string token = null;
            DateTime tokenExpiry = DateTime.MinValue;
            string refreshToken = null;
            string email = null;
            try
            {
                var accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(Renvevik.App.Core.Common.Constants.TokenKey);

                if (accounts.Count() > 0)
                {
                    var account = accounts.First();
                    if (account.Properties.ContainsKey("user_id") && account.Properties.ContainsKey("access_token"))
                    {
                        userID = account.Properties["user_id"];
                        token = account.Properties["access_token"];

                        if (account.Properties.ContainsKey("expires_at"))
                        {
                            // DateTime.TryParse uses the current culture; if expires_at is missing
                            // or does not parse, tokenExpiry stays DateTime.MinValue.
                            if (DateTime.TryParse(account.Properties["expires_at"], out DateTime tmpExpiry))
                            {
                                tokenExpiry = tmpExpiry;
                            }
                        }

                        if (account.Properties.ContainsKey("refresh_token"))
                        {
                            refreshToken = account.Properties["refresh_token"];
                        }

                        if (account.Properties.ContainsKey("username"))
                        {
                            email = account.Properties["username"];
                        }
                    }
                    else
                    {
                        // DeleteAccessToken also clears the repository's bearer token, so an
                        // incomplete stored entry logs the session out in memory as well.
                        await DeleteAccessToken();
                        token = null;
                    }
                }
                else
                {
                    token = null;
                }
                return new SavedToken() { Token = token, UserID = userID, Email = email, TokenExpiry = tokenExpiry, RefreshToken = refreshToken };
            }
            catch (Exception)
            {
                // Any error, including a failed delete, yields a SavedToken with all default
                // values, so Initialise sees a blank token.
                return new SavedToken();
            }
        }

        public async Task<bool> Logout(bool force = false)
        {

            var syncService = Mvx.IoCProvider.Resolve<ISyncService>();
            
            // With nothing pending, or when forced, logout goes ahead without asking. Otherwise
            // the user must confirm losing unsynced items, and declining returns false with
            // nothing cleared.
            bool canLogout = !syncService.HaveItemsToSync || force;
            if (!canLogout)
                canLogout = await this._UserDialogs.ConfirmAsync(new ConfirmConfig() { Title = "Please confirm", Message = $"You have updates waiting to be synced to be server which will be lost! Do you really want to log out?" });

            if (canLogout)
            {
                try
                {
                    var userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();

                    // The loading indicator is disposed when the block ends, including when a step
                    // inside it throws.
                    using (userDialogs.Loading("Logging out..."))
                    {
                        User user = null;

                        try
                        {
                            // The user is read from the client side before the token and cache are
                            // cleared below, and is needed afterwards only for its ID in
                            // analytics. A failure here just leaves user null.
                            user = await this._UserRepository.GetUser(DataFetchType.Client);
                        }
                        catch (Exception)
                        { }

                        // The token is removed first, then the user cache, sync state, OAuth
                        // session, local notifications and user settings. An exception in any step
                        // skips the remaining steps and is swallowed, and the method still returns
                        // true.
                        await this.DeleteAccessToken();
                        await this._UserRepository.ClearUserCache();
                        await syncService.Logout();

                        var oAuthService = Mvx.IoCProvider.Resolve<IOAuthService>();
                        oAuthService.Logout();

                        var notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
                        await notificationService.ClearLocalNotifications(false);
                        Renvevik.App.Core.Common.Settings.UserSettings.Clear();

                        if (user != null)
                        {
                            var analyticsManager = Mvx.IoCProvider.Resolve<IAnalyticsManager>();
                            analyticsManager.Logout(user.ID);
                        }

                        notificationService.UnregisterForPushNotifications();
                    }
                }
                catch (Exception)
                { }
            }


            return canLogout;
        }

        public async Task DeleteAccessToken()
        {
            var accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(Renvevik.App.Core.Common.Constants.TokenKey);
            // The bearer token is cleared even when no stored entry exists, as a token set without
            // persisting would otherwise stay in memory.
            _UserRepository.ClearBearerToken();
            // Delete is called only when an entry was found, and it is not awaited.
            if (accounts.Count() > 0)
            {
                SecureStorageAccountStore.Delete(Renvevik.App.Core.Common.Constants.TokenKey);
            }
        }

        public async Task<bool> RefreshUserProfile()
        {
            // Reuses GetUser for its update of UserProfile.Instance and the current artist, and
            // returns true whenever GetUser completes without throwing.
            var user = await this.GetUser();

            return true;
        }

        public async Task<int> ForgotPassword(string email)
        {
            return await _UserRepository.ForgotPassword(email);
        }

        public async Task<bool> ResetPassword(string email, string code, string password)
        {
            return await _UserRepository.ResetPassword(email, code, password);
        }

        public async Task<(string AccessToken, string Expiry, string RefreshToken)> GetApplicationTokenFromAppleToken(string externalToken, string firstName, string lastName)
        {
            return await _UserRepository.GetApplicationTokenFromAppleToken(externalToken, firstName, lastName);
        }

        public async Task<List<FacebookUserAccount>> GetFacebookAccounts(string accessToken)
        {
            return await _UserRepository.GetFacebookAccounts(accessToken);
        }

        public async Task DeleteAccount()
        {
            await _UserRepository.DeleteAccount();
        }
        #endregion
    }
}
