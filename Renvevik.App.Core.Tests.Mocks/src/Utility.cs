using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Tests.Mocks
{
    static class Utility
    {
        /// <summary>
        /// Returns null when the user has no artist with this ID, and callers then dereference it
        /// without checking.
        /// </summary>
        internal async static Task<Artist> GetArtist(IUserRepository userRepository, string artistID)
        {
            // The user is fetched from the cache, or the server when the cache has none, on every call.
            var user = await userRepository.GetUser(Common.Enums.DataFetchType.ClientOrServer);
            return user.Artists.FirstOrDefault(a => a.ID == artistID);
        }
    }
}
