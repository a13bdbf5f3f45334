/*
 * Routes MvvmCross navigation on Android between tab hosting, Xamarin.Forms pages shown through
 * FormsActivity, and the default Android presenter. Show tests its cases in a fixed order: tab
 * view models go to the current fragment host or else open the home view model on that tab;
 * notification-sourced requests open home first; a Logout action restarts with a cleared task;
 * view models mapped to Forms pages are serialized into an intent for FormsActivity.
 * GetFormsFragment builds the Forms page for such a request and binds its view model.
 * _cachedFormsViewModels is shared by both paths and emptied on logout.
 */
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Renvevik.App.Core.Pages;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid.Views;
using MvvmCross;
using MvvmCross.Core.Parse.StringDictionary;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Renvevik.App.Droid
{
    public class CustomPresenter : MvxAndroidViewPresenter, ICustomPresenter, IFormsViewPresenter
    {       
        /// <summary>
        /// Show tests this set before anything else and returns in both branches, so a type in both
        /// sets (Dashboard, Projects, Social, SocialInsights) is never sent to FormsActivity by
        /// Show.
        /// </summary>
        private HashSet<Type> _tabViewModelTypes = new HashSet<Type>();
        /// <summary>
        /// Maps a view model type to the ContentPage type built for it; IsFormsView is a key lookup
        /// here, and GetFormsFragment creates the page through its parameterless constructor.
        /// </summary>
        private Dictionary<Type, Type> _formsPages = new Dictionary<Type, Type>();
        /// <summary>
        /// Holds one view model per type; a later request of the same type overwrites the entry,
        /// and logout clears all of them.
        /// </summary>
        private Dictionary<Type, IMvxViewModel> _cachedFormsViewModels = new Dictionary<Type, IMvxViewModel>();

        public CustomPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
            _tabViewModelTypes.Add(typeof(DashboardViewModel));
            _tabViewModelTypes.Add(typeof(ProjectsViewModel));
            _tabViewModelTypes.Add(typeof(GoalsViewModel));
            _tabViewModelTypes.Add(typeof(VaultViewModel));
            _tabViewModelTypes.Add(typeof(ScheduleViewModel));
            _tabViewModelTypes.Add(typeof(FinanceViewModel));
            _tabViewModelTypes.Add(typeof(SocialViewModel));
            _tabViewModelTypes.Add(typeof(TasksViewModel));
            _tabViewModelTypes.Add(typeof(SocialInsightsViewModel));

            // Add throws on a duplicate key, so each view model type can map to only one page;
            // types not listed go to the base presenter.
            _formsPages.Add(typeof(DashboardViewModel), typeof(DashboardPage));
            _formsPages.Add(typeof(ProjectsViewModel), typeof(ProjectsPage));
            _formsPages.Add(typeof(SocialViewModel), typeof(SocialPage));
            _formsPages.Add(typeof(SocialInsightsViewModel), typeof(SocialInsightsPage));
            _formsPages.Add(typeof(AddGoalViewModel), typeof(AddGoalPage));
            _formsPages.Add(typeof(DeleteAccountViewModel), typeof(DeleteAccountPage));
        }

        public override async Task<bool> Show(MvxViewModelRequest request)
        {
            // Handle TabView destinations
            if (_tabViewModelTypes.Contains(request.ViewModelType))
            {
                // The tab is switched in place only if the current activity is a fragment host and
                // its Show accepts the request; otherwise the request is rewritten below.
                var container = this.CurrentActivity as IFragmentHost;
                if (container != null && container.Show(request))
                {
                    return true;
                }
                else
                {
                    // The rewrite keeps only the tab's type name, so a ProjectsViewModel request
                    // becomes a default HomeViewModel request with InitialTab =
                    // "ProjectsViewModel", and the original request's parameters are dropped.
                    var newRequest = MvxViewModelRequest<HomeViewModel>.GetDefaultRequest();
                    newRequest.PresentationValues = new Dictionary<string, string>();
                    newRequest.PresentationValues.Add("InitialTab", request.ViewModelType.Name);
                    newRequest.ViewModelType = typeof(HomeViewModel);

                    return await base.Show(newRequest);
                }
            }
            else if (request.PresentationValues != null 
                && request.PresentationValues.ContainsKey("Source") 
                && request.PresentationValues["Source"] == "Notification" 
                && request.ViewModelType != typeof(HomeViewModel))
            {
                // Edge Case: When the app is closed, and there is a new notification
                // we need to first open the HomeViewModel from the splash screen as its default
                // then when the user clicks the notification, the meaningful View is opened.
                // BaseViewModel has checks to ignore multiple notifications from being simultaneously processed.
                await base.Show(MvxViewModelRequest<HomeViewModel>.GetDefaultRequest());
                // The home request is awaited first, so the notification's target opens on top of
                // it.
                return await base.Show(request);
            }
            else if (request.PresentationValues != null 
                && request.PresentationValues.ContainsKey("Action")
                && request.PresentationValues["Action"] == "Logout")
            {
                var intent = CreateIntentForRequest(request);
                // ClearTask with NewTask drops the existing back stack, so back cannot return to
                // screens from before logout.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.ClearTask);
                // Nor may the next user's pages reuse this user's view models.
                _cachedFormsViewModels.Clear();
                CurrentActivity.StartActivity(intent);
                return true;
            }

            // Any exception from either route below, including from the base presenter, is caught
            // and answered by showing a default HomeViewModel request.
            try
            {
                // An intent extra carries text, so the request is serialized under "FormsRequest";
                // an instance request's live view model is stored in the cache by type so it can
                // be found again.
                if (IsFormsView(request.ViewModelType))
                {
                    var intent = new Intent(CurrentActivity, typeof(FormsActivity));
                    var serializedRequestJson = new MvxViewModelRequestCustomTextSerializer().SerializeObject(request);
                    intent.PutExtra("FormsRequest", serializedRequestJson);

                    // save VM for cases like DashboardViewModel where user might backnav and we won't be able to load the viewmodel
                    if (request is MvxViewModelInstanceRequest)
                    {
                        // Keyed by type only, so showing two instances of the same view model type
                        // keeps just the later one.
                        _cachedFormsViewModels[request.ViewModelType] = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
                    }

                    CurrentActivity.StartActivity(intent);
                    return true;
                }
                else
                {
                    return await base.Show(request);
                }
            }
            catch(Exception ex)
            {
                // might have failed due to the app closing
                return await base.Show(MvxViewModelRequest<HomeViewModel>.GetDefaultRequest());                
            }
        }

        /// <summary>
        /// A Forms-mapped view model is closed by finishing whichever activity is current; its
        /// cache entry is kept, so a later rebuild of that type can reuse it.
        /// </summary>
        public override async Task<bool> Close(IMvxViewModel viewModel)
        {
            bool closeResult = false;
            if (IsFormsView(viewModel.GetType()))
            {
                CurrentActivity.Finish();
                closeResult = true;
            }
            else
            {
                closeResult = await base.Close(viewModel);
            }

            return closeResult;
        }

        #region FormsView

        public bool IsFormsView(Type viewModelType)
        {
            return _formsPages.ContainsKey(viewModelType);
        }

        /// <summary>
        /// Returns the page wrapped as a support fragment with the view model bound to it; the
        /// request's type must be a key of _formsPages, or the lookup throws KeyNotFoundException.
        /// </summary>
        public (AndroidX.Fragment.App.Fragment, IMvxViewModel) GetFormsFragment(MvxViewModelRequest request)
        {
            // Create new instance of Xamarin.Forms view object
            if (!Xamarin.Forms.Forms.IsInitialized)
            {
                Xamarin.Forms.Internals.Registrar.Registered.Register(typeof(CheckBox), typeof(Xamarin.Forms.Platform.Android.CheckBoxRenderer));
                
                Forms.Init(CurrentActivity, null);
                
                Xamarin.Forms.Application.Current = new FormsApp();
            }

            var xfView = (ContentPage)Activator.CreateInstance(_formsPages[request.ViewModelType]);
            xfView.Parent = Xamarin.Forms.Application.Current;

            IMvxViewModel viewModel = null;

            // The view model comes from the request's instance, else the cached one for the type,
            // else a fresh load that is then cached; a reused one is initialized again only when
            // InitializeTask is null or WaitingForActivation, so any other status leaves it as is.
            if (request is MvxViewModelInstanceRequest || _cachedFormsViewModels.ContainsKey(request.ViewModelType))
            {
                var instanceRequest = request as MvxViewModelInstanceRequest;
                viewModel = instanceRequest != null ? instanceRequest.ViewModelInstance : _cachedFormsViewModels[request.ViewModelType];
                if (viewModel.InitializeTask == null || viewModel.InitializeTask.Status == TaskStatus.WaitingForActivation)
                {
                    viewModel.Initialize();
                }
            }
            else
            {
                // Loaded with no saved state and no navigation arguments.
                viewModel = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null, null);
                if (!(request is MvxViewModelInstanceRequest))
                {
                    _cachedFormsViewModels[request.ViewModelType] = viewModel;
                }
            }

            xfView.BindingContext = viewModel;

            var xfFragment = xfView.CreateSupportFragment(CurrentActivity);

            // reset parent so Xamarin actions work... Prevents the "BackButton" error in Command
            xfView.Parent = null;
            Xamarin.Forms.Application.Current.MainPage = xfView;

            return (xfFragment, viewModel);
        }
        #endregion
    }
}
