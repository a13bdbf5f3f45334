/*
 * Wraps another fragment and borrows its view, and turns options menu taps into view model
 * commands.
 */
using MvvmCross.ViewModels; using Android.OS; using AndroidX.Fragment.App; using Android.Views; using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Droid.Views
{
    public class FormsFragment : Fragment
    {
        private Fragment _OriginalFragment;
        private IMvxViewModel _ViewModel;

        public FormsFragment()
        {
        }

        /// <summary>
        /// The parameterless constructor leaves both fields null, so OnCreateView falls back to the
        /// base view and menu taps trigger no commands.
        /// </summary>
        public FormsFragment(Fragment fragment, IMvxViewModel viewModel)
        {
            _OriginalFragment = fragment;
            _ViewModel = viewModel;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            ((HomeView)Activity).SetFragmentLoaded();
            if (_OriginalFragment == null)
                return base.OnCreateView(inflater, container, savedInstanceState);
            return _OriginalFragment.OnCreateView(inflater, container, savedInstanceState);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The menu item ids are checked against the wrapped view model's type: the dashboard
            // handles add and profile, the projects screen handles add project, and any other view
            // model ignores them.
            if (_ViewModel is DashboardViewModel model)
            {
                if (item.ItemId == Resource.Id.dashboard_add)
                    model.AddCommand.Execute(null);
                else if (item.ItemId == Resource.Id.dashbord_profile)
                    model.EditProfileCommand.Execute(null);
            }
            else if (_ViewModel is ProjectsViewModel projectsModel)
            {
                if (item.ItemId == Resource.Id.add_project_button)
                    projectsModel.ShowAddProjectCommand.Execute(null);
            }

            // The base result is returned even when a command ran.
            return base.OnOptionsItemSelected(item);
        }
    }
}
