/*
 * Shows a popup asking the user to confirm deleting a project, and returns a ProjectDeleteModel or
 * null. The constructor builds the warning text and shows the keep-tasks option only when the
 * project has tasks; the buttons close the popup with the choice.
 */
using System;
using System.Linq;
using Renvevik.App.Core.Pages;
using Renvevik.App.Core.ViewModels;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectDeleteConfirmationView : Popup<ProjectDeleteModel>
	{
		public ProjectDeleteConfirmationView(ProjectViewModel projectViewModel)
		{
            InitializeComponent();

            // Caps the width at the main display's reported width and keeps the height.
            this.Size = new Size(Math.Min(this.Size.Width, DeviceDisplay.MainDisplayInfo.Width), this.Size.Height);

            // For example, a TaskCount of 1 gives "keep the 1 task", 3 gives "keep the 3 tasks",
            // and 0 adds no second sentence.
            this.DeleteText.Text = "Once deleted, you will not be able to recover this project." + (projectViewModel.TaskCount > 0 ? $" Select keep tasks to delete the project but keep the {projectViewModel.TaskCount} task{(projectViewModel.TaskCount == 1 ? String.Empty : "s")}" : String.Empty);

            if(projectViewModel.TaskCount > 0)
            {
                this.KeepTasksLayout.IsVisible = true;
            }
            else
            {
                this.KeepTasksLayout.IsVisible = false;
                // Removes 70 from the height to shrink the popup by the space of the hidden
                // keep-tasks layout.
                this.Size = new Size(this.Size.Width, this.Size.Height - 70);
            }
		}

        void CancelButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // A null result tells the caller the user cancelled.
            this.Dismiss(null);
        }

        void OkButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // An unchecked keep-tasks box gives DeleteTasks true, and a checked box gives false.
            this.Dismiss(new ProjectDeleteModel { DeleteTasks = !this.KeepTasksCheckBox.IsChecked });
        }
    }
}
