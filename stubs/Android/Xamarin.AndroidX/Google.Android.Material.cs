// Stands in for Xamarin.Google.Android.Material (Android is not on this machine): the tab layout the head's pagers use; it holds a tab per pager page, a tapped tab (Select) shows its page, and a page turned to (or the pages changed) selects its tab.
using System;
using System.Collections.Generic;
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

        private readonly List<Tab> _Tabs = new List<Tab>();
        private AndroidX.ViewPager.Widget.ViewPager _Pager;

        /// <summary>The host's hook: tabs were made from a pager's pages, so a user can tap one.</summary>
        public static Action<TabLayout> TabsSetUp { get; set; }

        public int TabCount => _Tabs.Count;
        public int SelectedTabPosition { get; private set; } = -1;
        public int TabMode { get; set; }
        public ColorStateList TabTextColors { get; set; }

        /// <summary>A tab per page of the pager, titled as the page; the pager's page is selected, and a page the pager turns to selects its tab.</summary>
        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager)
        {
            if (_Pager != viewPager)
            {
                viewPager.PageSelected += (sender, e) =>
                {
                    if (SelectedTabPosition != e.Position)
                    {
                        GetTabAt(e.Position)?.Select();
                    }
                };
                // Changed pages: the tabs are made again and the pager's page's tab selected anew.
                viewPager.DataSetChanged = () =>
                {
                    SetupWithViewPager(viewPager);
                    SelectedTabPosition = -1;
                    GetTabAt(viewPager.CurrentItem)?.Select();
                };
            }
            _Pager = viewPager;
            _Tabs.Clear();
            for (var i = 0; i < (viewPager.Adapter?.Count ?? 0); i++)
            {
                _Tabs.Add(new Tab { Layout = this, Position = i, Text = viewPager.Adapter.GetPageTitle(i) });
            }
            SelectedTabPosition = _Tabs.Count > 0 ? viewPager.CurrentItem : -1;
            TabsSetUp?.Invoke(this);
        }

        public Tab GetTabAt(int index) => index >= 0 && index < _Tabs.Count ? _Tabs[index] : null;

        public void RemoveAllTabs()
        {
            _Tabs.Clear();
            SelectedTabPosition = -1;
        }

        public class Tab : Java.Lang.Object
        {
            internal TabLayout Layout { get; set; }
            public View CustomView { get; private set; }
            public int Position { get; set; }
            public string Text { get; internal set; }

            /// <summary>A tap on the tab: the pager shows its page and the listeners hear of it, as with a linked pager.</summary>
            public void Select()
            {
                var previous = Layout.GetTabAt(Layout.SelectedTabPosition);
                if (previous == this)
                {
                    Layout.TabReselected?.Invoke(Layout, new TabReselectedEventArgs { Tab = this });
                    return;
                }
                Layout.SelectedTabPosition = Position;
                if (previous != null)
                {
                    Layout.TabUnselected?.Invoke(Layout, new TabUnselectedEventArgs { Tab = previous });
                }
                if (Layout._Pager != null)
                {
                    Layout._Pager.CurrentItem = Position;
                }
                Layout.TabSelected?.Invoke(Layout, new TabSelectedEventArgs { Tab = this });
            }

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
