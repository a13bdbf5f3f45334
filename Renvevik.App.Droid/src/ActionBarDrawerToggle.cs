/*
 * Extends the AppCompat drawer toggle so the host activity's support action bar title switches
 * between two string resources as the drawer opens and closes. The constructor passes the same
 * resource ids to the base toggle and keeps them, with the activity, for the open and close
 * callbacks. The slide callback only defers to the base behaviour.
 */
using AndroidX.AppCompat.App;
using AndroidX.DrawerLayout.Widget;

using Xamarin.Forms.Platform.Android;

using Android.Views;

namespace Renvevik.App.Droid
{
    public class ActionBarDrawerToggle : AndroidX.AppCompat.App.ActionBarDrawerToggle
    {
        private AppCompatActivity HostActivity;
        private int OpenedResource;
        private int ClosedResource;

        public ActionBarDrawerToggle(AppCompatActivity host, DrawerLayout drawerLayout, int openedResource, int closedResource) : base(host, drawerLayout, openedResource, closedResource)
        {
            HostActivity = host;
            OpenedResource = openedResource;
            ClosedResource = closedResource;
        }

        public override void OnDrawerOpened(View drawerView)
        {
            base.OnDrawerOpened(drawerView);
            HostActivity.SupportActionBar.SetTitle(OpenedResource);
        }

        public override void OnDrawerClosed(View drawerView)
        {
            base.OnDrawerClosed(drawerView);
            HostActivity.SupportActionBar.SetTitle(ClosedResource);
        }

        public override void OnDrawerSlide(View drawerView, float slideOffset)
        {
            base.OnDrawerSlide(drawerView, slideOffset);
        }
    }
}
