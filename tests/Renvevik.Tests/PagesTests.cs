/*
 * Checks that each Forms page and popup the app uses can be built and holds the named elements its
 * code relies on. The test signs in through the shared fixture and resolves the Forms presenter.
 * It passes each page type with its view model type to Page, which asks the presenter for a
 * fragment as the Android host does and checks that the page is bound to that same view model
 * before reading each named field by reflection. Popups are constructed directly and searched with
 * FindByName. Both helpers stop at the first missing name, and the failure message carries the
 * type and the name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Pages;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Views;
using Renvevik.App.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Renvevik.Tests
{
    /// <summary>
    /// Builds every Forms page as the Android host does (GetFormsFragment, with the app's view
    /// model), and every popup, and finds the elements their code names.
    /// </summary>
    [Collection("App")]
    public class PagesTests
    {
        /// <summary>
        /// The fixture of the App collection, passed in by xUnit and kept for every test of this
        /// class.
        /// </summary>
        private readonly AppFixture _App;

        public PagesTests(AppFixture app)
        {
            _App = app;
        }

        [Fact]
        public async Task EveryPageAndPopupBuildsWithTheElementsItsCodeNames()
        {
            // Awaited before the presenter is resolved, so every page below is built for a
            // signed-in user.
            await _App.SignedIn();
            var forms = Mvx.IoCProvider.Resolve<IFormsViewPresenter>();

            // Each call lists fields the page declares; a name that is not a field, or a field
            // still null after the page is built, fails the check.
            Page<DashboardPage, DashboardViewModel>(forms, "MenuButton", "EditProfileButton", "NewButton", "animationView");
            Page<ProjectsPage, ProjectsViewModel>(forms, "MenuButton", "AddButton");
            Page<SocialPage, SocialViewModel>(forms, "MenuButton");
            Page<SocialInsightsPage, SocialInsightsViewModel>(forms, "MenuButton");
            Page<AddGoalPage, AddGoalViewModel>(forms, "BackButton", "AddButton", "Url");
            Page<DeleteAccountPage, DeleteAccountViewModel>(forms, "BackButton");

            // Popups are built with throwaway arguments, and only the presence of the named
            // elements is checked, not the values they show.
            Named(new ConfirmationView("Title", "Message", "OK", 200, false, "https://example.org"), "Title", "Message", "Link", "CancelButton", "OKButton");
            Named(new ProjectDeleteConfirmationView(new ProjectViewModel(new Project { Name = "Album" }, 2, 1, false)), "Title", "DeleteText", "KeepTasksLayout", "KeepTasksCheckBox", "CancelButton", "OKButton");
            Named(new ProjectNamePopupView(false, "Album"), "Title", "ProjectNameEntry", "CancelButton", "OkButton");
            Named(new SocialConnectPopupView(new SocialConnectInputParams("username", "Your page is at ", "example.org/you")), "Title", "InputLabel", "Input", "HintText", "UrlFragment", "CancelButton", "OkButton");
            Named(new SocialSelectAccountView(ArtistType.Band, SocialInsightsPlatform.Facebook, new List<FacebookUserAccount> { new FacebookUserAccount { Name = "Band" } }), "Title", "AccountPicker", "BandLabel", "CancelButton", "OkButton");
            // These collection views have no names to look up, so building each without throwing
            // is the whole check.
            Assert.All(new ContentView[] { new DashboardCollectionView(), new JobCollectionView(), new PersonCollectionView(), new TaskCollectionView() }, Assert.NotNull);
        }

        /// <summary>As the host shows a Forms view model: the page GetFormsFragment builds, bound to its view model.</summary>
        private static void Page<TPage, TViewModel>(IFormsViewPresenter forms, params string[] fields) where TPage : ContentPage
        {
            // GetFormsFragment returns both the fragment and the view model it created from the
            // request; the cast to PageFragment throws if the page comes back wrapped any other
            // way.
            var (fragment, viewModel) = forms.GetFormsFragment(new MvxViewModelRequest(typeof(TViewModel)));
            var page = Assert.IsType<TPage>(((PageFragment)fragment).Page);
            // Same rather than Equal: the page's BindingContext must be the very instance the
            // presenter created.
            Assert.Same(Assert.IsType<TViewModel>(viewModel), page.BindingContext);
            foreach (var name in fields)
            {
                // Instance fields are searched whether public or not; the null-conditional below
                // turns an unknown name into a failed assertion instead of an exception.
                var field = typeof(TPage).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                Assert.True(field?.GetValue(page) != null, $"{typeof(TPage).Name}.{name}");
            }
        }

        private static void Named(Element popup, params string[] names)
        {
            foreach (var name in names)
            {
                // FindByName searches the popup's name scope; a miss fails with the popup's type
                // and the missing name.
                Assert.True(popup.FindByName(name) != null, $"{popup.GetType().Name}: {name}");
            }
        }
    }
}
