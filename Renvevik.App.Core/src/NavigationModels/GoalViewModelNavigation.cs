/*
 * Holds a goal's server ID and ClientID. The parameterless constructor leaves both null.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class GoalViewModelNavigation
    {
        public string ID { get; set; }
        public string ClientID { get; set; }

        public GoalViewModelNavigation()
        {
        }

        public GoalViewModelNavigation(string id, string clientID)
        {
            ID = id;
            ClientID = clientID;
        }
    }
}
