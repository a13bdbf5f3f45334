// Stands in for Xamarin.Google.Android.Material (Android is not on this machine): the tab layout the head's pagers use; it holds no tabs, as no pager page is created here.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Views;

namespace Google.Android.Material.Tabs
{
    public class TabLayout : ViewGroup
    {
        public const int ModeScrollable = 0;
        public const int ModeFixed = 1;

        public TabLayout(Context context) : base(context)
        {
        }

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;

        public int TabCount => 0;
        public int SelectedTabPosition => -1;
        public int TabMode { get; set; }
        public ColorStateList TabTextColors { get; set; }

        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager)
        {
        }

        public Tab GetTabAt(int index) => null;

        public void RemoveAllTabs()
        {
        }

        public class Tab : Java.Lang.Object
        {
            public View CustomView { get; private set; }
            public int Position { get; set; }

            public Tab SetCustomView(View view)
            {
                CustomView = view;
                return this;
            }
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public Tab Tab { get; set; }
        }

        public class TabUnselectedEventArgs : EventArgs
        {
            public Tab Tab { get; set; }
        }

        public class TabReselectedEventArgs : EventArgs
        {
            public Tab Tab { get; set; }
        }
    }
}

// Imported by the head with nothing used from them.
namespace Google.Android.Material.AppBar { internal static class Placeholder { } }
namespace Google.Android.Material.FloatingActionButton { internal static class Placeholder { } }
namespace Google.Android.Material.Snackbar { internal static class Placeholder { } }
namespace Google.Android.Material.TextField { internal static class Placeholder { } }
