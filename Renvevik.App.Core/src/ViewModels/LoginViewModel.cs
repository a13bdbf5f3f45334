/*
 * Signs a user in, either with email and password through IAccountService or through
 * IOAuthService's Facebook, Twitter and Apple flows. Password login validates both fields,
 * exchanges them for a token, saves it, then calls LoginComplete, which every successful path
 * shares. LoginComplete fetches the user, records a login or registration with analytics and
 * navigates to the post-login redirect, or shows a toast if no user came back. Failures become
 * messages through ReportError, and IsLoading tracks the attempt until one of these paths clears
 * it.
 */
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmValidation;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private readonly IAccountService _AccountService;

        public LoginViewModel(IAccountService accountService )
        {
            _AccountService = accountService;
        }

        #region Properties
        string _email;
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        string _password;
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        public ICommand LoginCommand => new MvxCommand(() => Login());

        /// <summary>
        /// This is async void, so exceptions have to be caught here. Each catch reports an error
        /// and clears IsLoading.
        /// </summary>
        private async void Login()
        {
            // The loading dialog closes when this method finishes. LoginComplete is async void and
            // may still be fetching the user at that point, so it clears IsLoading itself when it
            // ends.
            using (UserDialogs.Loading("Loading"))
            {
                try
                {
                    IsLoading = true;

                    // Uses the rules from SetValidationRules. A failed check only clears
                    // IsLoading.
                    if (Validate())
                    {
                        // ConfigureAwait(false) lets the later steps, LoginComplete included, run
                        // off the calling thread.
                        TokenResponse tokenResponseModel = await _AccountService.Login(Email, Password).ConfigureAwait(false);
                        var result = await _AccountService.SaveAccessToken(tokenResponseModel).ConfigureAwait(false);
                        LoginComplete(false);
                    }
                    else
                    {
                        IsLoading = false;
                    }
                }
                catch (OfflineException)
                {
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to login");
                    IsLoading = false;
                }
                catch (HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                    IsLoading = false;
                }
                catch (SimpleHttpResponseException ex)
                {
                    // A 400 response from the login call is reported as wrong credentials. Any
                    // other status gets the generic message.
                    if (ex.StatusCode == HttpStatusCode.BadRequest)
                    {
                        ReportError("The email or password entered is incorrect");
                    }
                    else
                    {
                        ReportError("Sorry, something went wrong! Please try again.");
                    }

                    IsLoading = false;
                }
                catch (System.Exception)
                {
                    ReportError("Sorry, something went wrong! Please try again.");
                    IsLoading = false;
                }
            }
        }

        public ICommand SignupCommand => new MvxCommand(() => NavigationService.Navigate<SignupViewModel>());

        /// <summary>
        /// Passes the typed email to the forgot-password screen as its navigation parameter.
        /// </summary>
        public ICommand ForgotPasswordCommand => new MvxCommand(() => NavigationService.Navigate<ForgotPasswordViewModel, string>(Email));

        private void UpdateDate(DatePromptResult dt)
        {
            if (dt.Ok)
            {
                Email = dt.SelectedDate.ToString("D");
            }
        }

        private bool _IsLoading;
        public bool IsLoading
        {
            get { return _IsLoading;}
            set { SetProperty(ref _IsLoading, value); }
        }

        public ICommand FacebookLoginCommand => new MvxAsyncCommand(FacebookLogin);

        private async Task FacebookLogin()
        {
            IOAuthService oAuthService = Mvx.IoCProvider.Resolve<IOAuthService>();
            // LoginComplete is the success callback. On failure, the provider's message, when not
            // blank, is appended after " - ".
            await oAuthService.LoginToFacebook(LoginComplete, message => ReportError("Authentication Failed" + (string.IsNullOrWhiteSpace(message) ? string.Empty : " - " + message))).ConfigureAwait(false);
        }

        public ICommand TwitterLoginCommand => new MvxAsyncCommand(TwitterLogin);

        private async Task TwitterLogin()
        {
            IOAuthService oAuthService = Mvx.IoCProvider.Resolve<IOAuthService>();
            await oAuthService.LoginToTwitter(LoginComplete, message => ReportError("Authentication Failed" + (string.IsNullOrWhiteSpace(message) ? string.Empty : " - " + message))).ConfigureAwait(false);
        }

        public ICommand AppleLoginCommand => new MvxAsyncCommand(AppleLogin);

        private async Task AppleLogin()
        {
            IOAuthService oAuthService = Mvx.IoCProvider.Resolve<IOAuthService>();
            await oAuthService.LoginToApple(LoginComplete, message => ReportError("Authentication Failed" + (string.IsNullOrWhiteSpace(message) ? string.Empty : " - " + message))).ConfigureAwait(false);
        }

        /// <summary>
        /// Shared by every login path. newUser chooses analytics registration instead of login.
        /// </summary>
        internal async void LoginComplete(bool newUser)
        {
            // ClientOrServer, so a locally cached user may be used before asking the server. A
            // failed fetch counts as no user, as nothing may escape this async void.
            User user = null;
            try
            {
                user = await _AccountService.GetUser(Common.Enums.DataFetchType.ClientOrServer).ConfigureAwait(false);
            }
            catch (System.Exception)
            { }
            if (user != null)
            {
                if (newUser)
                {
                    AnalyticsManager.Register(user);
                }
                else
                {
                    AnalyticsManager.Login(user);
                }

                var redirect = Utility.GetPostLoginRedirect();
                await NavigationService.Navigate(redirect);
            }
            else
            {
                Toast("Sorry, something went wrong", null, true, 3);
            }

            // Reset on both outcomes, which ends the loading state that Login started.
            IsLoading = false;
        }
        #endregion

        #region Validation
        /// <summary>
        /// Email gets two rules, required and a format check through EmailValidation, while
        /// Password is only required.
        /// </summary>
        protected override void SetValidationRules()
        {
            Validator.AddRequiredRule(() => Email, "Looks like you forgot to enter the email");
            Validator.AddRequiredRule(() => Password, "Looks like you forgot to enter the password");
            Validator.AddRule(() => Email,
                () => RuleResult.Assert(Common.EmailValidation.IsValid(Email), "The email entered doesn't look quite right"));
        }
        #endregion
    }
}
