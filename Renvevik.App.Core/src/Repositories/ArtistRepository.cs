/*
 * Calls the artist endpoints of the REST API and keeps the locally cached user in step with what
 * the server returns. Each public method builds a path with BaseRepository.GetUrl, sends it
 * through the shared REST client and deserializes the JSON reply. Methods that get back an artist
 * or invitation code then load the user through IUserRepository, add or replace the matching entry
 * and save the user cache. The cache is written only after the server call and deserialization
 * succeed, so a failed request leaves the cached user as it was. The CreatePurchase overloads and
 * GetSocialInsights return the server data without touching the cache.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace Renvevik.App.Core.Repositories
{
    /// <summary>
    /// Talks to the server directly, unlike the queued Save path in BaseRepository, so every call
    /// here needs a live connection.
    /// </summary>
    internal class ArtistRepository : BaseRepository, IArtistRepository
    {
        /// <summary>
        /// Source and sink of the cached user that each server result is merged into.
        /// </summary>
        private IUserRepository _UserRepository;

        public ArtistRepository(IUserRepository userRepository) : base()
        {
            _UserRepository = userRepository;
        }

        /// <summary>
        /// Fetches one artist, lets User.RefreshArtist merge it into the cached user, saves that
        /// cache and returns the deserialized server copy.
        /// </summary>
        public async Task<Artist> GetArtist(string artistID)
        {
            try
            {
                var json = await _RestClient.Get(GetUrl("/Artists/" + artistID));
                var artist = await Deserialize<Artist>(json);

                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                user.RefreshArtist(artist);
                await _UserRepository.SaveUserCache(user);

                return artist;
            }
            catch (WebException ex)
            {
                // ConnectFailure means the server could not be reached at all and gets its own
                // message; every other WebException status gets the generic one.
                if (ex.Status == WebExceptionStatus.ConnectFailure)
                    throw new Exception("Sorry, the login service is currently down, please try again later.");
                else
                    throw new Exception("Sorry, something went wrong, please try again later");
            }
            catch (SimpleHttpResponseException httpException)
            {
                // Only a 401 raises the expired-session alert; every HTTP status rethrows the
                // original exception.
                if (httpException.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Show login
                    var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    // A fresh object is passed as the message sender, since the repository itself
                    // is not used as sender here.
                    messenger.Publish(new AlertMessage(new object())
                    {
                        Type = RequestErrorType.TokenExpired,
                        Title = "Unable to sync changes",
                        Message = "Sorry, we can't sync your changes to the server as your session has expired. Please click the button below to login."
                    });

                    // A bare throw keeps the original exception and stack, so the caller can still
                    // see the 401 status after the alert is published.
                    throw;
                }
                else
                    throw;
            }
            catch (Exception ex)
            {
				// Any other failure, including a deserialization or cache error, is replaced by a
				// generic exception and its details are not passed on.
				throw new Exception("Sorry, something went wrong, please try again later");
            } 
        }

        /// <summary>
        /// Posts the whole artist, then uses the server's reply, not the argument, for both the
        /// cache and the return value. It appends to user.Artists without looking for an existing
        /// entry, so two successful calls add two entries.
        /// </summary>
        public async Task<Artist> CreateArtist(Artist artist)
        {
            try
            {
                var json = await _RestClient.Post(GetUrl("/Artists"), await GetPostContent(artist));
                artist = await Deserialize<Artist>(json);

                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                user.Artists.Add(artist);
                await _UserRepository.SaveUserCache(user);

                return artist;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<Artist> UpdateArtist(Artist artist)
        {
            try
            {
				// Only ID, DisplayName, DefaultCurrencyID and ArtistType are copied, so the PUT
				// body carries these four values and leaves every other property of the new Artist
				// at its default.
				var artistTop = new Artist()
				{
					ID = artist.ID,
					DisplayName = artist.DisplayName,
                    DefaultCurrencyID = artist.DefaultCurrencyID,
                    ArtistType = artist.ArtistType
				};
                
                var json = await _RestClient.Put(GetUrl("/Artists/" + artist.ID), await GetPostContent(artistTop));
                // The server's reply replaces the local variable, so the cache and the caller get
                // the server's full artist, not the trimmed one that was sent.
                artist = await Deserialize<Artist>(json);

                // Get user and overwrite the user that matches the updated artist.
                await SaveUpdatedArtist(artist);

                return artist;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<InvitationCode> CreateInvitationCode(string artistID)
        {
            try
            {
                // The body is an empty JSON object, "{}"; the artist ID in the path is all the
                // server is given.
                var json = await _RestClient.Post(GetUrl("/Artists/" + artistID + "/InvitationCodes"), await GetPostContent(new { }));
                var invitationCode = await Deserialize<InvitationCode>(json);

                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                // First throws if the cached user has no artist with this ID. By then the server
                // has already created the code, and the exception is rethrown by the catch below.
                var artist = user.Artists.First(a => a.ID == artistID);
                artist.InvitationCodes.Add(invitationCode);
                await _UserRepository.SaveUserCache(user);

                return invitationCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Redeems a code and adds the returned artist to the cached user's Artists list without
        /// checking whether that artist is already there.
        /// </summary>
        public async Task<Artist> RedeemInvitationCode(string invitationCode)
        {
            try
            {
                var json = await _RestClient.Post(
                    GetUrl("/Artists/InvitationCodes/" + invitationCode + "/Redemptions"), 
                    await GetPostContent(new { }));
                var artist = await Deserialize<Artist>(json);

                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                user.Artists.Add(artist);
                await _UserRepository.SaveUserCache(user);

                return artist;
            }
            catch(SimpleHttpResponseException ex1)
            {
                // A 404 yields null instead of an exception, so callers must check for null to
                // detect an unknown code. Any other HTTP status is rethrown.
                if (ex1.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw ex1;
            }
            catch (Exception ex2)
            {
                throw ex2;
            }
        }

        /// <summary>
        /// The reply body is read as a bool. A 409 becomes an exception with the text "Receipt
        /// conflict", and other HTTP errors are rethrown unchanged.
        /// </summary>
        public async Task<bool> CreatePurchase(string artistID, AppleReceipt receipt)
        {
            try
            {
                var json = await _RestClient.Post(
                    GetUrl("/Artists/" + artistID + "/PurchaseReceipt/Apple"),
                    await GetPostContent(receipt));
                var success = await Deserialize<bool>(json);
                return success;
            }
            catch (SimpleHttpResponseException ex)
            {
                if (ex.StatusCode == HttpStatusCode.Conflict)
                    throw new Exception("Receipt conflict");
                else
                    throw;
            }
            catch (Exception ex2)
            {
                throw ex2;
            }
        }

        /// <summary>
        /// Same flow as the Apple overload; only the last path segment, "Google", differs.
        /// </summary>
        public async Task<bool> CreatePurchase(string artistID, GoogleReceipt receipt)
        {
            try
            {
                var json = await _RestClient.Post(
                    GetUrl("/Artists/" + artistID + "/PurchaseReceipt/Google"),
                    await GetPostContent(receipt));
                var success = await Deserialize<bool>(json);
                return success;
            }
            catch (SimpleHttpResponseException ex)
            {
                if (ex.StatusCode == HttpStatusCode.Conflict)
                    throw new Exception("Receipt conflict");
                else
                    throw;
            }
            catch (Exception ex2)
            {
                throw ex2;
            }
        }

        /// <summary>
        /// Swaps the cached artist with the same ID for the given one at the same index, so list
        /// order is kept. Precondition: the cached user must already hold an artist with that ID;
        /// otherwise FirstOrDefault gives null, IndexOf gives -1 and the indexer throws.
        /// </summary>
        private async Task SaveUpdatedArtist(Artist artist)
        {
            var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
            var existingArtist = user.Artists.FirstOrDefault(a => a.ID == artist.ID);
            user.Artists[user.Artists.IndexOf(existingArtist)] = artist;
            await _UserRepository.SaveUserCache(user);
        }

        /// <summary>
        /// The platform segment is the enum name, so Facebook gives
        /// "/Artists/{artistID}/SocialProfile/Facebook".
        /// </summary>
        public async Task<Artist> SetSocialProfileFacebook(string artistID, string accessToken)
        {
            try
            {
                return await SetSocialProfile(artistID, SocialInsightsPlatform.Facebook.ToString(), accessToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<Artist> SetSocialProfileTwitter(string artistID, string accessToken)
        {
            try
            {
                return await SetSocialProfile(artistID, SocialInsightsPlatform.Twitter.ToString(), accessToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<Artist> SetSocialProfileInstagram(string artistID, string accessToken)
        {
            try
            {
                return await SetSocialProfile(artistID, SocialInsightsPlatform.Instagram.ToString(), accessToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// For YouTube the request body is a channel ID instead of an access token.
        /// </summary>
        public async Task<Artist> SetSocialProfileYouTube(string artistID, string channelID)
        {
            try
            {
                return await SetSocialProfile(artistID, SocialInsightsPlatform.YouTube.ToString(), channelID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// No try/catch here; exceptions from SetSocialProfile reach the caller directly.
        /// </summary>
        public async Task<Artist> SetSocialProfileSoundCloud(string artistID, string username)
        {
            return await SetSocialProfile(artistID, SocialInsightsPlatform.SoundCloud.ToString(), username);
        }

        public async Task<Artist> SetSocialProfileLoudUp(string artistID, string username)
        {
            return await SetSocialProfile(artistID, SocialInsightsPlatform.LoudUp.ToString(), username);
        }

        /// <summary>
        /// postContent is serialized as JSON, so a plain string is sent as a quoted JSON string
        /// literal. For example, abc is sent as "abc".
        /// </summary>
        private async Task<Artist> SetSocialProfile(string artistID, string platform, object postContent)
        {
            try
            {
                var json = await _RestClient.Put(
                    GetUrl("/Artists/" + artistID + "/SocialProfile/" + platform),
                    await GetPostContent(postContent));
                var artist = await Deserialize<Artist>(json);

                // Get user and overwrite the user that matches the updated artist.
                await SaveUpdatedArtist(artist);

                return artist;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<Artist> DeleteSocialProfile(string artistID, SocialInsightsPlatform platform)
        {
            try
            {
                // Formatting the enum with String.Format inserts its name, giving the same route
                // that SetSocialProfile writes to.
                var json = await _RestClient.Delete(
                    GetUrl(String.Format("/Artists/{0}/SocialProfile/{1}", artistID, platform)));
                // The server returns the artist without the removed profile, and that artist
                // replaces the cached one.
                var artist = await Deserialize<Artist>(json);

                // Get user and overwrite the user that matches the updated artist.
                await SaveUpdatedArtist(artist);

                return artist;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The runtime type of the result depends on platform, so callers must cast it to the
        /// matching insights model.
        /// </summary>
        public async Task<object> GetSocialInsights(string artistID, SocialInsightsPlatform platform)
        {
            try
            {
                var json = await _RestClient.Get(
                    GetUrl(String.Format("/Artists/{0}/SocialProfile/{1}/Insights", artistID, platform)));

                if (platform == SocialInsightsPlatform.Facebook)
                {
                    var facebook = await Deserialize<FacebookPageInsights>(json);
                    return facebook;
                }
                else if (platform == SocialInsightsPlatform.Twitter)
                {
                    var twitter = await Deserialize<TwitterPageInsights>(json);
                    return twitter;
                }
                else if (platform == SocialInsightsPlatform.Instagram)
                {
                    var instagram = await Deserialize<InstagramPageInsights>(json);
                    return instagram;
                }
                else if (platform == SocialInsightsPlatform.YouTube)
                {
                    var youTube = await Deserialize<YouTubeChannelInsights>(json);
                    return youTube;
                }
                else if (platform == SocialInsightsPlatform.SoundCloud)
                {
                    var soundCloud = await Deserialize<SoundCloudPageInsights>(json);
                    return soundCloud;
                }
                else if (platform == SocialInsightsPlatform.LoudUp)
                {
                    var loudUp = await Deserialize<LoudUpPageInsights>(json);
                    return loudUp;
                }

                // Reached for any platform value not handled above; the GET has still been sent,
                // but its reply is discarded.
                return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
