/*
 * Connects the projects page to its view model by assigning two popup callbacks whenever the
 * binding context changes. The add-or-rename callback shows a name popup and sends the entered
 * name to either the create or the edit command. The delete callback shows a confirmation popup
 * and sends the project and the user's delete-tasks choice to the delete command. Both callbacks
 * share the popup service resolved from the MvvmCross container.
 */
using MvvmCross;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectsPage : ContentPage
    {
        public ProjectsPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Resolved on every binding-context change, before the type check, and captured by
            // both callbacks.
            var popupService = Mvx.IoCProvider.Resolve<IPopupService>();
            // With any other binding context, including null, the callbacks are left unassigned.
            if (BindingContext is ProjectsViewModel viewModel)
            {
                viewModel.ShowAddProjectPopupAction = async (isNewProject, existingViewModel) =>
                {
                    try
                    {
                        // For a new project existingViewModel may be null, in which case the
                        // null-conditional passes a null name to the popup.
                        var projectNamePopupView = new ProjectNamePopupView(isNewProject, existingViewModel?.Name);
                        var result = await popupService.ShowPopup<ProjectNameModel>(projectNamePopupView);
                        // A null result means nothing is executed, so no command runs.
                        if (result != null)
                        {
                            if (isNewProject)
                            {
                                viewModel.CreateProjectCommand.Execute(result.Name);
                            }
                            else
                            {
                                // The edit command takes the project and its new name together as
                                // one tuple parameter.
                                var parameters = new Tuple<ProjectViewModel, string>(existingViewModel, result.Name);
                                viewModel.EditProjectCommand.Execute(parameters);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                };

                viewModel.ShowDeleteProjectPopupAction = async (existingViewModel) =>
                {
                    try
                    {
                        var projectDeleteConfirmationView = new ProjectDeleteConfirmationView(existingViewModel);
                        var result = await popupService.ShowPopup<ProjectDeleteModel>(projectDeleteConfirmationView);

                        if (result != null)
                        {
                            // The DeleteTasks flag from the popup goes with the project so the
                            // delete command gets both.
                            var parameters = new Tuple<ProjectViewModel, bool>(existingViewModel, result.DeleteTasks);
                            viewModel.DeleteCommand.Execute(parameters);
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                };
            }
        }
    }
}
