/*
 * A base carrier holds a vault item's server ID and ClientID. Two subclasses add a payload: a file
 * path for audio, or a data string for a photo. Each subclass constructor passes the ID pair to
 * the base constructor, then sets its own field.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class AddVaultItemViewModelNavigation
    {
        public string ID { get; set; }
        public string ClientID { get; set; }

        public AddVaultItemViewModelNavigation()
        {
        }

        public AddVaultItemViewModelNavigation(string id, string clientID)
        {
            ID = id;
            ClientID = clientID;
        }
    }

    public class AddVaultItemAudioViewModelNavigation : AddVaultItemViewModelNavigation
    {
        public string FilePath { get; set; }

        public AddVaultItemAudioViewModelNavigation() : base()
        {
        }

        /// <summary>
        /// The parameterless subclass constructors leave both the payload and the IDs null.
        /// </summary>
        public AddVaultItemAudioViewModelNavigation(string id, string clientID, string filePath) : base(id, clientID)
        {
            FilePath = filePath;
        }
    }

    public class AddVaultItemPhotoViewModelNavigation : AddVaultItemViewModelNavigation
    {
        public string DataString { get; set; }

        public AddVaultItemPhotoViewModelNavigation() : base()
        {
        }

        public AddVaultItemPhotoViewModelNavigation(string id, string clientID, string dataString) : base(id, clientID)
        {
            DataString = dataString;
        }
    }
}
