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
        private readonly List<Google.Android.Material.Tabs.TabLayout> _TabLayouts = new List<Google.Android.Material.Tabs.TabLayout>();

        public event Action<Screen> Shown;

        public Screen Current { get; private set; }

        /// <summary>Starts the app; completes when the app start (CustomAppStart) has run.</summary>
        public Task Start()
        {
            Instrumentation.ActivityStarted = intent => Launch(intent);
            Instrumentation.ActivityFinished = Finished;
            FragmentTransaction.FragmentStarted = fragment =>
            {
                if (_Started.Contains(fragment.Activity) && FragmentScreen(fragment) is Screen screen)
                {
                    ShowScreen(screen);
                }
            };
            DialogFragment.Dismissed = fragment =>
            {
                if (_Started.Contains(fragment.Activity))
                {
                    ShowFront(fragment.Activity);
                }
            };
            Google.Android.Material.Tabs.TabLayout.TabsSetUp = tabs =>
            {
                lock (_TabLayouts)
                {
                    _TabLayouts.Remove(tabs);
                    _TabLayouts.Add(tabs);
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
            ShowFront(activity);
        }

        /// <summary>Shows what the activity has in front: its view model, or its last fragment's (an open dialog, a tab).</summary>
        private void ShowFront(Activity activity)
        {
            Front(activity).ForEach(ShowScreen);
        }

        /// <summary>What the activity shows, from back to front: its view model, its last fragment's, then that fragment's own child fragments' (e.g. a tab's pages).</summary>
        private static List<Screen> Front(Activity activity)
        {
            var screens = new List<Screen>();
            if (activity is MvxActivity mvx && !(activity is MvxSplashScreenActivity))
            {
                screens.Add(new Screen(activity.GetType().Name, mvx.ViewModel));
            }
            var fragment = (activity as FragmentActivity)?.SupportFragmentManager.Fragments.LastOrDefault(f => FragmentScreen(f) != null);
            while (fragment != null)
            {
                screens.Add(FragmentScreen(fragment));
                fragment = fragment.ChildFragmentManager.Fragments.LastOrDefault(f => FragmentScreen(f) != null);
            }
            return screens;
        }

        /// <summary>The view models of the activity in front, from front to back (each has its buttons on screen).</summary>
        public IEnumerable<IMvxViewModel> InFront()
        {
            Activity top;
            lock (_Stack)
            {
                top = _Stack.LastOrDefault();
            }
            return top == null ? Enumerable.Empty<IMvxViewModel>() : Front(top).Select(s => s.ViewModel).Reverse();
        }

        /// <summary>Android's Back: an open dialog is cancelled; else the activity in front handles it (OnBackPressed).</summary>
        public void Back()
        {
            Activity top;
            lock (_Stack)
            {
                top = _Stack.LastOrDefault() ?? throw new InvalidOperationException("no activity");
            }
            var dialog = (top as FragmentActivity)?.SupportFragmentManager.Fragments.OfType<DialogFragment>().LastOrDefault();
            if (dialog != null)
            {
                dialog.Dismiss();
            }
            else
            {
                top.OnBackPressed();
            }
        }

        /// <summary>Opens (or closes) the drawer of HomeView in front: shows the view model its menu is bound to (HomeViewModel.MenuViewModel), or again what the activity shows.</summary>
        public void Drawer(bool open)
        {
            var home = _Stack.LastOrDefault() as Renvevik.App.Droid.Views.HomeView ?? throw new InvalidOperationException("no drawer here");
            if (open)
            {
                ShowScreen(new Screen(DrawerName, home.ViewModel.MenuViewModel));
            }
            else
            {
                ShowFront(home);
            }
        }

        public const string DrawerName = "HomeView's drawer";

        /// <summary>Taps the tab of this title (e.g. a finance tab's BUDGET) of the tab layout set up last that has one.</summary>
        public void SelectTab(string title)
        {
            Google.Android.Material.Tabs.TabLayout.Tab tab;
            lock (_TabLayouts)
            {
                tab = _TabLayouts.AsEnumerable().Reverse()
                    .Select(tabs => Enumerable.Range(0, tabs.TabCount).Select(tabs.GetTabAt).FirstOrDefault(t => string.Equals(t.Text, title, StringComparison.OrdinalIgnoreCase)))
                    .FirstOrDefault(t => t != null);
            }
            (tab ?? throw new InvalidOperationException("no tab " + title)).Select();
        }

        /// <summary>What a fragment shows: a dialog fragment (of any activity) its view model; a fragment of an activity that hosts the presenter's views (IFragmentHost, e.g. HomeView's tabs) or of FormsActivity a Forms page with its view model, or a view with its view model.</summary>
        private static Screen FragmentScreen(Fragment fragment)
        {
            if (fragment is MvxDialogFragment dialog)
            {
                return new Screen(fragment.GetType().Name, dialog.ViewModel);
            }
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
