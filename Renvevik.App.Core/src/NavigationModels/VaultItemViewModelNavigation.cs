/*
 * Holds the server ID and the optional client ID that together pick which vault item the detail
 * screen shows.
 */
namespace Renvevik.App.Core.NavigationModels
{
    /// <summary>
    /// Parameters for the vault item detail screen.
    /// </summary>
    public class VaultItemViewModelNavigation
    {
        public string ID { get; set; }
        public string ClientID { get; set; }

        /// <summary>
        /// The empty constructor leaves both IDs null until the properties are set.
        /// </summary>
        public VaultItemViewModelNavigation()
        {
        }

        public VaultItemViewModelNavigation(string id, string clientID = null)
        {
            ID = id;
            ClientID = clientID;
        }
    }
}
