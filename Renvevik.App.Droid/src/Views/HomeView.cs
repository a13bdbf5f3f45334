/*
 * Hosts the home screen: a navigation drawer, a toolbar with a centred title, and a tab strip
 * bound to a view pager whose pages are MvvmCross fragments, one per top-level section. Each
 * page's request carries its HomeTabFragment descriptor as JSON under TAB_FRAGMENT_KEY, and the
 * tab handlers, options menu, back handling and Show deserialize it to find icons, menu resources
 * and the tab's root page. A tab can show a child page instead of its root by replacing its entry
 * in the adapter's FragmentsInfo and calling RefreshViewPager; reselecting the tab or pressing
 * back can put the root page back. fragmentBackStack records visited tab positions for
 * OnBackPressed, and OnCreate must have built the pager before Show, the menu or back handling use
 * it.
 */
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Java.Lang.Reflect;
using MvvmCross.Commands;
using MvvmCross.Core.Parse;
using MvvmCross.Core.Parse.StringDictionary;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Pages;
using Renvevik.App.Core.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Plugin.FacebookClient;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;


namespace Renvevik.App.Droid.Views
{

    /// <summary>
    /// Orientation, screen size and keyboard changes do not recreate the activity;
    /// OnConfigurationChanged recomputes tab widths instead.
    /// </summary>
    [Activity(Label = "Home",  ConfigurationChanges =     ConfigChanges.Orientation
                                                        | ConfigChanges.ScreenSize
                                                        | ConfigChanges.KeyboardHidden)]
    public class HomeView : MvxActivity<HomeViewModel>, IFragmentHost
    {
        private Toolbar toolbar;
        private ActionBarDrawerToggle DrawerToggle;
        private DrawerLayout DrawerLayout;
        private CustomViewPager viewPager;
        /// <summary>
        /// Tab positions in visit order, with the current tab on top; pushed by the TabSelected
        /// handler and popped in pairs by OnBackPressed.
        /// </summary>
        private Stack<int> fragmentBackStack;

        /// <summary>
        /// Exposes the typed view model under another name; it returns the same instance as
        /// ViewModel.
        /// </summary>
        public HomeViewModel TabViewModel => ViewModel;
        public const string TAB_FRAGMENT_KEY = "TabFragment";
        /// <summary>
        /// Tab descriptors in tab order; index i here matches pager position i and
        /// FragmentsInfo[i], which the loops in OnCreate, Show and ConfigureTabSize rely on.
        /// </summary>
        HomeTabFragment[] _TabFragments;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // An InitialTab presentation value in the MvvmCross launch data picks the starting
                // page; it is matched later against view model type short names, not tab titles.
                Bundle bundle = Intent.Extras;
                string initialTab = null;
                if (bundle?.GetString("MvxLaunchData") is string mvxLaunchData)
                {
                    MvxViewModelRequest request = new MvxViewModelRequestCustomTextSerializer().DeserializeObject<MvxViewModelRequest>(mvxLaunchData);
                    if (request != null && request.PresentationValues != null && request.PresentationValues.ContainsKey("InitialTab"))
                    {
                        initialTab = request.PresentationValues["InitialTab"];
                    }
                }

                // The layout must be inflated before any FindViewById call below, or they return
                // null.
                SetContentView(Resource.Layout.page_home);

                fragmentBackStack = new Stack<int>();

                toolbar = FindViewById<Toolbar>(Resource.Id.mainToolbar);
                DrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
                // The toggle turns the toolbar's home button into the drawer control; SyncState
                // after SetSupportActionBar makes the icon match the drawer's current open or
                // closed state.
                DrawerToggle = new ActionBarDrawerToggle(this, DrawerLayout, Resource.String.Hello, Resource.String.close);
                DrawerLayout.AddDrawerListener(DrawerToggle);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowTitleEnabled(false);
                DrawerToggle.SyncState();

                // Resize menu text to fit devices.
                if (Resources.DisplayMetrics.HeightPixels <= 600)
                {
                    // On screens at most 600 px tall, each menu row gets size 16 text as it is
                    // added, so rows created later by the list are shrunk too.
                    FindViewById<MvxListView>(Resource.Id.menu_list).ChildViewAdded += (sender, e) =>
                    {
                        // Reduce text size for all small items.
                        e.Child.FindViewById<StyledTextView>(Resource.Id.menu_text).TextSize = 16;
                    };
                }


                // Initialize the tab fragments.
                _TabFragments = new HomeTabFragment[]
                {
                    new HomeTabFragment("Home", typeof(DashboardPage), typeof(DashboardViewModel), Resource.Drawable.tab_home_active, Resource.Drawable.tab_home, Resource.Menu.menu_dashboard),
                    new HomeTabFragment("Projects", typeof(ProjectsPage), typeof(ProjectsViewModel), Resource.Drawable.tab_project_active, Resource.Drawable.tab_project, Resource.Menu.menu_projects, new List<HomeTabChildFragment> { new HomeTabChildFragment(typeof(TasksView), typeof(TasksViewModel), "Tasks", Resource.Menu.menu_tasks) } ),
                    new HomeTabFragment("Goals", typeof(GoalsView), typeof(GoalsViewModel), Resource.Drawable.tab_goal_active, Resource.Drawable.tab_goal, Resource.Menu.menu_goals),
                    new HomeTabFragment("Schedule", typeof(ScheduleView), typeof(ScheduleViewModel), Resource.Drawable.tab_schedule_active, Resource.Drawable.tab_schedule, Resource.Menu.menu_schedule),
                    new HomeTabFragment("The Vault", typeof(VaultView), typeof(VaultViewModel), Resource.Drawable.tab_vault_active, Resource.Drawable.tab_vault, Resource.Menu.menu_vault),
                    new HomeTabFragment("Social", typeof(SocialPage), typeof(SocialViewModel), Resource.Drawable.tab_social_active, Resource.Drawable.tab_social, null, new List<HomeTabChildFragment> { new HomeTabChildFragment(typeof(SocialInsightsPage), typeof(SocialInsightsViewModel), "SocialInsights", null) }),
                    new HomeTabFragment("Finances", typeof(FinanceView), typeof(FinanceViewModel), Resource.Drawable.tab_finance_active, Resource.Drawable.tab_finance, Resource.Menu.menu_finances),
                };

                // Generate an mx view pager adapter with all the fragments.
                var fragments = new List<MvxViewPagerFragmentInfo>(_TabFragments.Select(t => new MvxViewPagerFragmentInfo(t.TabTitle, t.TabTitle, t.FragmentType, new MvxViewModelRequest(t.ViewModelType, null, new MvxBundle(new Dictionary<string, string> { { TAB_FRAGMENT_KEY, JsonConvert.SerializeObject (t) } })))));

                // Each entry in fragments carries its descriptor JSON; the handlers below read
                // descriptors from this list by tab position.
                viewPager = FindViewById<CustomViewPager>(Resource.Id.viewpager);
                // Pages are created through SupportFragmentManager from the request in each
                // fragment info, so replacing an entry in FragmentsInfo changes which page that
                // position shows.
                var pagerAdapter = new MvxViewPagerFragmentAdapter(this, SupportFragmentManager, fragments);
                viewPager.Adapter = pagerAdapter;

                //Modify the action bar title with the artist name.
                SupportActionBar.SetDisplayShowCustomEnabled(true);
                // The custom title view replaces the default title, which was hidden above with
                // SetDisplayShowTitleEnabled(false).
                SupportActionBar.SetCustomView(Resource.Layout.view_action_bar_title);

                View mCustomView = SupportActionBar.CustomView;
                var textView = mCustomView.FindViewById<StyledTextView>(Resource.Id.titleTv);
                textView.Text = ViewModel.ArtistName;
                // Measure with unspecified specs gives the text's natural width in MeasuredWidth.
                textView.Measure(0, 0); //to get width of title text
                toolbar.SetContentInsetsAbsolute(0, 0);
                int widthPixels = Resources.DisplayMetrics.WidthPixels;
                // Left padding that centres the text on the screen, then shifted back by the inset
                // reserved beside the navigation icon; e.g. screen 1080 px, measured width 300,
                // padding 0 gives 390, and an inset of 72 leaves 318.
                int ltwidth = (widthPixels - (textView.MeasuredWidth - textView.PaddingLeft)) / 2;
                ltwidth -= toolbar.ContentInsetStartWithNavigation;
                textView.SetPadding(ltwidth, 0, 0, 0);

                var tabLayout = FindViewById<TabLayout>(Resource.Id.tabs);
                // SetupWithViewPager creates one tab per adapter page from its title and keeps tab
                // and page selection in step; tab widths are then sized to the screen.
                tabLayout.SetupWithViewPager(viewPager);
                ConfigureTabSize();

                // Makes sure the tab has its custom view, shows the active icon from the
                // descriptor, and moves the pager; on the first selection the stack is empty, so
                // the previous position goes in first and back can return to it, e.g. start on 0,
                // pick 2 gives [0,2], pick 4 gives [0,2,4].
                tabLayout.TabSelected += (sender, e) =>
                {
                    var currentPos = viewPager.CurrentItem;
                    var position = e.Tab.Position;
                    var tab = e.Tab.CustomView ?? tabLayout.GetTabAt(position).SetCustomView(pagerAdapter.GetTabViewImage(position, position)).CustomView;
                    var tabImageView = tab.FindViewById<ImageView>(Resource.Id.tabIcon);

                    var fragment = JsonConvert.DeserializeObject<HomeTabFragment>(fragments[position].Request.PresentationValues[TAB_FRAGMENT_KEY]);
                    tabImageView.SetImageResource(fragment.TabIconSelected);

                    viewPager.CurrentItem = position;

                    if (!fragmentBackStack.Any())
                    {
                        fragmentBackStack.Push(currentPos);
                    }
                    fragmentBackStack.Push(position);
                };

                // Shows the descriptor's inactive icon, creating the custom view first if the tab
                // has none.
                tabLayout.TabUnselected += (sender, e) =>
                {
                    var position = e.Tab.Position;
                    var selected = tabLayout.SelectedTabPosition;
                    var tab = e.Tab.CustomView ?? tabLayout.GetTabAt(position).SetCustomView(pagerAdapter.GetTabViewImage(position, selected)).CustomView;
                    var imageView = tab.FindViewById<ImageView>(Resource.Id.tabIcon);
                    var fragment = JsonConvert.DeserializeObject<HomeTabFragment>(fragments[position].Request.PresentationValues[TAB_FRAGMENT_KEY]);
                    imageView.SetImageResource(fragment.TabIconUnselected);
                };

                // Reselecting a tab compares the page type stored in fragments at that position
                // with the descriptor's root type; when they differ the root entry is rebuilt and
                // the tabs are recreated, and RefreshViewPager then gives the new tabs their
                // custom views.
                tabLayout.TabReselected += (sender, e) =>
                {
                    var fragmentInfo = fragments[e.Tab.Position];
                    var currentInfo = JsonConvert.DeserializeObject<HomeTabFragment>(fragmentInfo.Request.PresentationValues[TAB_FRAGMENT_KEY]);
                    // Clear current fragments first if tab are swapped
                    if (fragmentInfo.FragmentType != currentInfo.FragmentType)
                    {
                        pagerAdapter.FragmentsInfo[e.Tab.Position] = new MvxViewPagerFragmentInfo(currentInfo.TabTitle, currentInfo.TabTitle, currentInfo.FragmentType, new MvxViewModelRequest(currentInfo.ViewModelType, null, new MvxBundle(new Dictionary<string, string> { { TAB_FRAGMENT_KEY, JsonConvert.SerializeObject(currentInfo) } })));
                        tabLayout.RemoveAllTabs();
                        tabLayout.SetupWithViewPager(viewPager);
                        RefreshViewPager();
                    }
                };

                // Gives every tab its custom icon view, passing the selected position alongside
                // each index.
                for (int i = 0; i < tabLayout.TabCount; i++)
                {
                    tabLayout.GetTabAt(i).SetCustomView(pagerAdapter.GetTabViewImage(i, tabLayout.SelectedTabPosition));
                }

                // A launch-time InitialTab first matches a tab's root view model; otherwise the
                // first tab with a child of that view model name has its entry replaced by the
                // child page, keeping the tab title, and that tab is shown.
                if (!string.IsNullOrWhiteSpace(initialTab))
                {
                    var tabIndex = fragments.FindIndex(f => f.Request.ViewModelType.Name == initialTab);
                    if (tabIndex > -1)
                    {
                        viewPager.CurrentItem = tabIndex;
                    }
                    else
                    {
                        for (var i = 0; i < _TabFragments.Length; i++)
                        {
                            var childfragment = _TabFragments[i].ChildFragments.Find(f => f.ViewModelType.Name == initialTab);
                            if (childfragment != null)
                            {
                                var result = pagerAdapter.FragmentsInfo[i];
                                var request = new MvxViewModelRequest(childfragment.ViewModelType);
                                // Union drops only identical key and value pairs; if the same key
                                // appears with two different values, ToDictionary throws an
                                // ArgumentException.
                                request.ParameterValues = (request.ParameterValues ?? new Dictionary<string, string>()).Union(result.Request.ParameterValues ?? new Dictionary<string, string>()).ToDictionary(s => s.Key, s => s.Value);
                                request.PresentationValues = (request.ParameterValues ?? new Dictionary<string, string>()).Union(result.Request.PresentationValues ?? new Dictionary<string, string>()).ToDictionary(s => s.Key, s => s.Value);

                                pagerAdapter.FragmentsInfo[i] = new MvxViewPagerFragmentInfo(result.Title, childfragment.Tag, childfragment.FragmentType, request);
                                viewPager.CurrentItem = i;
                                RefreshViewPager();
                                break;
                            }
                        }
                    }
                }
                // To make sure client manager has this instance as the current activity.
                FacebookClientManager.CurrentActivity = this;
            }
            catch (Exception ex)
            {
                // The exception is rethrown with throw, which keeps its original stack trace, so
                // creation still fails.
                if (ex.InnerException != null)
                {
                    var message = ex.InnerException.Message;
                }
                throw;
            }
        }

        /// <summary>
        /// The inflated menu depends on the current page: a root page uses its descriptor's
        /// MenuResource, a child page uses the matching child's MenuResource, and a null resource,
        /// as for Social, adds no items; before OnCreate sets viewPager only the base menu is
        /// built.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (viewPager != null)
            {
                var adapter = (MvxViewPagerFragmentAdapter)viewPager.Adapter;
                var viewPagerFragment = adapter.FragmentsInfo[viewPager.CurrentItem];
                var fragment = JsonConvert.DeserializeObject<HomeTabFragment>(viewPagerFragment.Request.PresentationValues[TAB_FRAGMENT_KEY]);
                var menuResource = fragment.FragmentType == viewPagerFragment.FragmentType ? fragment.MenuResource : fragment.ChildFragments.Find(f => f.FragmentType == viewPagerFragment.FragmentType).MenuResource;

                if (menuResource != null)
                {
                    MenuInflater.Inflate(menuResource.Value, menu);
                }
            }

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Lets the drawer toggle handle a home button tap; its result is ignored and the base
            // handler still runs for every item.
            DrawerToggle.OnOptionsItemSelected(item);
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Re-syncs the toggle after the activity has been restored, so the drawer icon reflects
        /// the restored drawer state.
        /// </summary>
        public override void OnPostCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnPostCreate(savedInstanceState, persistentState);
            DrawerToggle.SyncState();
        }

        /// <summary>
        /// Handles MvvmCross show requests in three ways: a page already showing that view model is
        /// switched to; a child view model replaces its owning tab's page, merging the tab's
        /// current parameters into the request; a root view model whose tab shows a child gets its
        /// root page back. It returns true in every case, even when nothing matched.
        /// </summary>
        public bool Show(MvxViewModelRequest request)
        {
            var adapter = (MvxViewPagerFragmentAdapter)viewPager.Adapter;
            var tabIndex = adapter.FragmentsInfo.ToList().FindIndex(f => f.Request.ViewModelType == request.ViewModelType);

            if (tabIndex >= 0)
            {
                viewPager.CurrentItem = tabIndex;
                return true;
            }
            var swap = false;
            for (var i = 0; i < _TabFragments.Length; i++)
            {
                var childfragment = _TabFragments[i].ChildFragments.Find(f => f.ViewModelType == request.ViewModelType);
                if (childfragment != null)
                {
                    var result = adapter.FragmentsInfo[i];
                    request.ParameterValues = (request.ParameterValues ?? new Dictionary<string, string>()).Union(result.Request.ParameterValues ?? new Dictionary<string, string>()).ToDictionary(s => s.Key, s => s.Value);
                    // The request is reused as the page's request, so the fragment receives the
                    // merged values.
                    request.PresentationValues = (request.ParameterValues ?? new Dictionary<string, string>()).Union(result.Request.PresentationValues ?? new Dictionary<string, string>()).ToDictionary(s => s.Key, s => s.Value);
                    adapter.FragmentsInfo[i] = new MvxViewPagerFragmentInfo(result.Title, childfragment.Tag, childfragment.FragmentType, request);
                    viewPager.CurrentItem = i;
                    RefreshViewPager();
                    swap = true;
                    break;
                }
            }

            // Reached only when no child matched; a root view model that FindIndex missed above
            // means its tab currently shows another page type.
            if (!swap)
            {
                for (var i = 0; i < _TabFragments.Length; i++)
                {
                    var parentfragment = _TabFragments[i];
                    if (parentfragment.ViewModelType == request.ViewModelType)
                    {
                        var current = adapter.FragmentsInfo[i];
                        // Clear current fragments first if tab are swapped
                        if (parentfragment.FragmentType != current.FragmentType)
                        {
                            adapter.FragmentsInfo[i] = new MvxViewPagerFragmentInfo(parentfragment.TabTitle, parentfragment.TabTitle, parentfragment.FragmentType, new MvxViewModelRequest(parentfragment.ViewModelType, null, new MvxBundle(new Dictionary<string, string> { { TAB_FRAGMENT_KEY, JsonConvert.SerializeObject(parentfragment) } })));
                            viewPager.CurrentItem = i;
                            RefreshViewPager();
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Forwards activity results to FacebookClientManager after the base handling.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            //This callback manages the option selection response from fb app/web login.
            FacebookClientManager.OnActivityResult(requestCode, resultCode, data);
        }


        /// <summary>
        /// NotifyDataSetChanged makes the pager rebuild pages from the changed FragmentsInfo; tabs
        /// left without a custom view, such as after RemoveAllTabs, get one, while existing ones
        /// are kept.
        /// </summary>
        private void RefreshViewPager()
        {
            var adapter = (MvxViewPagerFragmentAdapter)viewPager.Adapter;
            adapter.NotifyDataSetChanged();

            var tabLayout = FindViewById<TabLayout>(Resource.Id.tabs);

            for (int i = 0; i < tabLayout.TabCount; i++)
            {
                var tab = tabLayout.GetTabAt(i);
                if (tab.CustomView != null)
                    continue;
                tab.SetCustomView(adapter.GetTabViewImage(i, tabLayout.SelectedTabPosition));
            }
        }

        /// <summary>
        /// Sets TabLayout's Java field requestedTabMaxWidth through reflection, since it has no
        /// public setter here. Below 65 dp per tab the strip scrolls with 65 dp tabs; otherwise
        /// tabs are fixed at an equal share of the screen in pixels, e.g. 360 dp over 7 tabs is
        /// about 51 dp, so it scrolls, while 1600 px over 7 tabs gives 228 px each.
        /// </summary>
        private void ConfigureTabSize()
        {
            var tabLayout = FindViewById<TabLayout>(Resource.Id.tabs);
            int widthPixels = Resources.DisplayMetrics.WidthPixels;
            float widthDp = Utility.DpFromPx(this, widthPixels);

            Field tabLayoutClazz = tabLayout.Class.GetDeclaredField("requestedTabMaxWidth");
            tabLayoutClazz.Accessible = true;

            int tabMaxWidth = 65;
            if (widthDp / _TabFragments.Length < tabMaxWidth)
            {
                tabLayout.TabMode = TabLayout.ModeScrollable;
                tabLayoutClazz.Set(tabLayout, (int)Utility.PxFromDp(this, tabMaxWidth));
                return;
            }
            tabLayout.TabMode = TabLayout.ModeFixed;
            int tabWidth = widthPixels / _TabFragments.Length;
            tabLayoutClazz.Set(tabLayout, tabWidth);
        }

        /// <summary>
        /// The activity is not recreated on rotation, so the new width needs tab sizing to run
        /// again here.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            ConfigureTabSize();
        }

        /// <summary>
        /// Pops the current position and then the previous one. Switching the pager selects that
        /// tab, and TabSelected pushes it again, e.g. [0,2,4] becomes [0] and then [0,2]. Returning
        /// to the same position instead restores the tab's root page if a child is showing, and
        /// with at most one entry the default back action runs.
        /// </summary>
        public override void OnBackPressed()
        {
            if (fragmentBackStack.Count > 1)
            {
                fragmentBackStack.Pop();
                var position = fragmentBackStack.Pop();

                if (viewPager.CurrentItem == position)
                {
                    var adapter = (MvxViewPagerFragmentAdapter)viewPager.Adapter;
                    var fragmentInfo = adapter.FragmentsInfo[position];
                    var currentInfo = JsonConvert.DeserializeObject<HomeTabFragment>(fragmentInfo.Request.PresentationValues[TAB_FRAGMENT_KEY]);
                    // Clear current fragments first if tab are swapped
                    if (fragmentInfo.FragmentType != currentInfo.FragmentType)
                    {
                        adapter.FragmentsInfo[position] = new MvxViewPagerFragmentInfo(currentInfo.TabTitle, currentInfo.TabTitle, currentInfo.FragmentType, new MvxViewModelRequest(currentInfo.ViewModelType, null, new MvxBundle(new Dictionary<string, string> { { TAB_FRAGMENT_KEY, JsonConvert.SerializeObject(currentInfo) } })));
                        RefreshViewPager();
                    }
                }
                else
                {
                    viewPager.CurrentItem = position;
                }
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Hides the progress bar with Gone, which also frees its layout space; nothing in this
        /// class shows it again.
        /// </summary>
        public void SetFragmentLoaded()
        {
            var progress = FindViewById<ProgressBar>(Resource.Id.progress);
            progress.Visibility = ViewStates.Gone;
        }
    }
}
