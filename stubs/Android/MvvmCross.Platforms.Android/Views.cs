// Stands in for MvvmCross.Platforms.Android (Android is not on this machine): the application and activity bases; an activity loads its view model from its intent, the splash screen runs the setup and starts the app.
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public class MvxAndroidApplication : global::Android.App.Application
    {
        public MvxAndroidApplication()
        {
        }

        public MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            RegisterActivityLifecycleCallbacks(MvxCurrentTopActivity.Instance);
        }
    }

    public class MvxActivity : AppCompatActivity
    {
        public IMvxViewModel ViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ViewModel = ViewModel ?? MvxAndroidViewPresenter.LoadViewModel(Intent);
        }
    }

    public class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>On create: shows its layout, initializes the setup once and starts the app with GetAppStartHint's hint (StartTask, for a host to await).</summary>
    public abstract class MvxSplashScreenActivity : MvxActivity
    {
        private readonly int _ResourceId;

        protected MvxSplashScreenActivity(int resourceId = 0)
        {
            _ResourceId = resourceId;
        }

        public Task StartTask { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(_ResourceId);
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            StartTask = Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync(GetAppStartHint(bundle));
        }

        protected virtual object GetAppStartHint(object hint = null)
        {
            return hint;
        }
    }
}
