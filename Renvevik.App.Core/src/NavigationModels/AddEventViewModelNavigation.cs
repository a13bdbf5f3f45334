/*
 * Carries an event's server ID and ClientID, and optionally the ID pair of an event it is cloned
 * from. The parameterless constructor leaves all four fields null, and the clone pair defaults to
 * null in the other constructor.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class AddEventViewModelNavigation
    {
        public string ID { get; set; }
        public string ClientID { get; set; }
        public string ClonedFromID { get; set; }
        public string ClonedFromClientID { get; set; }

        public AddEventViewModelNavigation()
        {
        }

        public AddEventViewModelNavigation(string id, string clientID, string clonedFromID = null, string clonedFromClientID = null)
        {
            ID = id;
            ClientID = clientID;
            ClonedFromID = clonedFromID;
            ClonedFromClientID = clonedFromClientID;
        }
    }
}
