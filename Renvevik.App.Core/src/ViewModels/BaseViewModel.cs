using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Text;
using System.Linq;
using System.Diagnostics;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using System.Net.Mail;
using Renvevik.App.Core.Common.Exceptions;

using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Base;
using MvvmValidation;
using Acr.UserDialogs;

namespace Renvevik.App.Core.ViewModels
{
    /// <summary>
    /// Base for the app's view models: resolves dialogs, analytics, tracking and navigation from
    /// the MvvmCross IoC container at construction, so the container must be set up before any view
    /// model is created.
    /// </summary>
    public abstract class BaseViewModel : MvxViewModel
    {
        /// <summary>
        /// Local reference to the UserDialogs
        /// </summary>
        protected ICustomUserDialogs UserDialogs;

        /// <summary>
        /// Local refernece to AppCenter tracking
        /// </summary>
        private IAppCenterManager AppCenterManager;

        /// <summary>
        /// Local reference to Analytics
        /// </summary>
        protected IAnalyticsManager AnalyticsManager;

        /// <summary>
        /// Local reference to navigation
        /// </summary>
        protected IMvxNavigationService NavigationService;

        private string _Username;
        /// <summary>
        /// The user name for the User
        /// </summary>
        public string Username
        {
            get { return _Username; }
            set { SetProperty(ref _Username, value); }
        }

        private string _ArtistName;
        /// <summary>
        /// The Artist name of the user
        /// </summary>
		public string ArtistName
        {
            get { return _ArtistName; }
            set { SetProperty(ref _ArtistName, value); }
        }

        private bool _Band;
        /// <summary>
        /// Is the artist a solo artist or a band?
        /// </summary>
        public bool Band
        {
            get { return _Band; }
            set { SetProperty(ref _Band, value); }
        }

        private bool _ToastVisible;
        /// <summary>
        /// Is the toast visible? Used to work round the issue in Shell where it doesn't pop
        /// automatically after 3 secs (possibly a bug in Shell)
        /// </summary>
        public bool ToastVisible
        {
            get { return _ToastVisible; }
            set { SetProperty(ref _ToastVisible, value); }
        }

        /// <summary>
        /// Close command to close the current screen
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ICommand CloseCommand => new MvxCommand(() => NavigationService.Close(this));

        /// <summary>
        /// Local reference to the validator
        /// </summary>
        protected ValidationHelper Validator { get; private set; }

        /// <summary>
        /// Setup the core viewmodel components
        /// </summary>
        public BaseViewModel()
        {
            //Store local references to services
            UserDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();

            // This is a static default, so every view model construction resets it for all toasts
            // in the app, not just this one.
            ToastConfig.DefaultBackgroundColor = System.Drawing.Color.FromArgb(26, 26, 34);

            Validator = new ValidationHelper();

            AppCenterManager = Mvx.IoCProvider.Resolve<IAppCenterManager>();

            AnalyticsManager = Mvx.IoCProvider.Resolve<IAnalyticsManager>();

            //Get a reference to the MvvmCross navigation
            NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        }

        /// <summary>
        /// Report an error. uses the Toast function
        /// </summary>
        /// <param name="error">The error to be shown</param>
		internal void ReportError(string error)
        {
            // Errors use the plain toast rather than the snackbar, shown for three seconds.
            Toast(error, null, false, 3);
        }
        /// <summary>
        /// Called by Behaviour to indicate Toast has finished fading
        /// </summary>
		internal void SetToastFinished()
        {
            ToastVisible = false;
        }

        /// <summary>
        /// Show the toast in a thread-safe manner
        /// </summary>
        /// <param name="text">The toast content</param>
        /// <param name="toastAction">the action for the toast (if relevant)</param>
        /// <param name="useSnackbar">Should we use the fancy snackbar? only valid on Android at the moment</param>
        /// <param name="durationSecs">How many seconds should the toats be displayed for?</param>
        public void Toast(string text, ToastAction toastAction = null, bool useSnackbar = true, double durationSecs = 3)
        {
            CustomToastConfig config = new CustomToastConfig(text, useSnackbar);
            config.Duration = TimeSpan.FromSeconds(durationSecs);
            if (toastAction != null)
            {
                config.Action = toastAction;
            }
            // Set before dispatching so bound views see the toast as visible even while the
            // main-thread call is still queued.
            ToastVisible = true;

            var asyncDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
            // UserDialogs must run on the UI thread; any failure there is logged instead of
            // thrown, so a toast problem never breaks the caller.
            asyncDispatcher.ExecuteOnMainThreadAsync(() =>
            {
                try
                {
                    UserDialogs.Toast(config);
                }
                catch (Exception ex)
                {
                    LogException(ex);
                }
            }, true);

            // An async lambda in a Task constructor makes the task complete at the first await, so
            // clearToast cannot be awaited to know when the flag resets. The reset runs off the
            // main thread.
            Task clearToast = new Task(async () =>
            {
                // Waits the display time plus half a second of fade, e.g. 3 seconds gives 3500 ms
                // before ToastVisible is cleared. Fractions below a millisecond are truncated by
                // the int cast.
                await System.Threading.Tasks.Task.Delay((int)(durationSecs * 1000) + 500);
                ToastVisible = false;
            });
            clearToast.Start();
        }

        /// <summary>
        /// Is the data on the modal dirty - i.e. should we bug the user before going back
        /// or deleting the item?
        /// </summary>
        /// <param name="itemName">The name of the item - should the modal state we're going to delete...</param>
        /// <param name="fieldsToCheck">Fields on the modal to check for dirty value</param>
        public async Task<bool> ConfirmGoBack(string itemName, IEnumerable<string> fieldsToCheck)
        {
            // The form counts as dirty if any field has non-whitespace text; an empty list is
            // never dirty and returns true without asking.
            bool isNotDirty = !(fieldsToCheck.Where(f => !string.IsNullOrWhiteSpace(f)).Any());

            if (isNotDirty) return true;

            return await UserDialogs.ConfirmAsync(new ConfirmConfig()
            {
                Title = $"Delete {itemName}?",
                Message = "Your changes won't be saved, do you really want to delete it?",
                CancelText = "Cancel",
                OkText = "Yes, Delete"
            });
        }

        /// <summary>
        /// Show an alert to the user
        /// </summary>
        /// <param name="text">The alert to show</param>
        public void Alert(string text)
        {
            UserDialogs.Alert(text);
        }

        /// <summary>
        /// Virtual method that all classes should override for custom validation rules 
        /// </summary>
        protected virtual void SetValidationRules()
        {

        }

        private ObservableDictionary<string, string> _errors;
        /// <summary>
        /// Catch all errors for the current ViewModel 
        /// </summary>
        public ObservableDictionary<string, string> Errors
        {
            get { return _errors; }
            set { SetProperty(ref _errors, value); }
        }

        /// <summary>
        /// Validate the fields and update the errors collection
        /// </summary>
        /// <returns>Is the form valid?</returns>
        internal bool Validate()
        {
            // Rules are cleared and rebuilt on every call so that subclasses can add rules based
            // on the current state without duplicating earlier ones.
            Validator.RemoveAllRules();

            SetValidationRules();

			var results = Validator.ValidateAll();
			// Errors is replaced even when valid, so bound error labels clear once the form
			// passes.
			Errors = results.AsObservableDictionary();
			if (results.IsValid) return true;
            else
            {
                //OK. Some of these error messages are a bit weird e.g. Looks like you forgot to enter the ...
                //We don't want to bombard the users with messages, so we only want to show 1 message, with the errors
                //combined where possible, but we still want unique messages to show.
                //I don't want to use a foreach as we might want to do text manipulation and the ValidationResult Enumerator
                //isn't very flexible ;) . So, we'll convert it to a list
                List<string> errorList = Errors.Values.ToList<string>();
                //Check to see if the "Looks lie you forgot"... exists, if so these errors can be combined
                List<string> invalidValueErrors = errorList.Where(e => e.StartsWith("Looks like you forgot")).ToList();
                //Get the rest of the errors
                List<string> notInvalidValueErrors = errorList.Where(e => !e.StartsWith("Looks like you forgot")).ToList();


                StringBuilder sb = new StringBuilder();
                //append the "Looks like you forgot..."
                for (int i = 0; i < invalidValueErrors.Count; i++)
                {
                    // The first message keeps its full prefix; later ones have the prefix replaced
                    // by a joiner. E.g. three messages for name, date and venue become "Looks like
                    // you forgot to enter the name, date, and the venue" with each message's own
                    // trailing text kept.
                    if (i == 0)
                    {
                        sb.Append(invalidValueErrors[i]);
                    }
                    else
                    {
                        string existing = invalidValueErrors[i];
                        string textToReplace = null;
                        if (i < invalidValueErrors.Count - 1)
                        {
                            textToReplace = ", ";
                        }
                        else
                        {
                            // Two items join with " and the "; three or more use an Oxford comma
                            // before the last.
                            textToReplace = invalidValueErrors.Count == 2 ? " and the " : ", and the ";
                        }
                        // Replace only works if the message contains the exact phrase "Looks like
                        // you forgot to enter the "; messages that only start with "Looks like you
                        // forgot" are appended unchanged with no separator.
                        string textResult = existing.Replace("Looks like you forgot to enter the ",
                        textToReplace);

                        sb.Append(textResult);
                    }
                }

                //append any other messages
                for (int i = 0; i < notInvalidValueErrors.Count; i++)
                {
                    // Counts use errorList, the total of both groups, so a single error is shown
                    // as is with no joiners.
                    if (errorList.Count > 1)
                    {
                        if (sb.Length > 0)
                        {
                            if (errorList.Count == 2)
                            {
                                sb.Append(" ");
                            }
                            else
                            {
                                sb.Append(", ");
                            }
                            // Lower-cases the first letter because this message continues an
                            // existing sentence. An empty message here would throw on Substring.
                            notInvalidValueErrors[i] = notInvalidValueErrors[i].Substring(0, 1).ToLower() + notInvalidValueErrors[i].Substring(1, notInvalidValueErrors[i].Length - 1);
                        }
                        if (i == notInvalidValueErrors.Count - 1)
                        {
                            // "and " goes before the last of the remaining messages whenever there
                            // is more than one error overall, even if it is the first text in the
                            // builder.
                            sb.Append("and ");
                        }

                    }
                    sb.Append(notInvalidValueErrors[i]);
                }

                // All errors are shown as one toast rather than one dialog per field.
                ReportError(sb.ToString());
                return false;
            }
        }

        /// <summary>
        /// Fetch the current user and load some basic information
        /// about them so that we can show it in the toolbar
        /// </summary>
        protected void LoadUserDetails(User user = null)
        {
            if (user == null)
            {
                // Falls back to the signed-in user; if both are null the next line throws.
                user = UserProfile.Instance.User;
            }
            Username = user.FirstName + " " + user.LastName;

            // Without a current artist, ArtistName and Band keep their previous values.
            if (user.CurrentArtist != null)
            {
                ArtistName = user.CurrentArtist.DisplayName;
                Band = user.CurrentArtist.ArtistType == ArtistType.Band;

            }
        }

        /// <summary>
        /// Perform the action assocaited with a dashboard menu item
        /// </summary>
        /// <param name="item">The item clicked by the user</param>
		public Task MenuAction(Models.MenuItem item, IMvxBundle bundle = null)
        {
            if (item.ViewModelType != null)
            {
				// A view model type takes priority; otherwise Command must be set or this throws.
				return NavigationService.Navigate(item.ViewModelType, bundle);
            }
            else
            {
                item.Command.Execute(bundle);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Command fired when logging out. This is a global command so all pages can do the same thing
        /// and get the same result
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ICommand LogoutCommand =>
                                       new MvxAsyncCommand(() => Logout());

        /// <summary>
        /// Logout - go back to the login page
        /// </summary>
        protected async Task Logout(IMvxBundle bundle = null, bool force = false)
        {
            //Check to see if we can log out!
            if (bundle == null)
            {
                bundle = new MvxBundle();
            }

            // Add throws if the caller's bundle already holds an "Action" key.
            bundle.Data.Add("Action", "Logout");
            IAccountService accountService = Mvx.IoCProvider.Resolve<IAccountService>();
            // Navigation to the intro screen only happens when the account service reports a
            // successful logout.
            if (await accountService.Logout(force))
            {
                await NavigationService.Navigate<IntroViewModel>(bundle);
            }
        }

        public void OpenBrowser(string url)
        {
            Common.Utility.OpenBrowser(url);
        }

        /// <summary>
        /// Display using the native share dialog.
        /// </summary>
        /// <param name="url">the url</param>
        /// <param name="title">The title</param>
        /// <param name="text">The text</param>
        protected void Share(string url, string title, string text)
        {
            // On platforms without share support this silently does nothing.
            if (Plugin.Share.CrossShare.IsSupported)
            {
                Plugin.Share.CrossShare.Current.Share(new Plugin.Share.Abstractions.ShareMessage
                {
                    Title = title,
                    Text = text,
                    Url = url
                });
            }
        }

        /// <summary>
        /// Check to see if the user has a subscription to the services they're trying to access.
        /// </summary>
        /// <param name="haveSubscriptionAction">The action to perform when they have a subscription</param>
        /// <returns>Do they have a subscription?</returns>
        protected bool CheckSubscription(Action haveSubscriptionAction)
        {
            // Throws if there is no signed-in user or no current artist.
            bool haveSubscription = UserProfile.Instance.User.CurrentArtist.HasActiveSubscription;
            if (!haveSubscription)
            {
                // Navigation is not awaited here, so it can still be running when false is
                // returned.
                NavigationService.Navigate<PaymentViewModel>();
            }
            else
            {
                // The action runs only with an active subscription; a null action just returns the
                // check result.
                haveSubscriptionAction?.Invoke();
            }
            return haveSubscription;
        }

        /// <summary>
        /// Check to see if the user has a subscription to the services they're trying to access.
        /// </summary>
        /// <param name="haveSubscriptionFunc">The action to perform when they have a subscription</param>
        /// <returns>Do they have a subscription?</returns>
        protected async Task<bool> CheckSubscription(Func<Task> haveSubscriptionFunc)
        {
            bool haveSubscription = UserProfile.Instance.User.CurrentArtist.HasActiveSubscription;
            if (!haveSubscription)
            {
                await NavigationService.Navigate<PaymentViewModel>();
            }
            else
            {
                if (haveSubscriptionFunc != null)
                {
                    await haveSubscriptionFunc();
                }
            }
            return haveSubscription;
        }

        /// <summary>
        /// Log an exception
        /// </summary>
        /// <param name="ex"></param>
        protected void LogException(Exception ex,
            [System.Runtime.CompilerServices.CallerFilePath] string filename = "",
            [System.Runtime.CompilerServices.CallerMemberName] string methodName = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            try
            {

                //What do we want to log?
                Dictionary<string, string> logDetails = new Dictionary<string, string>();
                //Straight forwards details
                logDetails.Add("StackTrace", ex.StackTrace);
                logDetails.Add("Source", ex.Source);
                // Only the inner exception is serialised; the outer message goes into the event
                // name instead.
                logDetails.Add("InnerException", Newtonsoft.Json.JsonConvert.SerializeObject(ex.InnerException));
                // The user ID is added only when someone is signed in, so errors before login
                // still get logged.
                if (UserProfile.Instance.User != null)
                {
                    logDetails.Add("UserID", UserProfile.Instance.User.ID);
                }
                // The caller attributes supply file, member and line automatically, which makes
                // each call site a separate event name.
                AppCenterManager.TrackEvent($"{System.IO.Path.GetFileName(filename)} - {methodName} error on line {lineNumber} - {ex.Message}", logDetails);
            }
            catch (Exception)
            {
                //Swallow quietly
            }
        }
    }
}
