// Stands in for Xamarin.AndroidX (Android is not on this machine): AppCompatActivity and fragments; a fragment manager keeps the fragments added to it.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public Context Context => Activity;
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(Activity activity)
        {
            Activity = activity;
        }

        internal Activity Activity { get; }

        public IList<Fragment> Fragments { get; } = new List<Fragment>();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
    }

    /// <summary>Commit adds the fragments to the manager; container ids are not kept.</summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _Manager;
        private readonly List<Fragment> _Added = new List<Fragment>();

        internal FragmentTransaction(FragmentManager manager)
        {
            _Manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            _Added.Add(fragment);
            return this;
        }

        public int Commit()
        {
            foreach (var fragment in _Added)
            {
                fragment.Activity = _Manager.Activity;
                _Manager.Fragments.Add(fragment);
            }
            return 0;
        }
    }

    public class FragmentActivity : Activity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager { get; }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
    }
}

// Imported by the head with nothing used from it yet.
namespace AndroidX.ViewPager.Widget { internal static class Placeholder { } }
