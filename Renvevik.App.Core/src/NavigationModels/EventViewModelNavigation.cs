/*
 * Identifies an event by server ID and an optional ClientID. The two-argument constructor lets
 * clientID default to null.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class EventViewModelNavigation
    {
        public string ID { get; set; }
        public string ClientID { get; set; }

        public EventViewModelNavigation()
        {
        }

        public EventViewModelNavigation(string id, string clientID = null)
        {
            ID = id;
            ClientID = clientID;
        }
    }
}
