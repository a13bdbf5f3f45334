// Stands in for Mono.Android (Android is not on this machine): Android.Content's Context, Intent and package manager; starting an activity hands the intent to the host (Instrumentation).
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

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Context ApplicationContext => Application.Context;

        /// <summary>The package is named after the application class's namespace, as 004's manifest does.</summary>
        public virtual string PackageName => Application.Context?.GetType().Namespace?.ToLowerInvariant();

        public virtual PackageManager PackageManager { get; } = new PackageManager();

        public virtual Resources Resources { get; } = new Resources();

        public virtual void StartActivity(Intent intent)
        {
            Instrumentation.ActivityStarted?.Invoke(intent);
        }

        public string GetString(int resId)
        {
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
                default:
                    return null;
            }
        }
    }

    public class ContextWrapper : Context
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
        ClearTask = 0x8000,
    }

    /// <summary>ComponentType is the activity class (on Android the component name); Extras hold what was put.</summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            SetClassName(packageContext, type.Name);
            ComponentType = type;
        }

        public string Action { get; set; }
        public Type ComponentType { get; private set; }
        public string ClassName { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; private set; }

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
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { Density = 1 };

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return 0;
        }
    }
}
