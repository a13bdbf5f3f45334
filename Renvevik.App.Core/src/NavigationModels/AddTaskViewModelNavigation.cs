/*
 * Identifies a task by server ID and ClientID. It can also name a task to clone from and a default
 * project, each as its own ID and ClientID pair.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class AddTaskViewModelNavigation
    {
        public string ID { get; set; }
        public string ClientID { get; set; }
        public string ClonedFromID { get; set; }
        public string ClonedFromClientID { get; set; }
        public string DefaultProjectID { get; set; }
        public string DefaultProjectClientID { get; set; }

        public AddTaskViewModelNavigation()
        {
        }

        /// <summary>
        /// Every parameter after clientID is optional and defaults to null, so a caller that only
        /// needs the task identity passes two arguments.
        /// </summary>
        public AddTaskViewModelNavigation(string id, string clientID, string clonedFromID = null, string clonedFromClientID = null, string defaultProjectID = null, string defaultProjectClientID = null)
        {
            ID = id;
            ClientID = clientID;
            ClonedFromID = clonedFromID;
            ClonedFromClientID = clonedFromClientID;
            DefaultProjectID = defaultProjectID;
            DefaultProjectClientID = defaultProjectClientID;
        }
    }
}
