/*
 * Drives account creation: it collects email, password and names, validates them, registers and
 * logs in through the account service, saves the returned token and then hands off to
 * SignupComplete. Three external sign-in flows reach the same SignupComplete callback through the
 * OAuth service and report failures in a shared message format. SignupComplete fetches the user,
 * records a registration or login for analytics and navigates to the post-login destination.
 * IsLoading is set at the start of an email signup and cleared on every exit path, either in
 * SignupAsync's failure branches or at the end of SignupComplete.
 */
using System;
using System.Windows.Input;
using Renvevik.App.Core.Services;
using MvvmCross.Commands;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using MvvmValidation;
using System.Net;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common.Exceptions;

using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.ViewModels
{
    public class SignupViewModel : BaseViewModel
    {
        private readonly IAccountService _AccountService;
        private string _email;
        private string _password;
        private string _FirstName;
        private string _LastName;
        private string _agreeText;
        private bool _marketingOptIn;
        private bool _IsLoading;

        public SignupViewModel(IAccountService accountService) : base()
        {
            _AccountService = accountService;
        }

        public override void Prepare()
        {
            base.Prepare();

            // Sets the field directly, so no property-changed notification is raised; the text is
            // HTML holding two anchor links.
            _agreeText = "By signing up, you are confirming that you have read and agree to the <a href=\"https://www.vendor.example/Terms\">Terms of use</a> and <a href=\"https://www.vendor.example\">Privacy Policy</a>";
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }
        public string FirstName
        {
            get => _FirstName;
            set => SetProperty(ref _FirstName, value);
        }
        public string LastName
        {
            get => _LastName;
            set => SetProperty(ref _LastName, value);
        }

        public string AgreeText
        {
            get => _agreeText;
            set => SetProperty(ref _agreeText, value);
        }

        public bool MarketingOptIn
        {
            get => _marketingOptIn;
            set => SetProperty(ref _marketingOptIn, value);
        }

        /// <summary>
        /// A new command is built on every read of this property, each wrapping the same
        /// SignupAsync.
        /// </summary>
        public ICommand SignupCommand => new MvxAsyncCommand(SignupAsync);

        private async Task SignupAsync()
        {
            // The loading dialog lives only for this block; on success it closes once
            // SignupComplete, an async void call that is not awaited, reaches its first await.
            using (UserDialogs.Loading())
            {
                try
                {
                    IsLoading = true;

                    // A validation failure skips every network call and only clears IsLoading.
                    if (Validate())
                    {
                        var result = await _AccountService.Register(Email, Password, FirstName, LastName, MarketingOptIn).ConfigureAwait(false);

                        if (result)
                        {
                            // After a successful register the same credentials are used to log in,
                            // and the token is saved before SignupComplete(true) records the user
                            // as new.
                            var tokenResponseModel = await _AccountService.Login(Email, Password).ConfigureAwait(false);

                            result = await _AccountService.SaveAccessToken(tokenResponseModel).ConfigureAwait(false);

                            SignupComplete(true);
                        }
                        else
                        {
                            ReportError("Sorry, sign up failed. Please try again.");
                            IsLoading = false;
                        }
                    }
                    else
                    {
                        IsLoading = false;
                    }
                }
                catch (OfflineException)
                {
                    // The offline, unreachable and HTTP handlers come first; the general Exception
                    // handler last catches anything else with the generic retry text.
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to sign up");
                    IsLoading = false;
                }
                catch (HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                    IsLoading = false;
                }
                catch (SimpleHttpResponseException ex)
                {
                    // The HTTP status picks the message: 400 means the entered data was rejected,
                    // 409 means an account already uses this email, and anything else gets the
                    // generic retry text.
                    if (ex.StatusCode == HttpStatusCode.BadRequest)
                    {
                        ReportError("Sorry, the data you entered wasn't valid");
                    }
                    else if (ex.StatusCode == HttpStatusCode.Conflict)
                    {
                        ReportError("There is already an account linked to this email, did you mean to log in?");
                    }
                    else
                    {
                        ReportError("Sorry, something went wrong! Please try again.");
                    }
                    IsLoading = false;
                }
                catch (Exception)
                {
                    ReportError("Sorry, something went wrong! Please try again.");
                    IsLoading = false;
                }
            }
        }

        public ICommand LoginCommand => new MvxCommand(() => NavigationService.Navigate<LoginViewModel>());

        public bool IsLoading
        {
            get => _IsLoading;
            set => SetProperty(ref _IsLoading, value);
        }

        public ICommand FacebookSignupCommand => new MvxAsyncCommand(FacebookSignup);

        private async Task FacebookSignup()
        {
            // The OAuth service is resolved from the container on each call rather than injected.
            var oAuthService = MvvmCross.Mvx.IoCProvider.Resolve<IOAuthService>();
            
            // SignupComplete is the success callback; the error callback appends " - message" only
            // for a non-blank message, so "denied" gives "Authentication Failed - denied" and null
            // gives "Authentication Failed".
            await oAuthService.LoginToFacebook(SignupComplete, 
                message => ReportError("Authentication Failed" + (string.IsNullOrWhiteSpace(message) ? string.Empty : " - " + message)))
                .ConfigureAwait(false);
        }

        public ICommand TwitterSignupCommand => new MvxAsyncCommand(TwitterSignup);

        private async Task TwitterSignup()
        {
            var oAuthService = MvvmCross.Mvx.IoCProvider.Resolve<IOAuthService>();

            // Same callbacks and error format as the Facebook flow.
            await oAuthService.LoginToTwitter(SignupComplete,
                message => ReportError("Authentication Failed" + (string.IsNullOrWhiteSpace(message) ? string.Empty : " - " + message)))
                .ConfigureAwait(false);
        }

        public ICommand AppleSignupCommand => new MvxAsyncCommand(AppleSignup);

        private async Task AppleSignup()
        {
            var oAuthService = MvvmCross.Mvx.IoCProvider.Resolve<IOAuthService>();

            await oAuthService.LoginToApple(SignupComplete,
                message => ReportError("Authentication Failed" + (string.IsNullOrWhiteSpace(message) ? string.Empty : " - " + message)))
                .ConfigureAwait(false);
        }

        private async void SignupComplete(bool newUser)
        {
            // May be served from the client or the server; with no user, navigation is skipped and
            // only a toast is shown. A failed fetch counts as no user, as nothing may escape this
            // async void.
            User user = null;
            try
            {
                user = await _AccountService.GetUser(DataFetchType.ClientOrServer).ConfigureAwait(false);
            }
            catch (Exception)
            { }

            if (user != null)
            {
                if (newUser)
                {
                    // newUser picks the analytics event: email signup passes true, while the OAuth
                    // flows pass the flag their service supplies.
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
                Toast("Sorry, something went wrong");
            }
            // Cleared whatever the outcome, since SignupAsync leaves IsLoading set on its success
            // path.
            IsLoading = false;
        }

        public ICommand TermsCommand => new MvxCommand(() =>
        {
            OpenBrowser(Constants.TermsUrl);
        });

        public ICommand PrivacyPolicyCommand => new MvxCommand(() =>
        {
            OpenBrowser(Constants.PrivacyPolicyUrl);
        });

        protected override void SetValidationRules()
        {
            // Email and Password each get a presence rule and a format rule from EmailValidation
            // or PasswordValidation, while the names only need to be present.
            Validator.AddRequiredRule(() => Email, "Looks like you forgot to enter the email");
            Validator.AddRequiredRule(() => Password, "Looks like you forgot to enter the password");

            Validator.AddRule(
                () => Email,
                () => RuleResult.Assert(EmailValidation.IsValid(Email), "The email entered doesn't look quite right"));

            Validator.AddRule(
                () => Password,
                () => RuleResult.Assert(PasswordValidation.IsValid(Password), "The password is too weak! Try including both uppercase and lowercase letters or numbers, and it needs to be at least 8 character long"));

            Validator.AddRequiredRule(() => FirstName, "Looks like you forgot to enter the first name");
            Validator.AddRequiredRule(() => LastName, "Looks like you forgot to enter the last name");
        }
    }
}
