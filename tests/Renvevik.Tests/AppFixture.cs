using System;
using Acr.UserDialogs;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.AspNetCore.Builder;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Renvevik.Api;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.ViewModels;
using Renvevik.Start;
using Xunit;

// The app keeps process-wide state (the IoC container, Xamarin.Forms, caches), so test classes take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Renvevik.Tests
{
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>
    /// The backend stand-in in-process on a free loopback port, and the app started on a fresh
    /// data folder the way start/ starts it (MainApplication, SplashScreen); every view the host
    /// shows is kept in Shown and queued for Next.
    /// </summary>
    public class AppFixture : IAsyncLifetime
    {
        private readonly BlockingCollection<Screen> _Next = new BlockingCollection<Screen>();

        public WebApplication Api { get; private set; }
        public Host Host { get; } = new Host();
        public List<Screen> Shown { get; } = new List<Screen>();
        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "renvevik-" + Guid.NewGuid().ToString("N"));

        public async Task InitializeAsync()
        {
            Api = ApiServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await Api.StartAsync();
            var address = Api.Urls.First();
            Environment.SetEnvironmentVariable("RENVEVIK_HOSTNAME", address);
            Environment.SetEnvironmentVariable("APP_DATA_DIR", DataFolder);
            if (Constants.Hostname != address)
            {
                throw new InvalidOperationException("Constants was read before the fixture set RENVEVIK_HOSTNAME");
            }
            Mvx.IoCProvider = new MvxIoCContainer();
            Host.Shown += screen =>
            {
                lock (Shown)
                {
                    Shown.Add(screen);
                }
                _Next.Add(screen);
            };
            await Host.Start();
        }

        /// <summary>The next view model of type T the app shows (views shown before it are passed over).</summary>
        public T Next<T>(int timeoutSeconds = 10)
        {
            var until = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (_Next.TryTake(out var screen, until - DateTime.UtcNow > TimeSpan.Zero ? until - DateTime.UtcNow : TimeSpan.Zero))
            {
                if (screen.ViewModel is T viewModel)
                {
                    return viewModel;
                }
            }
            throw new TimeoutException($"{typeof(T).Name} was not shown; shown: " + string.Join(", ", Shown.Select(s => s.ViewName)));
        }

        private Task _SignedIn;

        /// <summary>The shared user's e-mail and password.</summary>
        public const string Email = "eve@example.com", Password = "Secret123!";

        /// <summary>Signs up the shared user once, then passes over the views shown so far.</summary>
        public async Task SignedIn()
        {
            await (_SignedIn ??= SignUp(Email));
            while (_Next.TryTake(out _))
            {
            }
        }

        /// <summary>
        /// The shared user signed in, its current artist marked subscribed in stubs/Api (the
        /// test's own call) and the profile reloaded as the app does (the dashboard's reload).
        /// </summary>
        public async Task Subscribed()
        {
            await SignedIn();
            var artist = UserProfile.Instance.User.CurrentArtist;
            if (!artist.HasActiveSubscription)
            {
                ApiServer.MarkSubscribed(artist.ID);
                await Tap((await Open<DashboardViewModel>()).ReloadCommand);
                Assert.True(UserProfile.Instance.User.CurrentArtist.HasActiveSubscription);
            }
        }

        /// <summary>Opens a view model through the app's navigation (as a tab or menu does) and returns the one shown.</summary>
        public async Task<T> Open<T>() where T : IMvxViewModel
        {
            if (Host.Current?.ViewModel is T shown)
            {
                return shown;
            }
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<T>();
            return Next<T>();
        }

        /// <summary>Runs the app's own sync of the queued changes and waits until the queue is empty.</summary>
        public static async Task Synced()
        {
            var sync = Mvx.IoCProvider.Resolve<ISyncService>();
            await sync.SyncOutbound();
            for (var i = 0; i < 100 && sync.HaveItemsToSync; i++)
            {
                await Task.Delay(100);
            }
            Assert.False(sync.HaveItemsToSync);
        }

        /// <summary>Signs up a new user on the intro screen as a user would (sign up, profile, past payment), ending on Home.</summary>
        public async Task SignUp(string email, string firstName = "Eve")
        {
            await Tap(((IntroViewModel)Host.Current.ViewModel).SignupCommand);
            var signup = Next<SignupViewModel>();
            (signup.Email, signup.Password, signup.FirstName, signup.LastName) = (email, Password, firstName, "Ray");
            await Tap(signup.SignupCommand);
            var profile = Next<ProfileSetupViewModel>();
            profile.DefaultCurrency = profile.Currencies.First();
            await Tap(profile.SubmitCommand);
            await Tap(Next<PaymentViewModel>().CloseCommand);
            Next<HomeViewModel>();
        }

        /// <summary>Waits (up to 15 s) until the condition holds; a list the app changes meanwhile counts as not yet.</summary>
        public static async Task Until(Func<bool> condition, string what = null)
        {
            bool Holds()
            {
                try
                {
                    return condition();
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }
            for (var i = 0; i < 150 && !Holds(); i++)
            {
                await Task.Delay(100);
            }
            Assert.True(Holds(), "not seen: " + what);
        }

        /// <summary>How many toasts were shown so far: snackbars (Acr) and plain Android toasts.</summary>
        public static (int Acr, int Android) Toasts()
        {
            lock (AbstractUserDialogs.Toasts)
            lock (Android.Widget.Toast.Shown)
            {
                return (AbstractUserDialogs.Toasts.Count, Android.Widget.Toast.Shown.Count);
            }
        }

        /// <summary>Waits for the toast among those shown since the mark (among all, with none).</summary>
        public static Task Toasted(string text, (int Acr, int Android) since = default)
        {
            return Until(() =>
            {
                lock (AbstractUserDialogs.Toasts)
                lock (Android.Widget.Toast.Shown)
                {
                    return AbstractUserDialogs.Toasts.Skip(since.Acr).Concat(Android.Widget.Toast.Shown.Skip(since.Android)).Contains(text);
                }
            }, text);
        }

        /// <summary>A name no other test uses.</summary>
        public static string Unique(string prefix) => prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>Every element of the Forms page the host builds for a view model.</summary>
        public static IEnumerable<Xamarin.Forms.Element> OnPage(IMvxViewModel viewModel)
        {
            IEnumerable<Xamarin.Forms.Element> Within(Xamarin.Forms.Element element) => new[] { element }.Concat(((Xamarin.Forms.IElementController)element).LogicalChildren.SelectMany(Within));
            var (fragment, _) = Mvx.IoCProvider.Resolve<Renvevik.App.Droid.IFormsViewPresenter>().GetFormsFragment(new MvxViewModelInstanceRequest(viewModel));
            return Within(((Xamarin.Forms.Platform.Android.PageFragment)fragment).Page);
        }

        /// <summary>Taps a command; completes when its work is done.</summary>
        public static Task Tap(ICommand command, object argument = null)
        {
            return (command as IMvxAsyncCommand)?.ExecuteAsync(argument) ?? Task.Run(() => command.Execute(argument));
        }

        public async Task DisposeAsync()
        {
            await Api.StopAsync();
            await Api.DisposeAsync();
            try
            {
                Directory.Delete(DataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
