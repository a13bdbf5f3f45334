/*
 * Shows a task project as two pager tabs, pending and completed, each a TasksTabView whose view
 * model request carries its status and project id. This fragment owns the options menu: the filter
 * item toggles the filter panel flag on the current tab's view model, and the add item goes to
 * this fragment's own view model. Tabs call back into UpdateFilterIcon when their filter changes.
 * OnCreateView sets up the pager and header before OnCreateOptionsMenu reads them, and the menu
 * reference is only kept once OnCreateOptionsMenu has run.
 */
using Acr.UserDialogs;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Tabs;
using Java.Lang;
using Microcharts;
using Microcharts.Droid;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.ViewModels;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Platforms.Android.Views.Base;
using Xamarin.Essentials;
using AlertDialog = Android.App.AlertDialog;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Renvevik.App.Droid.Views
{
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.content_frame, true, AddToBackStack = true)]
    [Register("renvevik.app.droid.views.TasksView")]
    public class TasksView : BaseFragment<TasksViewModel>
    {
        private Toolbar toolbar;
        private StyledTextView title;
        private IMenu menu;
        /// <summary>
        /// Cached in OnCreateView and used only to resolve the tint colour resource in
        /// UpdateFilterIcon.
        /// </summary>
        private Context context;
        private CustomViewPager viewPager;
        private StyledTextView txtHeader;
        /// <summary>
        /// The last fallback for the tabs' project id, used only when the view model has neither
        /// ProjectID nor ProjectClientID.
        /// </summary>
        private string projectID;

        protected override int FragmentId => Resource.Layout.TasksView;

        public TasksView() { }

        /// <summary>
        /// Lets the caller pass a project id for the tabs when the view model carries none.
        /// </summary>
        public TasksView(string projectID)
        {
            this.projectID = projectID;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            context = this.Context;
            HasOptionsMenu = true;

            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // Both tabs use the same fragment type and differ only in the Status parameter. The
            // project id comes from the view model's ProjectID, then ProjectClientID, then the
            // constructor argument.
            List<MvxViewPagerFragmentInfo> fragList = new List<MvxViewPagerFragmentInfo>
            {
                new MvxViewPagerFragmentInfo("PENDING", 
                "PendingTasks",
                typeof(TasksTabView),
                new MvxViewModelRequest<TasksTabViewModel>(new MvxBundle(new Dictionary<string, string>()
                {                    
                    {"Status", Core.Common.Enums.TaskStatus.Pending.ToString() },
                    {"ProjectID", ViewModel?.ProjectID ?? ViewModel?.ProjectClientID ?? projectID }
                }), null)),
                new MvxViewPagerFragmentInfo("COMPLETED", 
                "CompletedTasks",
                typeof(TasksTabView),
                new MvxViewModelRequest<TasksTabViewModel>(new MvxBundle(new Dictionary<string, string>()
                {                    
                    {"Status", Core.Common.Enums.TaskStatus.Completed.ToString()},
                    {"ProjectID", ViewModel?.ProjectID ?? ViewModel?.ProjectClientID ?? projectID }
                }), null))
            };

            txtHeader = view.FindViewById<StyledTextView>(Resource.Id.textview_header);
            viewPager = view.FindViewById<CustomViewPager>(Resource.Id.container);

            // The adapter uses ChildFragmentManager, so the tab fragments are children of this
            // one. This is why a tab can cast ParentFragment to TasksView, and why
            // GetViewPagerViewModel searches ChildFragmentManager.
            MvxViewPagerFragmentAdapter viewPagerAdapter = new MvxViewPagerFragmentAdapter
                (base.Activity, base.ChildFragmentManager, fragList);
            viewPager.Adapter = viewPagerAdapter;

            var tabs = view.FindViewById<TabLayout>(Resource.Id.tabs);

            // This creates the tabs from the pager's pages, so it must run before the loop below
            // reads TabCount.
            tabs.SetupWithViewPager(viewPager);

            tabs.TabSelected += (sender, e) =>
            {
                var textView = e.Tab.CustomView.FindViewById<StyledTextView>(Resource.Id.textTab);
                textView.SetTextColor(tabs.TabTextColors);
                textView.SetTypeface(textView.Typeface, TypefaceStyle.Bold);
                // Keeps the pager in step with the selected tab.
                viewPager.CurrentItem = e.Tab.Position;
            };
                      
            tabs.TabUnselected += (sender, e) =>
            {
                var textView = e.Tab.CustomView.FindViewById<StyledTextView>(Resource.Id.textTab);
                textView.SetTextColor(tabs.TabTextColors);
                // The typeface is rebuilt as Normal because setting the style on a bold typeface
                // alone would keep it bold.
                textView.SetTypeface(Typeface.Create(textView.Typeface, TypefaceStyle.Normal), TypefaceStyle.Normal);
            };

            for (int i = 0; i < tabs.TabCount; i ++)
            {
                // Custom tab views replace the default ones so the selection handlers can restyle
                // the text.
                tabs.GetTabAt(i).SetCustomView(viewPagerAdapter.GetTabView(i, tabs.SelectedTabPosition, tabs.TabTextColors));
            }

            ((HomeView)ParentActivity).SetFragmentLoaded();
            
            return view;
        }

        public void UpdateFilterIcon(bool? defaultFilterSelected)
        {
            // Until OnCreateOptionsMenu has stored the menu, a call from a tab does nothing. The
            // icon state is then set when the menu is created.
            if (menu != null)
            {
                var filterItem = menu.FindItem(Resource.Id.TaskFilter);
                if(filterItem != null)
                {
                    // A null value or the default filter shows the icon untinted; only a
                    // non-default filter is tinted.
                    if(defaultFilterSelected == null || defaultFilterSelected == true)
                    {
                        filterItem.Icon.ClearColorFilter();
                    }
                    else
                    {
                        // Multiply scales each icon pixel by the tint, so white areas take the
                        // light blue colour and transparent areas stay transparent.
                        int tintColor = ContextCompat.GetColor(context, Resource.Color.light_blue);
                        filterItem.Icon.SetColorFilter(new Android.Graphics.Color(tintColor), PorterDuff.Mode.Multiply);
                    }
                }
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Kept so that UpdateFilterIcon can reach the filter item later, when a tab reports a
            // change.
            this.menu = menu;

            // The current page's fragment may not exist yet. In that case the view model is null,
            // the icon stays untinted and the header text is set to null.
            var fragment = GetViewPagerViewModel();
            UpdateFilterIcon(fragment?.DefaultFilterSelected);

            txtHeader.Text = fragment?.HeaderText;
        }

        private TasksTabViewModel GetViewPagerViewModel()
        {
            MvxViewPagerFragmentAdapter adapter = (MvxViewPagerFragmentAdapter)viewPager.Adapter;
            // Child fragments are found by the tag from the adapter's fragment info at the current
            // page. This returns null if that page's fragment has not been created yet.
            var fragmentInfo = adapter.FragmentsInfo.ToList()[viewPager.CurrentItem];

            // Fragments may be null before any child has been added, and FirstOrDefault returns
            // null when no tag matches. Either way the method returns null.
            var fragment = base.ChildFragmentManager.Fragments?
                .Where(f => f.Tag == fragmentInfo.Tag).FirstOrDefault();


            // The as-cast yields null, not an exception, if the tagged fragment is some other
            // type.
            return (fragment as TasksTabView)?.ViewModel;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var itemID = item.ItemId;
         
            if(itemID == Resource.Id.TaskFilter)
            {
                // Only the tab showing now is affected. The other tab keeps its own filter
                // visibility.
                var filterVisibleFragment = GetViewPagerViewModel();

                // Flipping the view model's flag is all this fragment does to show or hide the
                // panel. The state lives in the tab's view model.
                filterVisibleFragment.FilterVisible = !filterVisibleFragment.FilterVisible;

                // The tint follows panel visibility only while the default filter is active.
                // Otherwise UpdateFilterIcon's tint is left as it is.
                if (filterVisibleFragment.DefaultFilterSelected)
                {
                    if (filterVisibleFragment.FilterVisible)
                    {
                        // For example, opening the panel under the default filter greys the icon,
                        // and closing it clears the tint again.
                        item.Icon.SetColorFilter(Android.Graphics.Color.LightGray, PorterDuff.Mode.Multiply);
                    }
                    else
                    {
                        item.Icon.ClearColorFilter();
                    }
                }                             
            }
            else if(itemID == Resource.Id.TaskAdd)
            {
                // The command is run with a null parameter.
                ViewModel.ShowAddTaskCommand.Execute(null);
            }

            // Both handled items still fall through to the base call, and its result is what is
            // returned.
            return base.OnOptionsItemSelected(item);
        }
             
    }
}
