/*
 * Holds a goal's server ID and ClientID, the same pair the models' Equals(id, clientID) methods
 * match on.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class AddGoalViewModelNavigation
    {
        public string ID { get; set; }
        public string ClientID { get; set; }

        public AddGoalViewModelNavigation()
        {
        }

        public AddGoalViewModelNavigation(string id, string clientID)
        {
            ID = id;
            ClientID = clientID;
        }
    }
}
