using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using AndroidX.Fragment.App;
using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using Xamarin.Forms.Platform.Android;

namespace Renvevik.Start
{
    /// <summary>A view the host shows: its name and its view model.</summary>
    public record Screen(string ViewName, IMvxViewModel ViewModel);

    /// <summary>
    /// Plays Android's part and no more: creates the app's MainApplication, launches its launcher
    /// activity, creates each activity an intent asks for and runs its lifecycle, keeps the back
    /// stack, and tells (Shown) which view and view model are in front, calling ViewAppeared.
    /// </summary>
    public class Host
    {
        private readonly Instrumentation _Instrumentation = new Instrumentation();
        private readonly List<Activity> _Stack = new List<Activity>();
        private readonly HashSet<Activity> _Started = new HashSet<Activity>();

        public event Action<Screen> Shown;

        public Screen Current { get; private set; }

        /// <summary>Starts the app; completes when the app start (CustomAppStart) has run.</summary>
        public Task Start()
        {
            Instrumentation.ActivityStarted = intent => Launch(intent);
            Instrumentation.ActivityFinished = Finished;
            FragmentTransaction.FragmentStarted = fragment =>
            {
                if (_Started.Contains(fragment.Activity) && FragmentScreen(fragment) != null)
                {
                    ShowFragment(fragment);
                }
            };
            var app = new Renvevik.App.Droid.MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            _Instrumentation.CallApplicationOnCreate(app);
            var splash = Launch(app.PackageManager.GetLaunchIntentForPackage(app.PackageName)) as MvxSplashScreenActivity;
            return splash?.StartTask ?? Task.CompletedTask;
        }

        private Activity Launch(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            lock (_Stack)
            {
                if ((intent.Flags & (ActivityFlags.ClearTop | ActivityFlags.ClearTask)) != 0)
                {
                    _Stack.ToList().ForEach(Remove);
                }
                var previous = _Stack.LastOrDefault();
                if (previous?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                {
                    Remove(previous);
                }
                else if (previous != null)
                {
                    Stop(previous);
                }
                _Stack.Add(activity);
            }
            _Instrumentation.CallActivityOnCreate(activity, null);
            Resume(activity);
            return activity;
        }

        private void Finished(Activity activity)
        {
            Activity top;
            lock (_Stack)
            {
                if (!_Stack.Contains(activity))
                {
                    return;
                }
                Remove(activity);
                top = _Stack.LastOrDefault();
            }
            if (top == null)
            {
                ShowScreen(new Screen("(none: the app has closed)", null));
            }
            else
            {
                Resume(top);
            }
        }

        private void Remove(Activity activity)
        {
            _Stack.Remove(activity);
            Stop(activity);
            _Instrumentation.CallActivityOnDestroy(activity);
        }

        private void Stop(Activity activity)
        {
            if (_Started.Remove(activity))
            {
                _Instrumentation.CallActivityOnStop(activity);
            }
        }

        /// <summary>Brings the activity to the front when it is still on top, and shows its view model (or its Forms page's).</summary>
        private void Resume(Activity activity)
        {
            lock (_Stack)
            {
                if (_Stack.LastOrDefault() != activity)
                {
                    return;
                }
                _Started.Add(activity);
            }
            _Instrumentation.CallActivityOnStart(activity);
            _Instrumentation.CallActivityOnResume(activity);
            if (activity is MvxActivity mvx && !(activity is MvxSplashScreenActivity))
            {
                ShowScreen(new Screen(activity.GetType().Name, mvx.ViewModel));
            }
            var fragment = (activity as FragmentActivity)?.SupportFragmentManager.Fragments.LastOrDefault(f => FragmentScreen(f) != null);
            if (fragment != null)
            {
                ShowFragment(fragment);
            }
        }

        /// <summary>Shows a fragment, then its own page in front (a pager's current tab, e.g. TasksView's PENDING) after it.</summary>
        private void ShowFragment(Fragment fragment)
        {
            ShowScreen(FragmentScreen(fragment));
            if (fragment.ChildFragmentManager.Fragments.LastOrDefault(f => FragmentScreen(f) != null) is Fragment child)
            {
                ShowScreen(FragmentScreen(child));
            }
        }

        /// <summary>What a fragment of an activity that hosts the presenter's views (IFragmentHost, e.g. HomeView's tabs) or of FormsActivity shows: a Forms page with its view model, or a view with its view model.</summary>
        private static Screen FragmentScreen(Fragment fragment)
        {
            if (!(fragment.Activity is Renvevik.App.Droid.IFragmentHost) && !(fragment.Activity is Renvevik.App.Droid.Views.FormsActivity))
            {
                return null;
            }
            if (fragment.View is PageView view)
            {
                return new Screen(view.Page.GetType().Name, view.Page.BindingContext as IMvxViewModel);
            }
            return fragment is MvxFragment mvx ? new Screen(fragment.GetType().Name, mvx.ViewModel) : null;
        }

        internal void ShowScreen(Screen screen)
        {
            Current = screen;
            screen.ViewModel?.ViewAppeared();
            Shown?.Invoke(screen);
        }
    }
}
