// Stands in for MvvmCross (not served here): the application object, the app start and the setup sequence a host runs.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Email;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>The concrete classes with a public constructor in the application's assembly.</summary>
        protected IEnumerable<Type> CreatableTypes()
        {
            return GetType().Assembly.CreatableTypes();
        }
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
        void ResetStart();
    }

    /// <summary>Runs NavigateToFirstViewModel once, on the first Start (again after ResetStart).</summary>
    public abstract class MvxAppStart : IMvxAppStart
    {
        private int _Started;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        protected IMvxApplication Application { get; }
        protected IMvxNavigationService NavigationService { get; }

        public bool IsStarted => _Started != 0;

        public void Start(object hint = null)
        {
            _ = StartAsync(hint);
        }

        /// <summary>Awaitable form of Start, for a host that waits for the first navigation.</summary>
        public Task StartAsync(object hint = null)
        {
            if (Interlocked.Exchange(ref _Started, 1) != 0)
            {
                return Task.CompletedTask;
            }
            return NavigateToFirstViewModel(hint);
        }

        public void ResetStart()
        {
            Interlocked.Exchange(ref _Started, 0);
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}

namespace MvvmCross.Core
{
    /// <summary>
    /// The setup a host runs once: the framework services (each only if nothing registered it yet),
    /// InitializeFirstChance, the app (registered as IMvxApplication, then Initialize), InitializeLastChance,
    /// then the view presenter registered as IMvxViewPresenter.
    /// </summary>
    public abstract class MvxSetup
    {
        public virtual void Initialize()
        {
            RegisterFrameworkServices();
            InitializeFirstChance();
            var app = CreateApp();
            LoadPlugins(app.GetType().Assembly);
            Mvx.IoCProvider.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();
            InitializeLastChance();
            Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter());
        }

        /// <summary>Navigation, messenger, dispatchers, view model loader and e-mail composer; services resolve them in constructors.</summary>
        protected virtual void RegisterFrameworkServices()
        {
            var ioc = Mvx.IoCProvider;
            RegisterIfMissing<IMvxNavigationService>(ioc, () => new MvxNavigationService());
            RegisterIfMissing<IMvxMessenger>(ioc, () => new MvxMessengerHub());
            var dispatcher = new MvxMainThreadDispatcher();
            RegisterIfMissing<IMvxMainThreadDispatcher>(ioc, () => dispatcher);
            RegisterIfMissing<IMvxMainThreadAsyncDispatcher>(ioc, () => dispatcher);
            RegisterIfMissing<IMvxViewModelLoader>(ioc, () => new MvxViewModelLoader());
            RegisterIfMissing<IMvxComposeEmailTask>(ioc, () => new MvxComposeEmailTask());
        }

        /// <summary>Loads the [MvxPlugin] classes of the assemblies the app references (settings, device info).</summary>
        protected virtual void LoadPlugins(System.Reflection.Assembly appAssembly)
        {
            foreach (var name in appAssembly.GetReferencedAssemblies())
            {
                foreach (var type in System.Reflection.Assembly.Load(name).GetExportedTypes())
                {
                    if (typeof(MvvmCross.Plugin.IMvxPlugin).IsAssignableFrom(type) && type.IsDefined(typeof(MvvmCross.Plugin.MvxPluginAttribute), false))
                    {
                        ((MvvmCross.Plugin.IMvxPlugin)Activator.CreateInstance(type)).Load();
                    }
                }
            }
        }

        protected virtual void InitializeFirstChance()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewPresenter CreateViewPresenter();

        private static void RegisterIfMissing<T>(IMvxIoCProvider ioc, Func<T> create) where T : class
        {
            if (!ioc.CanResolve<T>())
            {
                ioc.RegisterSingleton(create());
            }
        }
    }
}
