// Stands in for Xamarin.AndroidX (Android is not on this machine): AppCompatActivity, its action bar and fragments; a fragment manager keeps the fragments added to it and runs their creation, then tells the host (FragmentStarted).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Resources Resources => Activity?.Resources;
        public FragmentManager ChildFragmentManager => _ChildFragmentManager ??= new FragmentManager(Activity) { Parent = this };
        public FragmentManager FragmentManager { get; internal set; }
        public Fragment ParentFragment { get; internal set; }
        public bool HasOptionsMenu { get; set; }
        public bool RetainInstance { get; set; }
        public bool UserVisibleHint { get; set; }
        public View View { get; internal set; }
        public string Tag { get; internal set; }

        private FragmentManager _ChildFragmentManager;

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public void RegisterForContextMenu(View view)
        {
        }

        public class SavedState : Java.Lang.Object
        {
        }
    }

    /// <summary>Showing a dialog fragment adds it to the manager; no dialog is drawn.</summary>
    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; } = new Dialog();

        public void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(0, this).Commit();
        }

        public void Dismiss()
        {
            FragmentManager?.Fragments.Remove(this);
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(FragmentActivity activity)
        {
            Activity = activity;
        }

        internal FragmentActivity Activity { get; }

        /// <summary>The fragment whose children this manager holds (null for an activity's own manager).</summary>
        internal Fragment Parent { get; init; }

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

        /// <summary>The host's hook: a fragment was added and its view created.</summary>
        public static Action<Fragment> FragmentStarted { get; set; }

        public int Commit()
        {
            foreach (var fragment in _Added)
            {
                fragment.Activity = _Manager.Activity;
                fragment.FragmentManager = _Manager;
                fragment.ParentFragment = _Manager.Parent;
                _Manager.Fragments.Add(fragment);
                fragment.OnCreate(null);
                fragment.View = fragment.OnCreateView(LayoutInflater.From(_Manager.Activity), null, null);
                fragment.OnActivityCreated(null);
                FragmentStarted?.Invoke(fragment);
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
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportActionBar = new ActionBar(this);
        }
    }

    /// <summary>Keeps the custom view it is given (inflated for a layout id).</summary>
    public class ActionBar : Java.Lang.Object
    {
        private readonly Context _Context;

        internal ActionBar(Context context)
        {
            _Context = context;
        }

        public View CustomView { get; private set; }

        public void SetTitle(int resId)
        {
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
        }

        public void SetDisplayShowTitleEnabled(bool showTitle)
        {
        }

        public void SetDisplayShowCustomEnabled(bool showCustom)
        {
        }

        public void SetCustomView(int resId) => CustomView = LayoutInflater.From(_Context).Inflate(resId, null);
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
        }

        public void SyncState()
        {
        }

        public bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnDrawerOpened(View drawerView)
        {
        }

        public virtual void OnDrawerClosed(View drawerView)
        {
        }

        public virtual void OnDrawerSlide(View drawerView, float slideOffset)
        {
        }
    }

    public class AlertDialog : Android.App.Dialog
    {
        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
            }

            public Builder SetView(View view) => this;

            public Builder SetTitle(string title) => this;

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => this;

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => this;

            public AlertDialog Create() => new AlertDialog();
        }
    }
}
