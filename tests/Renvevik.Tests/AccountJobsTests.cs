/*
 * Drives the app's account, onboarding, profile and subscription screens through their view model
 * commands on the shared fixture, then checks the app's state, its stored token and the API
 * server's store. Every test but J06 runs its steps in a try block with Restore in finally, so a
 * failed assertion still leaves the shared user signed in, its original artist current and Home
 * shown for the next test. Begin signs the shared user in and notes its current artist in
 * _Original, which Restore and Band switch back to. Helpers such as Drawer, SwitchTo, AddProfile
 * and Members walk the drawer as a user would. Dialogs are answered by setting
 * AbstractUserDialogs.Answer before the tap that shows them.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Akavache;
using Android.BillingClient.Api;
using MvvmCross;
using MvvmCross.Navigation;
using Renvevik.Api;
using Renvevik.App.Core;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.ViewModels;
using Xamarin.Essentials;
using Xunit;
using static Renvevik.Tests.AppFixture;

namespace Renvevik.Tests
{
    /// <summary>
    /// Account, onboarding, profiles and subscription (J01–J14). Tests that log out, sign in as
    /// another user, add or switch profiles end with Restore: the shared user signed in again, its
    /// original artist current, Home shown.
    /// </summary>
    [Collection("App")]
    public class AccountJobsTests
    {
        /// <summary>
        /// Fixture shared through the App collection, so the signed-in user, its artists and the
        /// server store carry over from test to test. That is why each test puts the shared user
        /// back as it found it.
        /// </summary>
        private readonly AppFixture _App;
        /// <summary>
        /// The shared user's current artist ID, taken at the first Begin in this instance. The ??=
        /// in Begin keeps later calls, such as J11's second Begin, from overwriting it. Restore and
        /// Band switch back to this ID.
        /// </summary>
        private string _Original;

        public AccountJobsTests(AppFixture app)
        {
            _App = app;
        }

        [Fact]
        public async Task J01_PricingPlansBeforeSigningUp()
        {
            // Logged out, since the intro screen and its pricing button only show when nobody is
            // signed in.
            var intro = await Begin(logOut: true);
            try
            {
                await AppFixture.Tap(intro.ShowPricingCommand);
                var pricing = _App.Next<DialogPricingViewModel>();
                Assert.Equal("DialogPricingView", _App.Host.Current.ViewName);
                // Both prices are compared in one tuple, so a failure shows the pair.
                Assert.Equal(("$4.99", "$49.99"), (pricing.PriceMonthly, pricing.PriceYearly));
                Assert.Contains("Single user login", pricing.TextMonthly);

                await AppFixture.Tap(pricing.SetBandCommand);
                // Checked through Until rather than asserted at once, so a price update that lands
                // after the command returns is still seen.
                await Until(() => pricing.PriceMonthly == "$8.99" && pricing.PriceYearly == "$89.99", "band prices");
                Assert.Contains("Unlimited band members", pricing.TextYearly);

                await AppFixture.Tap(pricing.CloseCommand);
                _App.Next<IntroViewModel>();
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J02_SignUpWithEmailAndPassword()
        {
            var intro = await Begin(logOut: true);
            try
            {
                // A fresh address for each run, so the sign-up never meets an account left in the
                // store by an earlier run.
                var email = NewEmail("j02");
                await AppFixture.Tap(intro.SignupCommand);
                var signup = _App.Next<SignupViewModel>();
                (signup.Email, signup.Password, signup.FirstName, signup.LastName) = (email, "weak", "Ann", "Lee");
                // The mark is taken just before the tap whose toast is checked.
                var mark = Toasts();
                await AppFixture.Tap(signup.SignupCommand);
                await Toasted("The password is too weak! Try including both uppercase and lowercase letters or numbers, and it needs to be at least 8 character long", mark);
                // A refused password leaves no account: the store gives null for the address.
                Assert.Null(ApiServer.Store.GetUserTree(email));

                // The retry uses the same view model, with the other fields still filled in.
                signup.Password = "Strong123!";
                await AppFixture.Tap(signup.SignupCommand);
                _App.Next<ProfileSetupViewModel>();
                Assert.Equal("Ann", (string)ApiServer.Store.GetUserTree(email)["FirstName"]);
                Assert.Equal(email, UserProfile.Instance.User.Email);
                // The token saved in secure storage carries the new address as its username.
                Assert.Equal(email, (await StoredToken()).Properties["username"]);
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J03_LogInWithEmailAndPassword()
        {
            var intro = await Begin(logOut: true);
            try
            {
                await AppFixture.Tap(intro.LoginCommand);
                var login = _App.Next<LoginViewModel>();
                (login.Email, login.Password) = (AppFixture.Email, "Wrong123!");
                var mark = Toasts();
                await AppFixture.Tap(login.LoginCommand);
                await Toasted("The email or password entered is incorrect", mark);
                // A failed login must leave no bearer token behind.
                Assert.False(Mvx.IoCProvider.Resolve<IAccountService>().HaveBearerToken);

                login.Password = AppFixture.Password;
                await AppFixture.Tap(login.LoginCommand);
                _App.Next<HomeViewModel>();
                Assert.Equal(AppFixture.Email, UserProfile.Instance.User.Email);
                // The logged-in user still owns the artist noted by Begin.
                Assert.Contains(UserProfile.Instance.User.Artists, a => a.ID == _Original);
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J04_SignUpWithAnExternalSignIn()
        {
            var intro = await Begin(logOut: true);
            try
            {
                var email = NewEmail("j04");
                await AppFixture.Tap(intro.SignupCommand);
                var signup = _App.Next<SignupViewModel>();
                var mark = Toasts();
                // With no sign-in hook set, the Facebook sign-up fails with a toast and no bearer
                // token.
                await AppFixture.Tap(signup.FacebookSignupCommand);
                await Toasted("Authentication Failed", mark);
                Assert.False(Mvx.IoCProvider.Resolve<IAccountService>().HaveBearerToken);

                // The hook hands the sign-in URL and the new address to Start.Program.Browse,
                // which answers in place of the browser. The hook stays set until Restore clears
                // it.
                WebAuthenticator.AuthenticateHook = (url, callback) => Start.Program.Browse(url, email);
                await AppFixture.Tap(signup.TwitterSignupCommand);
                _App.Next<ProfileSetupViewModel>();
                Assert.NotNull(ApiServer.Store.GetUserTree(email));
                Assert.Equal(email, UserProfile.Instance.User.Email);
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J05_ResetAForgottenPassword()
        {
            var intro = await Begin(logOut: true);
            try
            {
                var email = NewEmail("j05");
                await SignUp(intro, email);
                // After SignUp the current view model is the profile screen; LogoutCommand is
                // reached through BaseViewModel.
                await AppFixture.Tap(((BaseViewModel)_App.Host.Current.ViewModel).LogoutCommand);
                await AppFixture.Tap(_App.Next<IntroViewModel>().LoginCommand);
                var login = _App.Next<LoginViewModel>();
                login.Email = email;
                await AppFixture.Tap(login.ForgotPasswordCommand);
                var forgot = _App.Next<ForgotPasswordViewModel>();
                // The address typed on the login screen is carried over to the reset screen.
                Assert.Equal(email, forgot.Email);
                await AppFixture.Tap(forgot.ForgotPasswordCommand);
                Assert.True(forgot.Submitted);
                Assert.Contains("expire in 2 hours", forgot.Message);

                var code = ApiServer.Store.GetResetCode(email);
                (forgot.Code, forgot.NewPassword) = (((int.Parse(code) + 1) % 1000000).ToString("D6"), "Renewed456!");
                var mark = Toasts();
                await AppFixture.Tap(forgot.ResetPasswordCommand);
                await Toasted("The email or code entered is not valid", mark);
                forgot.Code = code;
                await AppFixture.Tap(forgot.ResetPasswordCommand);
                await Toasted("Your password has been reset!", mark);
                _App.Next<LoginViewModel>();

                login.Password = "Renewed456!";
                await AppFixture.Tap(login.LoginCommand);
                // This user has made no profile yet, so login lands on profile setup instead of
                // Home as in J03.
                _App.Next<ProfileSetupViewModel>();
                Assert.Equal(email, UserProfile.Instance.User.Email);
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J06_ResumeASessionAtLaunch()
        {
            // No try block here: the relaunch ends on Home with the shared user and its original
            // artist, as the last assertion checks.
            await Begin();
            var stored = await StoredToken();
            // The expiry is moved to one day ahead, in RFC 1123 form. The checks after the
            // relaunch expect a new access token that runs past seven days.
            stored.Properties["expires_at"] = DateTime.UtcNow.AddDays(1).ToString("R");
            await SecureStorageAccountStore.SaveAsync(stored, Constants.TokenKey);

            // A relaunch: the app start runs again, as a tapped push runs it.
            var start = Mvx.IoCProvider.Resolve<MvvmCross.ViewModels.IMvxAppStart>();
            // ResetStart clears MvvmCross's started state, so StartAsync runs the app start again.
            start.ResetStart();
            await start.StartAsync();
            _App.Next<CheckAccountViewModel>();
            _App.Next<HomeViewModel>();
            var renewed = await StoredToken();
            Assert.NotEqual(stored.Properties["access_token"], renewed.Properties["access_token"]);
            Assert.True(DateTime.Parse(renewed.Properties["expires_at"]) > DateTime.Now.AddDays(7));
            Assert.Equal((AppFixture.Email, _Original), (UserProfile.Instance.User.Email, UserProfile.Instance.User.CurrentArtistID));
        }

        [Fact]
        public async Task J07_LogOut()
        {
            await Begin();
            try
            {
                // Every confirm dialog is answered yes; any other dialog gets null.
                AbstractUserDialogs.Answer = config => config is ConfirmConfig ? true : null;
                await AppFixture.Tap((await Drawer()).LogoutCommand);
                _App.Next<IntroViewModel>();
                Assert.False(Mvx.IoCProvider.Resolve<IAccountService>().HaveBearerToken);
                Assert.Empty(await SecureStorageAccountStore.FindAccountsForServiceAsync(Constants.TokenKey));
                // Logging out also drops the cached "User" key and the default artist setting, not
                // only the token.
                Assert.DoesNotContain("User", await BlobCache.UserAccount.GetAllKeys());
                Assert.Null(Settings.UserSettings.DefaultArtistID);

                // The next user to sign up sees a dashboard of their own.
                await _App.SignUp(NewEmail("j07"), "Ned");
                var dashboard = await _App.Open<DashboardViewModel>();
                Assert.Contains("Ned", dashboard.Greeting);
                Assert.Equal((0, true), (dashboard.PendingTasks, dashboard.NoTasks));
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J08_DeleteTheAccount()
        {
            var intro = await Begin(logOut: true);
            try
            {
                var email = NewEmail("j08");
                await SignUp(intro, email);
                var delete = await _App.Open<DeleteAccountViewModel>();
                // Answer is still null from Begin's finally block, so the confirm gets no yes and
                // the account stays on the server.
                await AppFixture.Tap(delete.DeleteAccountCommand);
                Assert.NotNull(ApiServer.Store.GetUserTree(email));

                AbstractUserDialogs.Answer = config => config is ConfirmConfig ? true : null;
                await AppFixture.Tap(delete.DeleteAccountCommand);
                _App.Next<IntroViewModel>();
                Assert.Null(ApiServer.Store.GetUserTree(email));
                Assert.False(Mvx.IoCProvider.Resolve<IAccountService>().HaveBearerToken);
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J09_CreateABandProfile()
        {
            await Begin();
            try
            {
                var profile = await AddProfile();
                await AppFixture.Tap(profile.SetBandCommand);
                var mark = Toasts();
                // Submitted with nothing filled in, so the toast names both missing fields.
                await AppFixture.Tap(profile.SubmitCommand);
                await Toasted("Looks like you forgot to enter the name and the default currency", mark);
                // The artist count before a valid submit, compared after it.
                var artists = ApiServer.Store.GetUserTree(AppFixture.Email)["Artists"].Count();

                // The "Band 13" prefix is what Band looks for, so this band can be reused later.
                // The six hex characters keep each run's name distinct.
                var name = "Band 13 " + Guid.NewGuid().ToString("N").Substring(0, 6);
                (profile.Name, profile.DefaultCurrency) = (name, profile.Currencies.First(c => c.Code == "EUR"));
                await AppFixture.Tap(profile.SubmitCommand);
                var payment = _App.Next<PaymentViewModel>();
                Assert.Equal("Band", payment.SubscriptionName);
                // A new band profile opens the payment screen; closing it without paying goes to
                // Home.
                await AppFixture.Tap(payment.CloseCommand);
                _App.Next<HomeViewModel>();

                var tree = ApiServer.Store.GetUserTree(AppFixture.Email);
                var created = tree["Artists"].Single(a => (string)a["DisplayName"] == name);
                Assert.Equal(artists + 1, tree["Artists"].Count());
                Assert.Equal(("Band", profile.DefaultCurrency.ID), ((string)created["ArtistType"], (string)created["DefaultCurrencyID"]));
                // The new artist becomes current, so Restore has to switch back.
                Assert.Equal((string)created["ID"], UserProfile.Instance.User.CurrentArtistID);
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J10_EditTheProfile()
        {
            await Begin();
            try
            {
                var band = await Band();
                // Switched first, so Edit Profile opens the band rather than the original artist.
                await SwitchTo(band.ID);
                AbstractUserDialogs.Answer = config => config is ConfirmConfig ? true : null;
                await AppFixture.Tap((await Home()).EditProfileCommand);
                var profile = _App.Next<ProfileSetupViewModel>();
                Assert.Equal((band.ID, band.DisplayName), (profile.ArtistID, profile.Name));
                profile.Name = "";
                var mark = Toasts();
                await AppFixture.Tap(profile.SubmitCommand);
                // Unlike J09's new profile, only the name is reported missing.
                await Toasted("Looks like you forgot to enter the name", mark);
                Assert.Equal(band.DisplayName, (string)ApiServer.Store.GetArtistTree(band.ID)["DisplayName"]);

                // Each run appends " Live" again. The name still starts with "Band 13", so Band
                // keeps finding it.
                var name = band.DisplayName + " Live";
                (profile.Name, profile.DefaultCurrency) = (name, profile.Currencies.First(c => c.Code == "NOK"));
                await AppFixture.Tap(profile.SubmitCommand);
                Assert.Equal(name, _App.Next<HomeViewModel>().ArtistName);
                var stored = ApiServer.Store.GetArtistTree(band.ID);
                Assert.Equal((name, profile.DefaultCurrency.ID), ((string)stored["DisplayName"], (string)stored["DefaultCurrencyID"]));
                Assert.Equal(name, UserProfile.Instance.User.CurrentArtist.DisplayName);
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J11_JoinABandWithAnInvitationCode()
        {
            await Begin();
            // Declared before the try so the second half can use them. If the try throws, the
            // exception escapes after Restore, so they are always assigned past the finally.
            Artist band;
            string code;
            try
            {
                band = await Band();
                code = (await Members(band.ID)).InvitationCodeText;
            }
            finally
            {
                await Restore();
            }
            // Logged out, so a newcomer can sign up and join the band.
            var intro = await Begin(logOut: true);
            try
            {
                var email = NewEmail("j11");
                await SignUp(intro, email);
                var profile = (ProfileSetupViewModel)_App.Host.Current.ViewModel;
                await AppFixture.Tap(profile.AlreadyUsingCommand);
                var dialog = _App.Next<DialogInvitationCodeViewModel>();
                // The pasted code is one the store does not hold.
                AbstractUserDialogs.Answer = config => config is PromptConfig ? "QQQ111" : null;
                var mark = Toasts();
                await AppFixture.Tap(dialog.PasteCodeCommand);
                await Toasted("Sorry, your invitation code is not valid or may have expired", mark);
                Assert.Empty(UserProfile.Instance.User.Artists);

                await AppFixture.Tap(profile.AlreadyUsingCommand);
                dialog = _App.Next<DialogInvitationCodeViewModel>();
                // Lowercased, while Members requires six capitals, so a match here means entry
                // ignores case.
                var letters = code.ToLowerInvariant();
                (dialog.InvitationCode1, dialog.InvitationCode2, dialog.InvitationCode3) = (letters[..1], letters[1..2], letters[2..3]);
                (dialog.InvitationCode4, dialog.InvitationCode5, dialog.InvitationCode6) = (letters[3..4], letters[4..5], letters[5..]);
                // No command is tapped: Home is expected right after the sixth box is set.
                _App.Next<HomeViewModel>();
                Assert.Equal(band.ID, UserProfile.Instance.User.CurrentArtistID);
                var member = (string)ApiServer.Store.GetUserTree(email)["ID"];
                Assert.Contains(ApiServer.Store.GetArtistTree(band.ID)["Members"], m => (string)m["ID"] == member);
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J12_ViewBandMembersAndCreateAnInvitationCode()
        {
            await Begin();
            try
            {
                var band = await Band();
                var members = await Members(band.ID);
                // The signed-in user is listed first.
                Assert.True(members.Members.First().IsMe);
                Assert.True(members.HaveInvitationCode);
                var codes = ApiServer.Store.GetArtistTree(band.ID)["InvitationCodes"];
                Assert.Contains(codes, c => (string)c["Code"] == members.InvitationCodeText);
                Assert.Contains(UserProfile.Instance.User.CurrentArtist.InvitationCodes, c => c.Code == members.InvitationCodeText);
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J13_SwitchBetweenProfiles()
        {
            await Begin();
            try
            {
                var band = await Band();
                // Answer is null, so the action sheet gets no choice and the current artist stays
                // the original.
                await AppFixture.Tap((await Drawer()).SwitchProfileCommand);
                Assert.Equal(_Original, UserProfile.Instance.User.CurrentArtistID);

                await SwitchTo(band.ID);
                // Switching also stores the band as the default artist in settings.
                Assert.Equal((band.ID, band.ID), (UserProfile.Instance.User.CurrentArtistID, Settings.UserSettings.DefaultArtistID));
                Assert.Equal(band.DisplayName, (await Home()).ArtistName);
                Assert.Contains((await Drawer()).MenuItems, m => m.Text == "Band Members");
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task J14_SubscribeToAPricingPlan()
        {
            await Begin();
            try
            {
                // No SetBand, so this is a single-user profile with the lower prices seen in J01.
                var profile = await AddProfile();
                (profile.Name, profile.DefaultCurrency) = ("Paid 13 " + Guid.NewGuid().ToString("N").Substring(0, 6), profile.Currencies.First());
                await AppFixture.Tap(profile.SubmitCommand);
                var payment = _App.Next<PaymentViewModel>();
                // Captured before paying, so the failed attempts can be checked against this same
                // object.
                var artist = UserProfile.Instance.User.CurrentArtist;
                await Until(() => payment.PriceMonthly == "$4.99" && payment.PriceYearly == "$49.99", "prices");

                var mark = Toasts();
                // With no PurchaseAnswer set, the purchase fails.
                await AppFixture.Tap(payment.PayMonthlyCommand);
                await Toasted("Unable to complete purchase", mark);
                // The answer echoes the requested SKU with a new order ID and token. The server
                // still rejects the receipt, so nothing becomes active.
                BillingClient.PurchaseAnswer = sku => new Android.BillingClient.Api.Purchase { Skus = { sku.Sku }, OrderId = "GPA." + Guid.NewGuid(), PurchaseToken = Guid.NewGuid().ToString() };
                await AppFixture.Tap(payment.PayMonthlyCommand);
                await Toasted("Sorry, we couldn't verify your receipt", mark);
                Assert.False(artist.HasActiveSubscription);
                Assert.False((bool)ApiServer.Store.GetArtistTree(artist.ID)["HasActiveSubscription"]);

                // From here the server accepts receipts for this artist, and the yearly purchase
                // succeeds.
                ApiServer.AcceptReceipts(artist.ID);
                await AppFixture.Tap(payment.PayYearlyCommand);
                _App.Next<HomeViewModel>();
                Assert.True(UserProfile.Instance.User.CurrentArtist.HasActiveSubscription);
                Assert.True((bool)ApiServer.Store.GetArtistTree(artist.ID)["HasActiveSubscription"]);
                // With a subscription, Add Task opens its own screen instead of the payment
                // screen; it is then closed through navigation.
                await AppFixture.Tap((await Home()).AddTaskCommand);
                var addTask = _App.Next<AddTaskViewModel>();
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(addTask);
            }
            finally
            {
                await Restore();
            }
        }

        [Fact]
        public async Task RulesAccountsAndProfiles()
        {
            // A second sign-up with a taken e-mail: the server's 409, the app's message, no new account.
            var intro = await Begin(logOut: true);
            try
            {
                await AppFixture.Tap(intro.SignupCommand);
                var signup = _App.Next<SignupViewModel>();
                (signup.Email, signup.Password, signup.FirstName, signup.LastName) = (AppFixture.Email, "Other123!", "Eve", "Two");
                var mark = Toasts();
                await AppFixture.Tap(signup.SignupCommand);
                await Toasted("There is already an account linked to this email, did you mean to log in?", mark);
                // The account keeps the shared user's last name, so nothing was overwritten.
                Assert.Equal("Ray", (string)ApiServer.Store.GetUserTree(AppFixture.Email)["LastName"]);
            }
            finally
            {
                await Restore();
            }

            // An unsubscribed profile's gated screen leads to the payment screen, which closes back; redeeming a code
            // of one's own band is a 409 with its message.
            try
            {
                // There is no Begin here: the first part's Restore left the shared user on Home.
                var band = await Band();
                var code = (await Members(band.ID)).InvitationCodeText;
                // Members left the band current, and the band has no subscription, so Add Task
                // leads to payment.
                await AppFixture.Tap((await Home()).AddTaskCommand);
                await AppFixture.Tap(_App.Next<PaymentViewModel>().CloseCommand);
                _App.Next<HomeViewModel>();
                var profile = await AddProfile();
                await AppFixture.Tap(profile.AlreadyUsingCommand);
                var dialog = _App.Next<DialogInvitationCodeViewModel>();
                AbstractUserDialogs.Answer = config => config is PromptConfig ? code : null;
                var mark = Toasts();
                await AppFixture.Tap(dialog.PasteCodeCommand);
                await Toasted("It looks like you already have access to this profile!", mark);
                // A code for a band the user already belongs to adds no second entry.
                Assert.Single(UserProfile.Instance.User.Artists, a => a.ID == band.ID);
            }
            finally
            {
                await Restore();
            }
        }

        /// <summary>The shared user signed in, its current artist noted; with logOut, logged out from Home and the intro shown.</summary>
        private async Task<IntroViewModel> Begin(bool logOut = false)
        {
            await _App.SignedIn();
            // Only the first call in an instance sets the ID.
            _Original ??= UserProfile.Instance.User.CurrentArtistID;
            if (!logOut)
            {
                // Callers that do not log out ignore this null.
                return null;
            }
            // Yes to the logout confirm.
            AbstractUserDialogs.Answer = config => config is ConfirmConfig ? true : null;
            try
            {
                var home = await Home();
                await _App.SignedIn(); // passes over the views shown so far
                await AppFixture.Tap(home.LogoutCommand);
            }
            finally
            {
                // Reset even on failure, so later dialogs in the test get no answer unless one is
                // set.
                AbstractUserDialogs.Answer = null;
            }
            return _App.Next<IntroViewModel>();
        }

        /// <summary>
        /// Resets the hooks; logs out whoever else is signed in and logs the shared user back in;
        /// switches back to its original artist; Home shown.
        /// </summary>
        private async Task Restore()
        {
            (AbstractUserDialogs.Answer, WebAuthenticator.AuthenticateHook, BillingClient.PurchaseAnswer) = (null, null, null);
            // Resolved once; HaveBearerToken is read again after each step below.
            var account = Mvx.IoCProvider.Resolve<IAccountService>();
            await _App.SignedIn();
            // Someone else is signed in, such as a user made by the test, so they are logged out
            // from whatever screen is current.
            if (account.HaveBearerToken && UserProfile.Instance.User?.Email != AppFixture.Email)
            {
                await AppFixture.Tap(((BaseViewModel)_App.Host.Current.ViewModel).LogoutCommand);
                _App.Next<IntroViewModel>();
            }
            if (!account.HaveBearerToken)
            {
                // Reached only when no token is left, whether from a logout above or from the
                // test.
                var login = await _App.Open<LoginViewModel>();
                (login.Email, login.Password) = (AppFixture.Email, AppFixture.Password);
                await AppFixture.Tap(login.LoginCommand);
                _App.Next<HomeViewModel>();
            }
            // The test may have left another artist current, for example one it made or switched
            // to.
            if (UserProfile.Instance.User.CurrentArtistID != _Original)
            {
                await SwitchTo(_Original);
            }
            await Home();
        }

        /// <summary>Home's dashboard in front (the drawer closed, if open).</summary>
        private async Task<DashboardViewModel> Home()
        {
            // With the drawer in front, Open would not find the dashboard, so the drawer is closed
            // first.
            if (_App.Host.Current?.ViewName == Start.Host.DrawerName)
            {
                _App.Host.Drawer(false);
            }
            return await _App.Open<DashboardViewModel>();
        }

        /// <summary>HomeView's drawer opened, as a user swipes it open.</summary>
        private async Task<MenuViewModel> Drawer()
        {
            await Home();
            await _App.SignedIn(); // passes over the views shown so far
            // Opening the drawer makes the menu the current view model, which is cast below.
            _App.Host.Drawer(true);
            return (MenuViewModel)_App.Host.Current.ViewModel;
        }

        /// <summary>Switches to the artist through the drawer's Switch Profile sheet; Home shown.</summary>
        private async Task SwitchTo(string artistID)
        {
            // Looked up by ID because the action sheet is answered with the display name. First
            // throws if the user lacks the artist.
            var name = UserProfile.Instance.User.Artists.First(a => a.ID == artistID).DisplayName;
            AbstractUserDialogs.Answer = config => config is ActionSheetConfig ? name : null;
            try
            {
                await AppFixture.Tap((await Drawer()).SwitchProfileCommand);
            }
            finally
            {
                // Reset even if the tap throws.
                AbstractUserDialogs.Answer = null;
            }
            _App.Next<HomeViewModel>();
            Assert.Equal(artistID, UserProfile.Instance.User.CurrentArtistID);
        }

        /// <summary>The drawer's Add Profile: the profile screen for a new artist.</summary>
        private async Task<ProfileSetupViewModel> AddProfile()
        {
            await AppFixture.Tap((await Drawer()).AddProfileCommand);
            var profile = _App.Next<ProfileSetupViewModel>();
            // NewProfile separates this from the edit screen J10 opens.
            Assert.True(profile.NewProfile);
            return profile;
        }

        /// <summary>The shared user's band "Band 13 …", created through the drawer (J09's path) when missing; the original artist stays current.</summary>
        private async Task<Artist> Band()
        {
            // The prefix check reuses any band made earlier with this fixture, including J09's.
            if (!UserProfile.Instance.User.Artists.Any(a => a.DisplayName.StartsWith("Band 13")))
            {
                var profile = await AddProfile();
                await AppFixture.Tap(profile.SetBandCommand);
                (profile.Name, profile.DefaultCurrency) = ("Band 13 " + Guid.NewGuid().ToString("N").Substring(0, 6), profile.Currencies.First());
                await AppFixture.Tap(profile.SubmitCommand);
                await AppFixture.Tap(_App.Next<PaymentViewModel>().CloseCommand);
                _App.Next<HomeViewModel>();
                // Submitting made the band current, so the original artist is switched back.
                await SwitchTo(_Original);
            }
            return UserProfile.Instance.User.Artists.First(a => a.DisplayName.StartsWith("Band 13"));
        }

        /// <summary>J12's path: switched to the band, the drawer's Band Members opened, a code created.</summary>
        private async Task<MembersViewModel> Members(string bandID)
        {
            await SwitchTo(bandID);
            var menu = await Drawer();
            // The tap passes the Band Members item as the command parameter.
            await AppFixture.Tap(menu.MenuItemSelectedCommand, menu.MenuItems.First(m => m.Text == "Band Members"));
            var members = _App.Next<MembersViewModel>();
            await AppFixture.Tap(members.AddCommand);
            // Six capital letters; J11 relies on this length to split the code into its six boxes.
            Assert.Matches("^[A-Z]{6}$", members.InvitationCodeText);
            return members;
        }

        /// <summary>Signs up a new user from the intro screen; ends on the profile screen.</summary>
        private async Task SignUp(IntroViewModel intro, string email)
        {
            await AppFixture.Tap(intro.SignupCommand);
            var signup = _App.Next<SignupViewModel>();
            (signup.Email, signup.Password, signup.FirstName, signup.LastName) = (email, AppFixture.Password, "Ned", "New");
            await AppFixture.Tap(signup.SignupCommand);
            _App.Next<ProfileSetupViewModel>();
        }

        private static string NewEmail(string job) => $"{job}-{Guid.NewGuid():N}@example.com";

        /// <summary>
        /// Single throws unless exactly one account is stored under the token key.
        /// </summary>
        private static async Task<Account> StoredToken() => (await SecureStorageAccountStore.FindAccountsForServiceAsync(Constants.TokenKey)).Single();
    }
}
