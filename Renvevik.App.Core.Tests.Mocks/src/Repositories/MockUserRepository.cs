/*
 * In-memory user repository for tests, built on the IUserRepository contract. The constructor
 * seeds ten users who all belong to one shared band with six events, and user1 also gets a solo
 * artist. Login, Register, SaveUserCache and the User setter change the current user. GetUser and
 * GetUserInfo then read that user. The bearer token is only stored and tested for presence. Other
 * members return fixed values or throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Net;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;

namespace Renvevik.App.Core.Tests.Mocks.Repositories
{
    /// <summary>
    /// All state lives in the instance and every ID comes from Guid.NewGuid, so each new mock has
    /// different IDs; tests must read IDs from Users rather than hard-code them.
    /// </summary>
    public class MockUserRepository : IUserRepository
    {
        /// <summary>
        /// Written by SetBearerToken and ClearBearerToken; within this class only HaveBearerToken
        /// reads it.
        /// </summary>
        private string _BearerToken = null;
        /// <summary>
        /// Filled by InitialiseUsers in the constructor and grown by Register; no member removes
        /// users.
        /// </summary>
        private List<User> _Users = null;
        /// <summary>
        /// The current user: null until Login, Register, SaveUserCache or the setter assigns one.
        /// </summary>
        private User _User = null;

        /// <summary>
        /// A token that is empty or only whitespace counts as absent.
        /// </summary>
        public bool HaveBearerToken => !string.IsNullOrWhiteSpace(_BearerToken);

        /// <summary>
        /// Returns the field itself, so callers that add or remove users change what Login can
        /// find.
        /// </summary>
        public List<User> Users => _Users;

        public User User 
        { 
            get => _User;
            set => _User = value;
        }

        public MockUserRepository()
        {
            // Must run here because Login and Register dereference _Users and would throw on a
            // null list.
            InitialiseUsers();
        }

        public void ClearBearerToken()
        {
            _BearerToken = null;
        }

        /// <summary>
        /// Completes at once and leaves _User set.
        /// </summary>
        public Task ClearUserCache()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// returnUrl is ignored; each call builds a new list holding one provider.
        /// </summary>
        public Task<List<ExternalLogin>> GetExternalLoginProviders(string returnUrl)
        {
            return Task.Run(() => 
            {
                var externalProviders = new List<ExternalLogin>();
                
                externalProviders.Add(new ExternalLogin()
                {
                    Name = "Facebook"
                });

                return externalProviders;
            });
        }

        /// <summary>
        /// fetchType is ignored; the result is null when no user is current.
        /// </summary>
        public Task<User> GetUser(DataFetchType fetchType)
        {
            return Task.FromResult(_User);
        }

        /// <summary>
        /// Email is null when no user is current, yet HasRegistered is reported as true in every
        /// case.
        /// </summary>
        public Task<UserInfo> GetUserInfo()
        {
            var userInfo = new UserInfo()
            {
                Email = _User?.Email,
                HasRegistered = true
            };

            return Task.FromResult(userInfo);
        }

        public Task<TokenResponse> Login(string email, string password)
        {
            // Matching lowercases both sides but trims only the argument, so a stored email with
            // surrounding spaces will not match. An unknown or null email fails as the server's
            // wrong credentials do (400), and the current user is kept.
            var user = _Users.FirstOrDefault(u => u.Email.ToLower() == email?.ToLower().Trim());
            if (user == null)
            {
                throw new SimpleHttpResponseException(HttpStatusCode.BadRequest, "The user name or password is incorrect.");
            }

            // The password is never compared, so any password works for a seeded or registered
            // email.
            _User = user;
            // Local time, not UTC, and ToString uses the current culture's format.
            var expiryDate = DateTime.Now.AddDays(30);

            // The fixed AccessToken is not stored here; HaveBearerToken stays false until
            // SetBearerToken is called. Example: 30 days is 2,592,000 seconds, but DateTime.Now is
            // read again for ExpiresIn and the cast truncates, so the value can come out as
            // 2,591,999.
            var tokenResponse = new TokenResponse()
            {
                AccessToken = "123",
                TokenType = "bearer",
                UserID = user.ID,
                Username = _User.Email,
                ExpiresAt = expiryDate.ToString(), // Set to expire in 30 days
                ExpiresIn = (int)(expiryDate - DateTime.Now).TotalSeconds // Set to expire in 30 days
            };

            return Task.FromResult(tokenResponse);
        }

        /// <summary>
        /// No duplicate check: registering an existing email adds a second user, and Login's
        /// FirstOrDefault keeps returning the earlier one. The password, source and marketingOptIn
        /// arguments are ignored, and unlike the seeded users the new user gets a LastName.
        /// </summary>
        public Task<bool> Register(string email, string password, string firstName, string lastName, string source, bool marketingOptIn)
        {
            var user = new User()
            {
                Email = email,
                FirstName = firstName,
                LastName = lastName,
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            _Users.Add(user);

            // The new user becomes current without a Login call, matching the true result that is
            // returned.
            _User = user;

            return Task.FromResult(true);
        }

        public Task<string> GetApplicationTokenFromFacebookToken(string externalToken)
        {
            throw new NotImplementedException();
        }

        public Task<TokenResponse> RegisterExternal(string email, bool marketingOptIn)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Stores the reference as given, so GetUser later returns this same instance and a null
        /// argument clears the current user.
        /// </summary>
        public Task SaveUserCache(User user)
        {
            _User = user;
            return Task.FromResult(0);
        }

        /// <summary>
        /// userID is ignored; only the token is kept.
        /// </summary>
        public void SetBearerToken(string token, string userID)
        {
            _BearerToken = token;
        }

        private void InitialiseUsers()
        {
            // Replaces any earlier list, so all seeded state is rebuilt from scratch.
            _Users = new List<User>();

            // Seeded users have no LastName, and their emails are lowercase without spaces, so
            // Login matches them regardless of how a caller cases the email.
            var user1 = new User()
            {
                Email = "test@test.com",
                FirstName = "Test User",
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            var user2 = new User()
            {
                Email = "test2@test.com",
                FirstName = "Test User 2",
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            var user3 = new User()
            {
                Email = "test3@test.com",
                FirstName = "Test User 3",
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            var user4 = new User()
            {
                Email = "test4@test.com",
                FirstName = "Test User 4",
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            var user5 = new User()
            {
                Email = "test5@test.com",
                FirstName = "Test User 5",
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            var user6 = new User()
            {
                Email = "test6@test.com",
                FirstName = "Test User 6",
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            var user7 = new User()
            {
                Email = "test7@test.com",
                FirstName = "Test User 7",
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            var user8 = new User()
            {
                Email = "test8@test.com",
                FirstName = "Test User 8",
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            var user9 = new User()
            {
                Email = "test9@test.com",
                FirstName = "Test User 9",
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            var user10 = new User()
            {
                Email = "test10@test.com",
                FirstName = "Test User 10",
                ID = Guid.NewGuid().ToString(),
                Artists = new List<Artist>()
            };

            // This order matters: the band's member order follows it, and Take(3) and Take(4)
            // below pick user1 to user3 and user1 to user4.
            _Users.Add(user1);
            _Users.Add(user2);
            _Users.Add(user3);
            _Users.Add(user4);
            _Users.Add(user5);
            _Users.Add(user6);
            _Users.Add(user7);
            _Users.Add(user8);
            _Users.Add(user9);
            _Users.Add(user10);

            // Only user1 gets this artist, added before the band, so user1's Artists holds two
            // entries with the solo artist first; its member carries only an ID.
            var artist = new Artist("Solo Artist", "GBP", ArtistType.Individual);
            artist.ID = Guid.NewGuid().ToString();
            artist.Members.Add(new Member()
            {
                ID = user1.ID
            });

            user1.Artists.Add(artist);

            // One Artist instance is shared by every user, so events added to it below are visible
            // through each user's Artists list.
            var artistBand = new Artist("Band", "GBP", ArtistType.Band);
            artistBand.ID = Guid.NewGuid().ToString();
            foreach (var user in _Users)
            {
                // Names are copied at this point; LastName is null for every seeded user.
                artistBand.Members.Add(new Member()
                {
                    ID = user.ID,
                    FirstName = user.FirstName,
                    LastName = user.LastName
                });
                user.Artists.Add(artistBand);
            }

            // Dates are relative to UtcNow when the mock is built, so event1 starts two days after
            // construction and lasts two hours.
            var event1 = new Event
            {
                ID = Guid.NewGuid().ToString(),
                Name = "Test event",
                StartDate = DateTimeOffset.UtcNow.AddDays(2),
                EndDate = DateTimeOffset.UtcNow.AddDays(2).AddHours(2),
                Type = EventType.Meeting,
                Description = "Test event description",
                Location = "Test location",
                Status = EventStatus.Confirmed
            };

            // Enum.GetValues gives every defined status, and each attendee's status is picked by
            // index into that array, so event1's statuses can differ from run to run.
            var attendanceStatuses = (EventAttendanceStatus[])Enum.GetValues(typeof(EventAttendanceStatus));
            foreach (var user in _Users)
            {
                var rng = new Random();
                var randomAttendanceStatus = attendanceStatuses[rng.Next(attendanceStatuses.Length)];
                event1.Attendances.Add(new EventAttendance()
                {
                    ID = Guid.NewGuid().ToString(),
                    UserID = user.ID,
                    Status = randomAttendanceStatus
                });
            }

            // Unlike event1, the statuses for event2 and event3 are fixed (all Attending and all
            // NotAttending), and event4 gets no attendances at all, giving repeatable cases.
            var event2 = new Event
            {
                ID = Guid.NewGuid().ToString(),
                Name = "Test event attending with a rather long name for testing how it appears in the UI",
                StartDate = DateTimeOffset.UtcNow.AddDays(2),
                EndDate = DateTimeOffset.UtcNow.AddDays(2).AddHours(2),
                Type = EventType.Meeting,
                Description = "Test event description",
                Location = "Test location",
                Status = EventStatus.Confirmed
            };

            foreach (var user in _Users)
            {
                event2.Attendances.Add(new EventAttendance()
                {
                    ID = Guid.NewGuid().ToString(),
                    UserID = user.ID,
                    Status = EventAttendanceStatus.Attending
                });
            }

            var event3 = new Event
            {
                ID = Guid.NewGuid().ToString(),
                Name = "Test event not attending",
                StartDate = DateTimeOffset.UtcNow.AddDays(3),
                EndDate = DateTimeOffset.UtcNow.AddDays(3).AddHours(2),
                Type = EventType.Meeting,
                Description = "Test event description",
                Location = "Test location",
                Status = EventStatus.Confirmed
            };

            foreach (var user in _Users)
            {
                event3.Attendances.Add(new EventAttendance()
                {
                    ID = Guid.NewGuid().ToString(),
                    UserID = user.ID,
                    Status = EventAttendanceStatus.NotAttending
                });
            }

            var event4 = new Event
            {
                ID = Guid.NewGuid().ToString(),
                Name = "Test event no attendances",
                StartDate = DateTimeOffset.UtcNow.AddDays(4),
                EndDate = DateTimeOffset.UtcNow.AddDays(4).AddHours(2),
                Type = EventType.Meeting,
                Description = "Test event description",
                Location = "Test location",
                Status = EventStatus.Confirmed
            };

            var event5 = new Event
            {
                ID = Guid.NewGuid().ToString(),
                Name = "Test event 3 attendances",
                StartDate = DateTimeOffset.UtcNow.AddDays(5),
                EndDate = DateTimeOffset.UtcNow.AddDays(5).AddHours(2),
                Type = EventType.Meeting,
                Description = "Test event description",
                Location = "Test location",
                Status = EventStatus.Confirmed
            };

            // Take(3) yields user1, user2 and user3 in list order, each with a randomly picked
            // status.
            foreach (var user in _Users.Take(3))
            {
                var rng = new Random();
                var randomAttendanceStatus = attendanceStatuses[rng.Next(attendanceStatuses.Length)];
                event5.Attendances.Add(new EventAttendance()
                {
                    ID = Guid.NewGuid().ToString(),
                    UserID = user.ID,
                    Status = randomAttendanceStatus
                });
            }

            var event6 = new Event
            {
                ID = Guid.NewGuid().ToString(),
                Name = "Test event 4 attendances",
                StartDate = DateTimeOffset.UtcNow.AddDays(6),
                EndDate = DateTimeOffset.UtcNow.AddDays(6).AddHours(2),
                Type = EventType.Meeting,
                Description = "Test event description",
                Location = "Test location",
                Status = EventStatus.Confirmed
            };

            // Same as event5, but covering user1 to user4.
            foreach (var user in _Users.Take(4))
            {
                var rng = new Random();
                var randomAttendanceStatus = attendanceStatuses[rng.Next(attendanceStatuses.Length)];
                event6.Attendances.Add(new EventAttendance()
                {
                    ID = Guid.NewGuid().ToString(),
                    UserID = user.ID,
                    Status = randomAttendanceStatus
                });
            }

            // Events are added in start-date order, from two days to six days out; the solo artist
            // receives none.
            artistBand.Events.Add(event1);
            artistBand.Events.Add(event2);
            artistBand.Events.Add(event3);
            artistBand.Events.Add(event4);
            artistBand.Events.Add(event5);
            artistBand.Events.Add(event6);
        }

        /// <summary>
        /// Returns 24 whatever email is given, and no state changes.
        /// </summary>
        public Task<int> ForgotPassword(string email)
        {
            return Task.FromResult(24);
        }

        /// <summary>
        /// Reports success for any input without changing state.
        /// </summary>
        public Task<bool> ResetPassword(string email, string code, string password)
        {
            return Task.FromResult(true);
        }

        public Task<TokenResponse> RefreshToken(string email, string refreshToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Explicit interface implementation: calls through an IUserRepository reference bind here,
        /// while calls on the MockUserRepository type bind to the public method of the same name
        /// that returns Task&lt;string&gt;.
        /// </summary>
        Task<(string AccessToken, string Expiry, string RefreshToken)> IUserRepository.GetApplicationTokenFromFacebookToken(string externalToken)
        {
            throw new NotImplementedException();
        }

        public Task<(string AccessToken, string Expiry, string RefreshToken)> GetApplicationTokenFromAppleToken(string externalToken, string firstName, string lastName)
        {
            throw new NotImplementedException();
        }

        public Task<List<ExternalLogin>> GetExternalLoginProvidersInsights(string returnUrl)
        {
            throw new NotImplementedException();
        }

        public Task<List<FacebookUserAccount>> GetFacebookAccounts(string accessToken)
        {
            throw new NotImplementedException();
        }

        public Task DeleteAccount()
        {
            throw new NotImplementedException();
        }
    }
}
