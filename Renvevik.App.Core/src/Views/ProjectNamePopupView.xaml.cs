/*
 * Asks for a project name, either for a new project or to rename one, depending on the constructor
 * flag that sets the title and confirm text. The popup closes with a ProjectNameModel holding the
 * entered name, or with null on cancel or a blank name.
 */
using System;
using Renvevik.App.Core.Pages;
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectNamePopupView : Popup<ProjectNameModel>
    {
        public ProjectNamePopupView(bool isNewProject = true, string existingProjectName = null)
        {
            InitializeComponent();

            // Caps the width at the main display's width and keeps the height unchanged.
            Size = new Xamarin.Forms.Size(Math.Min(Size.Width, Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width), Size.Height);

            // Set Title
            Title.Text = isNewProject ? "NEW PROJECT" : "RENAME PROJECT";

            // Set ProjectName
            ProjectNameEntry.Text = existingProjectName ?? string.Empty;

            // Set OK Button Text
            OkButton.Text = isNewProject ? "CREATE PROJECT" : "SAVE PROJECT";
        }

        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            // A null result is how the caller learns that nothing was chosen.
            Dismiss(null);
        }

        private void OkButton_Clicked(object sender, EventArgs e)
        {
            string projectName = ProjectNameEntry.Text;
            // A blank or whitespace-only name dismisses with null, exactly like cancel. Other
            // names are passed on untrimmed, so " Demo " keeps its spaces.
            if (string.IsNullOrWhiteSpace(projectName))
            {
                Dismiss(null);
                return;
            }

            Dismiss(new ProjectNameModel
            {
                Name = projectName
            });
        }
    }
}
