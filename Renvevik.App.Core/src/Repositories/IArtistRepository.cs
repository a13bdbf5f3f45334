/*
 * Declares asynchronous artist data access: create, update and fetch artists, create and redeem
 * invitation codes, record store purchases, and set, delete or query social profiles on each
 * platform. Most calls return the affected Artist; the invitation, purchase and insights calls
 * return their own types.
 */
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
    public interface IArtistRepository
    {
        Task<Artist> CreateArtist(Artist artist);
        Task<Artist> UpdateArtist(Artist artist);
        Task<Artist> GetArtist(string artistID);
        Task<InvitationCode> CreateInvitationCode(string artistID);
        Task<Artist> RedeemInvitationCode(string invitationCode);
        /// <summary>
        /// Overloaded by receipt type, one for Apple and one for Google, and the caller gets back
        /// only a bool.
        /// </summary>
        Task<bool> CreatePurchase(string artistID, AppleReceipt receipt);
        Task<bool> CreatePurchase(string artistID, GoogleReceipt receipt);
        Task<Artist> SetSocialProfileFacebook(string artistID, string accessToken);
        Task<Artist> SetSocialProfileTwitter(string artistID, string accessToken);
        Task<Artist> SetSocialProfileInstagram(string artistID, string accessToken);
        Task<Artist> SetSocialProfileYouTube(string artistID, string channelID);
        Task<Artist> SetSocialProfileSoundCloud(string artistID, string username);
        Task<Artist> SetSocialProfileLoudUp(string artistID, string username);
        Task<Artist> DeleteSocialProfile(string artistID, SocialInsightsPlatform platform);
        /// <summary>
        /// The result is typed object, so the caller has to cast it to the shape for the platform
        /// it asked about.
        /// </summary>
        Task<object> GetSocialInsights(string artistID, SocialInsightsPlatform platform);
    }
}
