/*
 * Carries only a project's server ID and ClientID. The parameterless constructor leaves both null.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class TasksViewModelNavigation
    {
        public string ProjectID { get; set; }
        public string ProjectClientID { get; set; }

        public TasksViewModelNavigation()
        {
        }

        public TasksViewModelNavigation(string projectID, string projectClientID)
        {
            ProjectID = projectID;
            ProjectClientID = projectClientID;
        }
    }
}
