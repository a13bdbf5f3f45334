// Stands in for Xamarin.Forms.Platform.Android (Android is not on this machine): Forms.Init, which gives Xamarin.Forms plain platform services (no UI thread, no drawing), and a page hosted as a fragment.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// The context and bundle are not used, so nothing is tied to the activity.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlainPlatformServices();
            Device.Info = new PlainDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, PlainResourcesProvider>();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>Runs main-thread work at once on the calling thread; timers run on the thread pool; sizes are fixed.</summary>
    internal class PlainPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => action();
        public Ticker CreateTicker() => null;
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => input.GetHashCode().ToString("x");
        /// <summary>
        /// The value is the hex of string.GetHashCode and not an MD5 digest, unlike Xamarin.Forms'
        /// Android services.
        /// </summary>
        public string GetMD5Hash(string input) => GetHash(input);
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);
        public IIsolatedStorageFile GetUserStoreForApplication() => null;
        public void OpenUriAction(Uri uri)
        {
        }

        public void QuitApplication()
        {
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Run(async () =>
            {
                do
                {
                    await Task.Delay(interval);
                }
                while (callback());
            });
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Title: case NamedSize.Header: return 24;
                default: return 14;
            }
        }
    }

    /// <summary>The platform's system resources (styles, colours): none.</summary>
    internal class PlainResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    internal class PlainDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>A page hosted as a fragment (what CreateSupportFragment returns).</summary>
    public class PageFragment : AndroidX.Fragment.App.Fragment
    {
        public PageFragment(Page page)
        {
            Page = page;
        }

        public Page Page { get; }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            return new PageView(Context, Page);
        }
    }

    /// <summary>The native view of a hosted page: it only holds the page.</summary>
    public class PageView : global::Android.Views.View
    {
        public PageView(Context context, Page page) : base(context)
        {
            Page = page;
        }

        public Page Page { get; }
    }

    public static class PageExtensions
    {
        public static AndroidX.Fragment.App.Fragment CreateSupportFragment(this ContentPage view, Context context) => new PageFragment(view);
    }

    public class CheckBoxRenderer : Java.Lang.Object
    {
    }
}
