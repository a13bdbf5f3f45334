/*
 * Offers the same artist operations as IArtistRepository, with the same signatures, plus
 * PublishDefaultArtistChanged.
 */
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface IArtistService
    {
        Task<Artist> CreateArtist(Artist artist);
        Task<Artist> UpdateArtist(Artist artist);
        Task<Artist> GetArtist(string artistID);
        Task<InvitationCode> CreateInvitationCode(string artistID);
        Task<Artist> RedeemInvitationCode(string invitationCode);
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
        /// As in the repository, the result is typed object, so the caller casts it according to
        /// the platform.
        /// </summary>
        Task<object> GetSocialInsights(string artistID, SocialInsightsPlatform platform);
        /// <summary>
        /// The only member not in IArtistRepository; it takes no arguments and returns nothing.
        /// </summary>
        void PublishDefaultArtistChanged();
    }
}
