// Stands in for Mono.Android (Android is not on this machine): Android.Content's Context, Intent, package manager and resources (no values are read); starting an activity hands the intent to the host (Instrumentation).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string InputMethodService = "input_method";
        public const string DownloadService = "download";

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Context ApplicationContext => Application.Context;

        /// <summary>The package is named after the application class's namespace, as Renvevik.App.Droid's manifest does.</summary>
        public virtual string PackageName => Application.Context?.GetType().Namespace?.ToLowerInvariant();

        public virtual PackageManager PackageManager { get; } = new PackageManager();

        public virtual Resources Resources { get; } = new Resources();

        public virtual AssetManager Assets { get; } = new AssetManager();

        /// <summary>
        /// The system temp folder, not the app's private cache folder that Android gives;
        /// GetExternalFilesDir below likewise ignores its type.
        /// </summary>
        public virtual Java.IO.File CacheDir => new Java.IO.File(System.IO.Path.GetTempPath());

        public virtual Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(System.IO.Path.GetTempPath());

        public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs) => new TypedArray();

        public virtual void StartActivity(Intent intent)
        {
            Instrumentation.ActivityStarted?.Invoke(intent);
        }

        public string GetString(int resId)
        {
            // Always null; Android returns the resource string, or throws when the id is unknown.
            return null;
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService:
                    return new AlarmManager();
                case InputMethodService:
                    return new Android.Views.InputMethods.InputMethodManager();
                case DownloadService:
                    return new DownloadManager();
                default:
                    // Any other service name gives null here, where Android supplies many more
                    // services.
                    return null;
            }
        }
    }

    public class ContextWrapper : Context
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
        ClearTask = 0x8000,
        GrantReadUriPermission = 1,
    }

    /// <summary>ComponentType is the activity class (on Android the component name); Extras hold what was put.</summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            // Only the short type name is kept and the package context is ignored; Android's
            // component name holds the package and the full class name.
            SetClassName(packageContext, type.Name);
            ComponentType = type;
        }

        public string Action { get; set; }
        public Type ComponentType { get; private set; }
        public string ClassName { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            (Data, Type) = (data, type);
            return this;
        }

        public Intent SetClassName(Context packageContext, string className)
        {
            ClassName = className;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, Java.Lang.Object value) => Put(name, value);

        public string GetStringExtra(string name) => Extras?.GetString(name);

        public IList<string> GetStringArrayListExtra(string name) => Extras?.Get(name) as IList<string>;

        public Intent PutStringArrayListExtra(string name, IList<string> value) => Put(name, value);

        private Intent Put(string name, object value)
        {
            Extras = Extras ?? new Bundle();
            Extras.Put(name, value);
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        SingleTop = 1,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureMicrophone = "android.hardware.microphone";

        /// <summary>The installed app: its versionName is the application assembly's version (major.minor).</summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            return new PackageInfo { VersionName = Application.Context?.GetType().Assembly.GetName().Version?.ToString(2) };
        }

        /// <summary>An intent for the app's [Activity(MainLauncher = true)] class.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            var launcher = Application.Context?.GetType().Assembly.GetTypes()
                .FirstOrDefault(t => t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));
            return launcher == null ? null : new Intent(Application.Context, launcher);
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
    }

    /// <summary>No attributes are read here: every value is absent.</summary>
    public class TypedArray : Java.Lang.Object
    {
        public string GetString(int index) => null;

        public void Recycle()
        {
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
    }

    public class AssetManager : Java.Lang.Object
    {
    }

    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// Density is fixed at 1; on Android it follows the device's screen.
        /// </summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { Density = 1 };

        /// <summary>
        /// Always 0, which Android returns only when no resource of that name exists.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return 0;
        }
    }
}
