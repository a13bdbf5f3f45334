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
            // The user is fetched through the background-refresh path on every call.
            var user = await userRepository.GetUser(Common.Enums.DataFetchType.BackgroundRefresh);
            return user.Artists.FirstOrDefault(a => a.ID == artistID);
        }
    }
}
