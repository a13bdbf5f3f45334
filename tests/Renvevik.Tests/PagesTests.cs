using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Renvevik.App.Core;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Pages;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.Tests
{
    /// <summary>
    /// Builds every Forms page with its view model, and every popup, after initialising Xamarin.Forms
    /// as the Android host does (platform services, then the FormsApp as Application.Current).
    /// </summary>
    public class PagesTests
    {
        [Fact]
        public void EveryPageAndPopupBuildsWithTheElementsItsCodeNames()
        {
            Device.PlatformServices = new PlainPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, PlainPlatformServices>();
            Application.Current = new FormsApp();

            Mvx.IoCProvider = new MvxIoCContainer();
            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            foreach (var service in new[] { typeof(ICustomUserDialogs), typeof(IAppCenterManager), typeof(IAnalyticsManager), typeof(IMvxNavigationService),
                typeof(IArtistService), typeof(ICurrencyService), typeof(IAppMessageService), typeof(IProjectService), typeof(ITaskService),
                typeof(IGoalService), typeof(IAccountService), typeof(IPopupService) })
            {
                Mvx.IoCProvider.RegisterSingleton(service, () => DefaultsProxy.For(service));
            }
            UserProfile.Instance.User = new User { Artists = new List<Artist> { new Artist { ID = "a1", Social = new SocialProfiles() } } };

            Page<DashboardPage, DashboardViewModel>("MenuButton", "EditProfileButton", "NewButton", "animationView");
            Page<ProjectsPage, ProjectsViewModel>("MenuButton", "AddButton");
            Page<SocialPage, SocialViewModel>("MenuButton");
            Page<SocialInsightsPage, SocialInsightsViewModel>("MenuButton");
            Page<AddGoalPage, AddGoalViewModel>("BackButton", "AddButton", "Url");
            Page<DeleteAccountPage, DeleteAccountViewModel>("BackButton");

            Named(new ConfirmationView("Title", "Message", "OK", 200, false, "https://example.org"), "Title", "Message", "Link", "CancelButton", "OKButton");
            Named(new ProjectDeleteConfirmationView(new ProjectViewModel(new Project { Name = "Album" }, 2, 1, false)), "Title", "DeleteText", "KeepTasksLayout", "KeepTasksCheckBox", "CancelButton", "OKButton");
            Named(new ProjectNamePopupView(false, "Album"), "Title", "ProjectNameEntry", "CancelButton", "OkButton");
            Named(new SocialConnectPopupView(new SocialConnectInputParams("username", "Your page is at ", "example.org/you")), "Title", "InputLabel", "Input", "HintText", "UrlFragment", "CancelButton", "OkButton");
            Named(new SocialSelectAccountView(ArtistType.Band, SocialInsightsPlatform.Facebook, new List<FacebookUserAccount> { new FacebookUserAccount { Name = "Band" } }), "Title", "AccountPicker", "BandLabel", "CancelButton", "OkButton");
            Assert.All(new ContentView[] { new DashboardCollectionView(), new JobCollectionView(), new PersonCollectionView(), new TaskCollectionView() }, Assert.NotNull);
        }

        /// <summary>As the host's GetFormsFragment: the page, parented to the app, gets its view model and becomes MainPage.</summary>
        private static void Page<TPage, TViewModel>(params string[] fields) where TPage : ContentPage, new() where TViewModel : IMvxViewModel
        {
            var page = new TPage { Parent = Application.Current };
            page.BindingContext = new MvxViewModelLoader().LoadViewModel(new MvxViewModelRequest(typeof(TViewModel)), null);
            page.Parent = null;
            Application.Current.MainPage = page;
            Assert.NotNull(page.Content);
            foreach (var name in fields)
            {
                var field = typeof(TPage).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                Assert.True(field?.GetValue(page) != null, $"{typeof(TPage).Name}.{name}");
            }
        }

        private static void Named(Element popup, params string[] names)
        {
            foreach (var name in names)
            {
                Assert.True(popup.FindByName(name) != null, $"{popup.GetType().Name}: {name}");
            }
        }

        /// <summary>A service whose every member does nothing and returns its type's default (a finished task for tasks).</summary>
        public class DefaultsProxy : DispatchProxy
        {
            public static object For(Type service)
            {
                return typeof(DispatchProxy).GetMethod(nameof(Create), 2, Type.EmptyTypes).MakeGenericMethod(service, typeof(DefaultsProxy)).Invoke(null, null);
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                var type = targetMethod.ReturnType;
                if (type == typeof(Task))
                {
                    return Task.CompletedTask;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                {
                    var result = type.GenericTypeArguments[0];
                    return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result).Invoke(null, new[] { result.IsValueType ? Activator.CreateInstance(result) : null });
                }
                return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>Xamarin.Forms' platform services with no platform behind them: the host's part, plain.</summary>
        public class PlainPlatformServices : IPlatformServices, ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Dark;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => throw new NotSupportedException();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => input;
            public string GetMD5Hash(string input) => input;
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) { }
            public void StartTimer(TimeSpan interval, Func<bool> callback) { }
            public void QuitApplication() { }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        }
    }
}
