/*
 * User model that syncs like other models and owns the artist list. The current artist is tracked
 * by ID, and the refresh methods swap an updated Artist into its existing slot in the list.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Renvevik.App.Core.Models
{
    public class User : SyncObject
    {
        private string _CurrentArtistID;

        public string Email { get; set; }
        public string ID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public IList<Artist> Artists { get; set; }
        /// <summary>
        /// A blank ID is replaced by the first artist's ID and cached. With no artists it stays
        /// null.
        /// </summary>
        public string CurrentArtistID { get { if (string.IsNullOrWhiteSpace(_CurrentArtistID)) _CurrentArtistID = Artists.FirstOrDefault()?.ID; return _CurrentArtistID; } set { _CurrentArtistID = value; } }

        [JsonIgnore]
        public Artist CurrentArtist => Artists.FirstOrDefault(a => a.ID == CurrentArtistID);

        /// <summary>
        /// The current artist must be in Artists: if it is absent, IndexOf gives -1 and the indexer
        /// throws.
        /// </summary>
        public void RefreshCurrentArtist(Artist artist)
        {
            var currentArtist = Artists.FirstOrDefault(a => a.ID == CurrentArtistID);
            var index = Artists.IndexOf(currentArtist);
            Artists[index] = artist;
        }

        /// <summary>
        /// Matches by artist.ID, so the replacement must share its ID with an entry already in the
        /// list.
        /// </summary>
        public void RefreshArtist(Artist artist)
        {
            var currentArtist = Artists.FirstOrDefault(a => a.ID == artist.ID);
            var index = Artists.IndexOf(currentArtist);
            Artists[index] = artist;
        }
    }
}
