/*
 * Wraps the artist repository for artist operations, mostly passing calls straight through and
 * returning the repository's result unchanged. Creating an artist and redeeming an invitation code
 * also trigger push-notification registration once the current user's profile lists more than one
 * artist. The redeem path then refreshes local notifications as well. The notification service is
 * resolved from the MvvmCross IoC container at call time rather than injected.
 * PublishDefaultArtistChanged broadcasts over the injected messenger so subscribers can react to a
 * change of default artist.
 */
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    internal class ArtistService : IArtistService
    {
        /// <summary>
        /// Used only by PublishDefaultArtistChanged.
        /// </summary>
        private IMvxMessenger _Messenger;
        private IArtistRepository _ArtistRepository;

        public ArtistService(IMvxMessenger messenger, IArtistRepository artistRepository)
        {
            _Messenger = messenger;
            _ArtistRepository = artistRepository;
        }

        public async Task<Artist> GetArtist(string artistID)
        {
            return await _ArtistRepository.GetArtist(artistID);
        }

        public async Task<Artist> CreateArtist(Artist artist)
        {
            // The repository's returned instance replaces the argument and is what the caller
            // receives.
            artist = await _ArtistRepository.CreateArtist(artist);

            // Reads the shared UserProfile singleton after the repository call has completed; with
            // zero or one artist listed, no registration happens.
            if (UserProfile.Instance.User.Artists.Count > 1)
            {
                // Resolved per call from the container, so INotificationService must be registered
                // with MvvmCross before this branch runs.
                INotificationService notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
                await notificationService.RegisterForPushNotifications();
            }

            return artist;
        }

        public async Task<Artist> UpdateArtist(Artist artist)
        {
            return await _ArtistRepository.UpdateArtist(artist);
        }

        public async Task<InvitationCode> CreateInvitationCode(string artistID)
        {
            return await _ArtistRepository.CreateInvitationCode(artistID);
        }

        public async Task<Artist> RedeemInvitationCode(string invitationCode)
        {
            // Uses the same artist-count check as CreateArtist, but after push registration it
            // also updates local notifications, awaiting both calls in that order.
            var artist = await _ArtistRepository.RedeemInvitationCode(invitationCode);

            if (UserProfile.Instance.User.Artists.Count > 1)
            {
                INotificationService notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
                await notificationService.RegisterForPushNotifications();
                await notificationService.UpdateLocalNotifications();
            }

            return artist;
        }

        /// <summary>
        /// The two overloads differ only in receipt type, Apple or Google; each returns the
        /// repository's boolean result.
        /// </summary>
        public async Task<bool> CreatePurchase(string artistID, AppleReceipt receipt)
        {
            return await _ArtistRepository.CreatePurchase(artistID, receipt);
        }

        public async Task<bool> CreatePurchase(string artistID, GoogleReceipt receipt)
        {
            return await _ArtistRepository.CreatePurchase(artistID, receipt);
        }

        public async Task<Artist> SetSocialProfileFacebook(string artistID, string accessToken)
        {
            return await _ArtistRepository.SetSocialProfileFacebook(artistID, accessToken);
        }

        public async Task<Artist> SetSocialProfileTwitter(string artistID, string accessToken)
        {
            return await _ArtistRepository.SetSocialProfileTwitter(artistID, accessToken);
        }

        public async Task<Artist> SetSocialProfileInstagram(string artistID, string accessToken)
        {
            return await _ArtistRepository.SetSocialProfileInstagram(artistID, accessToken);
        }

        public async Task<Artist> SetSocialProfileYouTube(string artistID, string channelID)
        {
            return await _ArtistRepository.SetSocialProfileYouTube(artistID, channelID);
        }

        public async Task<Artist> SetSocialProfileSoundCloud(string artistID, string username)
        {
            return await _ArtistRepository.SetSocialProfileSoundCloud(artistID, username);
        }

        public async Task<Artist> SetSocialProfileLoudUp(string artistID, string username)
        {
            return await _ArtistRepository.SetSocialProfileLoudUp(artistID, username);
        }

        public async Task<Artist> DeleteSocialProfile(string artistID, SocialInsightsPlatform platform)
        {
            return await _ArtistRepository.DeleteSocialProfile(artistID, platform);
        }

        /// <summary>
        /// The result is dynamic, so member access on it is bound at run time and not checked by
        /// the compiler.
        /// </summary>
        public async Task<dynamic> GetSocialInsights(string artistID, SocialInsightsPlatform platform)
        {
            return await _ArtistRepository.GetSocialInsights(artistID, platform);
        }

        /// <summary>
        /// The message is built from this service as sender alone, with no other values set here.
        /// </summary>
        public void PublishDefaultArtistChanged()
        {
            DefaultArtistChangedMessage message = new DefaultArtistChangedMessage(this);
            _Messenger.Publish(message);
        }
    }
}
