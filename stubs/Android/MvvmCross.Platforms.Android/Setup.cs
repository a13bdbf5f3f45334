// Stands in for MvvmCross.Platforms.Android (Android is not on this machine): the Android setup over MvvmCross.Core.MvxSetup, run once per process, and the current top activity and globals it registers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Presenters;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    public interface IMvxAndroidGlobals
    {
        Context ApplicationContext { get; }
    }

    internal class MvxAndroidGlobals : IMvxAndroidGlobals
    {
        public Context ApplicationContext => Application.Context;
    }

    /// <summary>Follows the activity lifecycle from the application's creation on: the last activity created, started or resumed.</summary>
    internal class MvxCurrentTopActivity : Java.Lang.Object, IMvxAndroidCurrentTopActivity, Application.IActivityLifecycleCallbacks
    {
        public static MvxCurrentTopActivity Instance { get; } = new MvxCurrentTopActivity();

        public Activity Activity { get; private set; }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;
        public void OnActivityStarted(Activity activity) => Activity = activity;
        public void OnActivityResumed(Activity activity) => Activity = activity;
        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
            if (Activity == activity)
            {
                Activity = null;
            }
        }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    public abstract class MvxAndroidSetup : MvxSetup
    {
        /// <summary>The assemblies the presenter looks for views in: the setup's own.</summary>
        public virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly };

        protected override void RegisterFrameworkServices()
        {
            base.RegisterFrameworkServices();
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(MvxCurrentTopActivity.Instance);
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidGlobals>(new MvxAndroidGlobals());
        }

        protected abstract override IMvxAndroidViewPresenter CreateViewPresenter();
    }

    /// <summary>Holds the app's setup (the MvxAndroidSetup subclass in the application's assembly) and initializes it once.</summary>
    public class MvxAndroidSetupSingleton
    {
        private static readonly object _Lock = new object();
        private static MvxAndroidSetupSingleton _Instance;
        private readonly MvxAndroidSetup _Setup;
        private bool _Initialized;

        private MvxAndroidSetupSingleton(MvxAndroidSetup setup)
        {
            _Setup = setup;
        }

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (_Lock)
            {
                if (_Instance == null)
                {
                    var setupType = applicationContext.ApplicationContext.GetType().Assembly.GetTypes()
                        .First(t => !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t));
                    _Instance = new MvxAndroidSetupSingleton((MvxAndroidSetup)Activator.CreateInstance(setupType));
                }
                return _Instance;
            }
        }

        public virtual void EnsureInitialized()
        {
            lock (_Lock)
            {
                if (!_Initialized)
                {
                    _Setup.Initialize();
                    _Initialized = true;
                }
            }
        }
    }
}
