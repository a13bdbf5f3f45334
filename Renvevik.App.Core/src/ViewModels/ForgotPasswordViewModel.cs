/*
 * Runs a two-step password reset. Prepare fills in Email from navigation, and
 * ForgotPasswordCommand asks the account service to send a reset code. On success it sets
 * Submitted, and once Submitted is true SetValidationRules also requires Code and a strong
 * NewPassword. ResetPasswordCommand then sends the email, code and new password, shows a toast and
 * closes the view after a short delay. Both commands turn offline, unreachable-host and other
 * failures into messages through ReportError.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Services;
using MvvmValidation;
using Xamarin.Essentials;

namespace Renvevik.App.Core.ViewModels
{
    public class ForgotPasswordViewModel : BaseViewModel, IMvxViewModel<string>
    {
        private string _Email;
        private string _Message;
        private string _Code;
        private string _NewPassword;
        /// <summary>
        /// Starts false and turns true only after a reset code has been requested; it decides
        /// whether the code and password rules are added.
        /// </summary>
        private bool _Submitted;

        public string Email
        {
            get { return _Email; }
            set { SetProperty(ref _Email, value); }
        }

        public string Message
        {
            get { return _Message; }
            set { SetProperty(ref _Message, value); }
        }

        public string Code
        {
            get { return _Code; }
            set { SetProperty(ref _Code, value); }
        }

        public string NewPassword
        {
            get { return _NewPassword; }
            set { SetProperty(ref _NewPassword, value); }
        }

        public bool Submitted
        {
            get { return _Submitted; }
            set { SetProperty(ref _Submitted, value); }
        }

        /// <summary>
        /// Gets the email passed in by navigation, so the field is filled in before the user types.
        /// </summary>
        public void Prepare(string email)
        {
            Email = email;
        }

        public ForgotPasswordViewModel()
        {
            Submitted = false;
        }

        /// <summary>
        /// The property is expression-bodied, so each read builds a new command instance.
        /// </summary>
        public ICommand ForgotPasswordCommand => new MvxAsyncCommand(
            async arg =>
            {
                try
                {
                    if (Validate())
                    {
                        // The using block disposes the loading dialog when the block ends,
                        // including when the service call throws.
                        using (UserDialogs.Loading("Please wait..."))
                        {
                            var accountService = Mvx.IoCProvider.Resolve<IAccountService>();
                            // The value the service returns is put into the message as a number of
                            // hours.
                            var timeout = await accountService.ForgotPassword(Email);

                            // This is set only after the service call returns, so if the request
                            // fails the screen stays on the email-only step.
                            Submitted = true;
                            Message = $"We have emailed you a reset code, please copy and paste it in the reset code input. The code will expire in {timeout} hours.";
                            AnalyticsManager.TrackEvent("Forgot Password");
                        }
                    }
                }
                catch (OfflineException)
                {
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to reset your password");
                }
                catch (HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                }
                catch (Exception)
                {
                    ReportError("Sorry, something went wrong! Please try again.");
                }
            }
        );

        public ICommand ResetPasswordCommand => new MvxAsyncCommand(
            async arg =>
            {
                try
                {
                    if (Validate())
                    {
                        using (UserDialogs.Loading("Please wait..."))
                        {
                            var accountService = Mvx.IoCProvider.Resolve<IAccountService>();
                            // Email and Code are trimmed but NewPassword is sent as typed, so
                            // spaces inside the password are kept. A null Code would make Trim
                            // throw, and the general handler would then report the error.
                            await accountService.ResetPassword(Email.Trim(), Code.Trim(), NewPassword);
                            AnalyticsManager.TrackEvent("Reset Password");
                        }

                        // The toast is shown after the loading dialog has been disposed, so the
                        // two do not overlap.
                        Toast("Your password has been reset!", durationSecs: 1.5);
                        // The async lambda is given to an unstarted Task that Start runs on the
                        // thread pool. The outer task ends at the first await, so the close
                        // happens about two seconds later and is neither awaited by the command
                        // nor covered by its catch blocks.
                        var task = new Task(async () =>
                        {
                            await Task.Delay(2000);
                            await NavigationService.Close(this);
                        });

                        task.Start();
                    }
                }
                catch (OfflineException)
                {
                    ReportError("It looks like you're currently offline, please connect to the internet to be able to reset your password");
                }
                catch (HostUnreachableException)
                {
                    ReportError("It looks like we can't connect to the server, please check your connection and try again");
                }
                catch (SimpleHttpResponseException ex)
                {
                    // A BadRequest status means the email or code was rejected; any other status
                    // gets the general error message.
                    if (ex.StatusCode == HttpStatusCode.BadRequest)
                    {
                        ReportError("The email or code entered is not valid");
                    }
                    else
                    {
                        // The general Exception handler below does not run for this block,
                        // because only one catch block of a try runs.
                        ReportError("Sorry, something went wrong! Please try again.");
                    }
                }
                catch (Exception)
                {
                    ReportError("Sorry, something went wrong! Please try again.");
                }
            }
        );

        /// <summary>
        /// The email rules always apply; the code and password rules are added only when Submitted
        /// is true, so the first step validates the email alone.
        /// </summary>
        protected override void SetValidationRules()
        {
            Validator.AddRequiredRule(() => Email, "Looks like you forgot to enter the email");
            Validator.AddRule(() => Email, () => RuleResult.Assert(EmailValidation.IsValid(Email), "The email entered doesn't look quite right"));

            if (Submitted)
            {
                Validator.AddRequiredRule(() => Code, "Looks like you forgot to enter the code");
                Validator.AddRequiredRule(() => NewPassword, "Looks like you forgot to enter the password");
                Validator.AddRule(() => NewPassword, () => RuleResult.Assert(PasswordValidation.IsValid(NewPassword), "The password is too weak! Try including both uppercase and lowercase letters or numbers"));
            }
        }
    }
}
