/*
 * Signs users in through external providers and turns the provider's credentials into a saved
 * application account. On iOS, Facebook uses the native Facebook client, and its token is
 * exchanged for an application token before CompleteNativeLogin runs. Other providers, and
 * Facebook on other platforms, go through LoginExternal, which opens a login URL supplied by the
 * server in the web authenticator. Both paths save a provisional token, ask the server whether the
 * user has registered, and then either finish registration with email and marketing prompts or
 * store the user's ID. ConnectInsights uses provider lists in the same way, but hands a raw
 * provider token back to the caller instead of signing in.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Acr.UserDialogs;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using MvvmCross;
using Plugin.FacebookClient;
using Xamarin.Essentials;

namespace Renvevik.App.Core.Services
{
    public class OAuthService : IOAuthService
    {
        /// <summary>
        /// Resolved from the IoC container in the constructor and used for every token, user and
        /// registration call below.
        /// </summary>
        protected IAccountService _AccountService;
        /// <summary>
        /// Optional hook that runs after the provider's login UI returns. It is only invoked when
        /// set.
        /// </summary>
        protected Action DismissAction;

        public OAuthService()
        {
            try
            {
                _AccountService = Mvx.IoCProvider.Resolve<IAccountService>();
            }
            catch
            {
            }
        }

        #region IOAuthService Implementation

        /// <summary>
        /// On iOS, calls LoginAsync with the public_profile and email permissions. A Completed
        /// status starts exchanging the Facebook token for an application token. Canceled, Error
        /// and Unauthorized each send a message to Error, and any other status calls neither
        /// callback. On other platforms, the web flow in LoginExternal runs with the provider name
        /// "Facebook".
        /// </summary>
        public async Task LoginToFacebook(Action<bool> Success, Action<string> Error)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Seems to currently be the only way to get this working for iOS
                FacebookResponse<bool> response = await CrossFacebookClient.Current.LoginAsync(new string[] { "public_profile", "email" }).ConfigureAwait(false);

                DismissAction?.Invoke();

                if (response.Status == FacebookActionStatus.Completed)
                {
                    // The exchange task starts here, but it is only awaited inside
                    // CompleteNativeLogin, under that method's loading dialog.
                    Task<(string AccessToken, string Expiry, string RefreshToken)> getApplicationTokenTask = _AccountService.GetApplicationTokenFromFacebookToken(CrossFacebookClient.Current.ActiveToken);

                    await CompleteNativeLogin("Facebook", getApplicationTokenTask, Success, Error);
                }
                else if (response.Status == FacebookActionStatus.Canceled)
                {
                    // As in every failure branch of the native paths, Error is invoked through
                    // Task.Run and awaited.
                    await Task.Run(() => Error("Login was canceled"));
                }
                else if (response.Status == FacebookActionStatus.Error || response.Status == FacebookActionStatus.Unauthorized)
                {
                    await Task.Run(() => Error(response.Message));
                }
            }
            else
            {
                await LoginExternal("Facebook", Success, Error);
            }
        }

        /// <summary>
        /// Logs in through the Facebook client with the given scopes and hands the active token to
        /// Success instead of signing in to the app. When scopes is non-empty, every requested
        /// scope must appear in ActivePermissions. For example, requesting two scopes when only one
        /// was granted reports an error even though the login completed. With null or empty scopes,
        /// any completed login succeeds.
        /// </summary>
        async Task LoginToFacebookInsights(Action<string> Success, Action<string> Error, string[] scopes = null)
        {
            FacebookResponse<bool> response = await CrossFacebookClient.Current.LoginAsync(scopes).ConfigureAwait(false);

            DismissAction?.Invoke();

            if (response.Status == FacebookActionStatus.Completed)
            {
                if (scopes != null && scopes.Any() && scopes.Any(scope => !CrossFacebookClient.Current.ActivePermissions.Contains(scope)))
                {
                    await Task.Run(() => Error("Sorry, we didn't get the permissions needed to connect to Facebook"));
                }
                else
                {
                    Success(CrossFacebookClient.Current.ActiveToken);
                }
            }
            else if (response.Status == FacebookActionStatus.Canceled)
            {
                await Task.Run(() => Error("Login was canceled"));
            }
            else if (response.Status == FacebookActionStatus.Error || response.Status == FacebookActionStatus.Unauthorized)
            {
                await Task.Run(() => Error(response.Message));
            }
        }

        /// <summary>
        /// Only touches the Facebook client, and only when it reports being logged in. The
        /// application account is left to the account service.
        /// </summary>
        public void Logout()
        {
            if (CrossFacebookClient.Current.IsLoggedIn)
            {
                CrossFacebookClient.Current.Logout();
            }
        }

        /// <summary>
        /// Finishes a native login while the provider token is being exchanged. The application
        /// token is awaited inside a loading dialog and first saved with an empty user_id, before
        /// GetUserInfo is called. The login then either completes through registration or fills in
        /// the user's ID, username, refresh token and expiry. Success receives true only when a
        /// registration happened. Any exception deletes the saved token and reports a message:
        /// offline and unreachable-host failures get fixed texts, and other exceptions pass their
        /// own message.
        /// </summary>
        protected async Task CompleteNativeLogin(string provider, Task<(string AccessToken, string Expiry, string RefreshToken)> getApplicationTokenTask, Action<bool> Success, Action<string> Error)
        {
            try
            {
                ICustomUserDialogs userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();

                using (userDialogs.Loading("Loading..."))
                {
                    (string accessToken, string expiry, string refreshToken) = await getApplicationTokenTask;

                    // The Facebook client session ends as soon as the application token is in
                    // hand, before any of the account calls below can fail.
                    Logout();

                    bool newUser = false;

                    // Store the access token for future calls
                    var properties = new System.Collections.Generic.Dictionary<string, string>();
                    properties.Add("access_token", accessToken);
                    properties.Add("user_id", string.Empty);

                    var account = new Account(string.Empty, properties);

                    // This first save passes false. The final save on the registered path passes
                    // true, once user_id is known.
                    var result = await _AccountService.SaveAccessToken(account, false);

                    // Get the user information for this token
                    UserInfo userInfo = await _AccountService.GetUserInfo();

                    // A user the server has not registered is signed up here. The provider's email
                    // is used when present; otherwise the user is prompted. A blank or invalid
                    // entry removes the provisional token and ends the login through Error without
                    // calling Success.
                    if (!userInfo.HasRegistered)
                    {
                        newUser = true;

                        string email = userInfo.Email;

                        if (string.IsNullOrWhiteSpace(email))
                        {
                            // If there's not an email address we need to ask the user to enter one
                            email = await PromptForEmail(provider);

                            if (string.IsNullOrWhiteSpace(email))
                            {
                                await _AccountService.DeleteAccessToken();

                                await Task.Run(() => Error("We need your email address to complete the sign up"));

                                return;
                            }

                            if (!EmailValidation.IsValid(email))
                            {
                                await _AccountService.DeleteAccessToken();

                                await Task.Run(() => Error("The email entered doesn't look quite right"));

                                return;
                            }
                        }

                        // Asked only for new users, after the email is settled. The answer goes to
                        // RegisterExternal along with the email, and the token that call returns
                        // is saved in place of the provisional one.
                        bool marketingOptIn = await PromptForMarketing();

                        var tokenResponse = await _AccountService.RegisterExternal(email, marketingOptIn);

                        await _AccountService.SaveAccessToken(tokenResponse);
                    }
                    else
                    {
                        // Save the user ID into the account properties
                        account.Properties["user_id"] = userInfo.ID;
                        account.Properties["username"] = userInfo.Email;
                        // At this point the dictionary built above holds only access_token,
                        // user_id and username, so these two Add calls meet no existing key.
                        account.Properties.Add("refresh_token", refreshToken);
                        account.Properties.Add("expires_at", expiry);

                        await _AccountService.SaveAccessToken(account, true);
                    }

                    Success(newUser);
                }
            }
            catch (OfflineException)
            {
                // Each failure path first deletes the token saved earlier in the try block, then
                // reports through Error.
                await _AccountService.DeleteAccessToken();
                await Task.Run(() => Error("It looks like you're currently offline"));
            }
            catch (HostUnreachableException)
            {
                await _AccountService.DeleteAccessToken();
                await Task.Run(() => Error("It looks like we can't connect to the server, please check your connection and try again"));
            }
            catch (Exception ex)
            {
                await _AccountService.DeleteAccessToken();
                await Task.Run(() => Error(ex.Message));
            }
        }

        /// <summary>
        /// Twitter always goes through the web flow.
        /// </summary>
        public async Task LoginToTwitter(Action<bool> Success, Action<string> Error)
        {
            await LoginExternal("Twitter", Success, Error);
        }

        /// <summary>
        /// Virtual, so a subclass can replace the web flow for Apple.
        /// </summary>
        public virtual async Task LoginToApple(Action<bool> Success, Action<string> Error)
        {
            await LoginExternal("Apple", Success, Error);
        }

        /// <summary>
        /// Web-based sign-in. Fetches the server's list of external providers for the app's return
        /// URL and picks the entry whose Name matches provider. It then opens Hostname plus that
        /// entry's Url in the web authenticator. The returned properties become the account
        /// properties, with user_id blanked and access_token set. The rest follows the same
        /// register-or-identify steps as CompleteNativeLogin. Unlike that method, Error is called
        /// directly, and an unexpected exception reports null instead of a message.
        /// </summary>
        public async Task LoginExternal(string provider, Action<bool> Success, Action<string> Error)
        {
            try
            {
                bool newUser = false;

                // The same custom-scheme URL is sent to the server and given to the authenticator
                // as the callback, so the browser flow ends by returning there.
                string returnUrl = "renvevik-oauth://";

                var externalLoginProviders = await _AccountService.GetExternalLoginProviders(returnUrl);

                var externalLogin = externalLoginProviders.Find(e => e.Name == provider);

                WebAuthenticatorResult authResult = await Xamarin.Essentials.WebAuthenticator.AuthenticateAsync(new Uri(Constants.Hostname + externalLogin.Url), new Uri(returnUrl));

                // Falls back to the ID token when the result carries no access token.
                var accessToken = authResult?.AccessToken ?? authResult?.IdToken;

                string email;
                // email stays null when the callback has no email property. The Account is created
                // with that value, and email is overwritten from userInfo below.
                authResult.Properties.TryGetValue("email", out email);

                DismissAction?.Invoke();

                // Store the access token for future calls
                var account = new Account(email, authResult.Properties);
                account.Properties.Add("user_id", string.Empty);
                account.Properties["access_token"] = accessToken;

                var result = await _AccountService.SaveAccessToken(account, false);

                // Get the user information for this token
                UserInfo userInfo = await _AccountService.GetUserInfo();

                if (!userInfo.HasRegistered)
                {
                    newUser = true;

                    email = userInfo.Email;

                    if (string.IsNullOrWhiteSpace(email))
                    {
                        // If there's not an email address we need to ask the user to enter one
                        email = await PromptForEmail(provider);

                        if (string.IsNullOrWhiteSpace(email))
                        {
                            await _AccountService.DeleteAccessToken();

                            Error("We need your email address to complete the sign up");

                            return;
                        }

                        if (!EmailValidation.IsValid(email))
                        {
                            await _AccountService.DeleteAccessToken();

                            Error("The email entered doesn't look quite right");

                            return;
                        }
                    }

                    bool marketingOptIn = await PromptForMarketing();

                    var tokenResponse = await _AccountService.RegisterExternal(email, marketingOptIn);

                    await _AccountService.SaveAccessToken(tokenResponse);
                }
                else
                {
                    // Save the user ID into the account properties
                    account.Properties["user_id"] = userInfo.ID;
                    // Unlike the native path, no refresh_token or expires_at is added. Only values
                    // already present in the callback properties are kept.
                    account.Properties["username"] = userInfo.Email;

                    await _AccountService.SaveAccessToken(account, true);
                }

                Success(newUser);
            }
            catch (OfflineException)
            {
                await _AccountService.DeleteAccessToken();
                Error("It looks like you're currently offline");
            }
            catch (HostUnreachableException)
            {
                await _AccountService.DeleteAccessToken();
                Error("It looks like we can't connect to the server, please check your connection and try again");
            }
            catch (Exception)
            {
                await _AccountService.DeleteAccessToken();
                Error(null);
            }
        }

        /// <summary>
        /// Obtains a provider token for an insights connection without signing in to the app;
        /// Success receives the raw token string. On iOS, Facebook and Instagram are routed to the
        /// native Facebook client, with scopes taken from the provider URL. Everything else uses
        /// the web authenticator with the insights provider list. None of the failure branches here
        /// delete a saved account token, unlike the login methods.
        /// </summary>
        public async Task ConnectInsights(string provider, Action<string> Success, Action<string> Error)
        {
            try
            {
                string returnUrl = "renvevik-oauth://";

                var externalLoginProviders = await _AccountService.GetExternalLoginProvidersInsights(returnUrl);

                var externalLogin = externalLoginProviders.Find(e => e.Name == provider);

                if (DeviceInfo.Platform == DevicePlatform.iOS && (provider == "Facebook" || provider == "Instagram"))
                {
                    // Native Facebook integration or cancelling the Instagram oAuth leaves an invalid access token
                    // possibly because of Chrome being used instead of Safari to launch Instagram and Facebook is SSO?
                    var values = System.Web.HttpUtility.ParseQueryString(externalLogin.Url);

                    // The scopes query value is split on semicolons or commas, so a value of a,b;c
                    // gives three scopes. A missing value gives null, and LoginToFacebookInsights
                    // then skips its permission check.
                    string[] scopes = values["scopes"]?.Split(";,".ToCharArray());

                    await LoginToFacebookInsights(Success, Error, scopes);
                }
                else
                {
                    WebAuthenticatorResult authResult = await Xamarin.Essentials.WebAuthenticator.AuthenticateAsync(new Uri(Constants.Hostname + externalLogin.Url), new Uri(returnUrl));

                    var accessToken = authResult?.AccessToken;

                    DismissAction?.Invoke();

                    // An empty or whitespace token counts as failure, even when the authenticator
                    // returned normally.
                    if (!string.IsNullOrWhiteSpace(accessToken))
                    {
                        Success(accessToken);
                    }
                    else
                    {
                        Error("Sorry, login was unsuccessful");
                    }
                }
            }
            catch (OfflineException)
            {
                Error("It looks like you're currently offline");
            }
            catch (HostUnreachableException)
            {
                Error("It looks like we can't connect to the server, please check your connection and try again");
            }
            catch (Exception)
            {
                Error("Sorry, login was unsuccessful");
            }
        }

        /// <summary>
        /// Shows an email-type prompt that names the provider, logging analytics events before and
        /// after. Returns the entered text when OK is pressed and null when cancelled. The login
        /// methods treat null, blank and invalid addresses as a reason to abandon registration.
        /// </summary>
        public virtual async Task<string> PromptForEmail(string provider)
        {
            ICustomUserDialogs userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
            string email = null;

            IAppCenterManager appCenterManager = Mvx.IoCProvider.Resolve<IAppCenterManager>();
            appCenterManager.TrackEvent("Opening email prompt dialog...");

            var promptResult = await userDialogs.PromptAsync(new PromptConfig
            {
                InputType = InputType.Email,
                Title = "Email address",
                Message = "We didn't get your email address from " + provider + ", please enter it below to complete the sign up",
                Placeholder = "Email"
            });

            appCenterManager.TrackEvent($"Got prompt result: {promptResult.Ok}");

            if (promptResult.Ok)
            {
                email = promptResult.Text;
            }

            return email;
        }

        /// <summary>
        /// Returns true when the user picks "Yes please!" and false for "No thanks". The result is
        /// passed straight to RegisterExternal.
        /// </summary>
        public virtual async Task<bool> PromptForMarketing()
        {
            ICustomUserDialogs userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();

            IAppCenterManager appCenterManager = Mvx.IoCProvider.Resolve<IAppCenterManager>();
            appCenterManager.TrackEvent("Opening marketing opt-in dialog...");

            bool confirmed = await userDialogs.ConfirmAsync("Would you like to receive emails from us with updates and special offers?", "Marketing preferences", "Yes please!", "No thanks");
            return confirmed;
        }

        #endregion
    }
}
