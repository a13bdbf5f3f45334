/*
 * Holds the server ID and the optional client ID that together pick which task the single-task
 * screen shows.
 */
namespace Renvevik.App.Core.NavigationModels
{
    /// <summary>
    /// Parameters for the single-task screen.
    /// </summary>
    public class TaskViewModelNavigation
    {
        public string ID { get; set; }
        public string ClientID { get; set; }

        public TaskViewModelNavigation()
        {
        }

        /// <summary>
        /// The client ID defaults to null, so a caller can pass only a server ID.
        /// </summary>
        public TaskViewModelNavigation(string id, string clientID = null)
        {
            ID = id;
            ClientID = clientID;
        }
    }
}
