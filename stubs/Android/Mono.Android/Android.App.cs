// Stands in for Mono.Android (Android is not on this machine): Android.App's application, activity and the Instrumentation through which the host (start/, tests) plays Android: it creates activities, runs their lifecycle, and receives started intents and finished activities.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        private readonly List<IActivityLifecycleCallbacks> _Callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
            Context = this;
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) : this()
        {
        }

        /// <summary>The application object; set when it is created.</summary>
        public static Context Context { get; private set; }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _Callbacks.Add(callback);

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _Callbacks.Remove(callback);

        internal static void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            if (Context is Application app)
            {
                Array.ForEach(app._Callbacks.ToArray(), call);
            }
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class Activity : ContextWrapper
    {
        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater { get; } = new MenuInflater();
        /// <summary>
        /// Always null here; Android gives the view that has focus, or null when none does.
        /// </summary>
        public View CurrentFocus => null;
        public string Title { get; set; }
        public Window Window { get; } = new Window();
        public FragmentManager FragmentManager { get; } = new FragmentManager();

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnPostCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public T FindViewById<T>(int id) where T : View => View.Create<T>(this, _LayoutId, id);

        private int _LayoutId;

        /// <summary>
        /// Only records the layout id for FindViewById; Android inflates the layout and builds the
        /// view tree here.
        /// </summary>
        public void SetContentView(int layoutResID)
        {
            _LayoutId = layoutResID;
        }

        /// <summary>
        /// Runs the action at once on the calling thread; Android posts it to the UI thread when it
        /// is called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            action();
        }

        /// <summary>The speech recogniser answers at once through OnActivityResult; other intents go to the host.</summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            if (intent.Action == Android.Speech.RecognizerIntent.ActionRecognizeSpeech)
            {
                var (result, data) = Android.Speech.SpeechRecognizer.Recognise();
                OnActivityResult(requestCode, result, data);
                return;
            }
            StartActivity(intent);
        }

        /// <summary>
        /// No lifecycle step follows here, unlike Android, which goes on to pause, stop and destroy
        /// the activity.
        /// </summary>
        public virtual void Finish()
        {
            IsFinishing = true;
            Instrumentation.ActivityFinished?.Invoke(this);
        }
    }

    public class Service : ContextWrapper
    {
    }

    public class Dialog : Java.Lang.Object
    {
        public event EventHandler DismissEvent;

        public Window Window { get; } = new Window();

        public void Show()
        {
        }

        public void Dismiss() => DismissEvent?.Invoke(this, EventArgs.Empty);
    }

    public class AlertDialog : Dialog
    {
    }

    /// <summary>The framework's fragment manager: a fragment looked up by id is a new one of the asked type, as a view is.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        public T FindFragmentById<T>(int id) where T : Java.Lang.Object, new() => new T();
    }

    /// <summary>Registers nothing.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        /// <summary>
        /// Always 0 here; Android returns the id of the new download entry.
        /// </summary>
        public long AddCompletedDownload(string title, string description, bool isMediaScannerScannable, string mimeType, string path, long length, bool showNotification) => 0;
    }

    /// <summary>
    /// The host's side: ActivityStarted receives each intent an activity or the app starts, ActivityFinished
    /// each activity that finishes; the Call* methods run an activity's lifecycle and tell the
    /// application's lifecycle callbacks.
    /// </summary>
    public class Instrumentation : Java.Lang.Object
    {
        public static Action<Intent> ActivityStarted { get; set; }
        public static Action<Activity> ActivityFinished { get; set; }

        public void CallApplicationOnCreate(Application app) => app.OnCreate();

        public void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            // Callbacks hear of creation before the activity's OnCreate runs; on Android the base
            // onCreate reports it, so they hear of it during that call.
            Application.Dispatch(c => c.OnActivityCreated(activity, icicle));
            activity.OnCreate(icicle);
        }

        /// <summary>
        /// Only the lifecycle callbacks are told; the activity gets no start, resume, stop or
        /// destroy call of its own, unlike Android.
        /// </summary>
        public void CallActivityOnStart(Activity activity) => Application.Dispatch(c => c.OnActivityStarted(activity));

        public void CallActivityOnResume(Activity activity) => Application.Dispatch(c => c.OnActivityResumed(activity));

        public void CallActivityOnStop(Activity activity) => Application.Dispatch(c => c.OnActivityStopped(activity));

        public void CallActivityOnDestroy(Activity activity) => Application.Dispatch(c => c.OnActivityDestroyed(activity));
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
        }

        public string Value { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
        }

        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1,
    }

    public enum NotificationImportance
    {
        Default = 3,
    }

    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
    }

    /// <summary>What a notification shows (Extras "android.title", "android.text") and the intent its tap sends.</summary>
    public class Notification : Java.Lang.Object
    {
        public NotificationDefaults Defaults { get; set; }
        public Bundle Extras { get; } = new Bundle();
        public PendingIntent ContentIntent { get; set; }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }
        public string Description { get; set; }
    }

    /// <summary>Keeps the channels created; notifications are posted nowhere.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        private static readonly Dictionary<string, NotificationChannel> _Channels = new Dictionary<string, NotificationChannel>();

        public static NotificationManager FromContext(Context context) => new NotificationManager();

        public NotificationChannel GetNotificationChannel(string channelId) => _Channels.TryGetValue(channelId, out var channel) ? channel : null;

        public void CreateNotificationChannel(NotificationChannel channel) => _Channels[channel.Id] = channel;
    }

    /// <summary>Holds the intent; Send hands it to the host as StartActivity does.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        public Intent Intent { get; init; }

        /// <summary>
        /// The request code and flags are ignored, so two pending intents never match or update
        /// each other as Android's can.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };

        public void Send() => Instrumentation.ActivityStarted?.Invoke(Intent);
    }

    /// <summary>Sets no alarm.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
        }

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
        }

        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
        }
    }
}
