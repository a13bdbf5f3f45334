// Stands in for the app's backend (not served here): the in-memory data and the rules the app's repositories rely on.
using System.Net;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renvevik.Api
{
    /// <summary>
    /// An HTTP failure: the status and, where the client reads it (409), the body.
    /// </summary>
    internal sealed class ApiError : Exception
    {
        public int Status { get; }
        public JToken Content { get; }

        public ApiError(int status, JToken content = null, string message = null) : base(message)
        {
            Status = status;
            Content = content ?? (message == null ? null : new JObject { ["Message"] = message });
        }
    }

    internal sealed class UserRec
    {
        public string ID, Email, FirstName, LastName, Source, SignupPlatform;
        public bool MarketingOptIn;
        public byte[] Salt, Hash;
    }

    internal sealed class TokenRec
    {
        public string UserID, Identity, Provider, Email;
        public DateTimeOffset Expires;
    }

    internal sealed class ArtistRec
    {
        public JObject Core;
        public readonly List<(string UserID, int Type)> Members = new List<(string, int)>();
        public readonly Dictionary<string, List<JObject>> Lists = Store.ListNames.ToDictionary(n => n, n => new List<JObject>());
        public readonly List<JObject> Codes = new List<JObject>();
        public readonly Dictionary<string, JObject> Files = new Dictionary<string, JObject>();
        public readonly Dictionary<string, string> SocialCredentials = new Dictionary<string, string>();
        public readonly Dictionary<string, JObject> Insights = new Dictionary<string, JObject>();
        public JObject Social = Store.EmptySocial();
        public bool Subscribed;
        public string ID => (string)Core["ID"];
    }

    /// <summary>
    /// Everything the server holds. Every request runs under <see cref="Lock"/>.
    /// </summary>
    public sealed class Store
    {
        internal static readonly string[] ListNames = { "Tasks", "Events", "Goals", "Projects", "Resources", "Income", "Expenses", "Balances", "BudgetIncome", "BudgetExpenses" };
        internal static readonly string[] Platforms = { "Facebook", "Twitter", "Instagram", "YouTube", "SoundCloud", "LoudUp" };

        // Lists the client reads without null checks, per collection.
        private static readonly Dictionary<string, string[]> _ArrayFields = new Dictionary<string, string[]>
        {
            ["Tasks"] = new[] { "UserIDs", "ResourceIDs" },
            ["Events"] = new[] { "Notes", "Attendances", "ResourceIDs" },
            ["Goals"] = new[] { "History" },
            ["Resources"] = new[] { "Tags" },
            ["Income"] = new[] { "ReceiptIDs" },
            ["Expenses"] = new[] { "ReceiptIDs", "Breakdown" },
        };

        // Fields a PUT cannot change: they have endpoints of their own, or are the stored file's.
        private static readonly Dictionary<string, string[]> _KeptFields = new Dictionary<string, string[]>
        {
            ["Tasks"] = new[] { "ResourceIDs" },
            ["Events"] = new[] { "Notes", "Attendances", "ResourceIDs" },
            ["Resources"] = new[] { "Type", "FileType", "FileID", "CreatedBy", "CreatedDate" },
        };

        internal readonly object Lock = new object();
        private readonly TimeSpan _TokenLifetime;
        private readonly JArray _Currencies, _PricingPlans, _Quotes;
        private readonly Dictionary<string, UserRec> _Users = new Dictionary<string, UserRec>();
        private readonly Dictionary<string, TokenRec> _Tokens = new Dictionary<string, TokenRec>();
        private readonly Dictionary<string, string> _RefreshTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _Identities = new Dictionary<string, string>();
        private readonly Dictionary<string, (string Code, DateTimeOffset Expires)> _ResetCodes = new Dictionary<string, (string, DateTimeOffset)>();
        private readonly Dictionary<string, ArtistRec> _Artists = new Dictionary<string, ArtistRec>();
        private readonly Dictionary<string, (string ArtistID, DateTimeOffset Expires)> _Invites = new Dictionary<string, (string, DateTimeOffset)>();
        private readonly Dictionary<string, string> _Receipts = new Dictionary<string, string>();
        private readonly HashSet<string> _AcceptReceipts = new HashSet<string>();
        private readonly List<JObject> _Exports = new List<JObject>();

        internal Store(string dataFile, TimeSpan tokenLifetime)
        {
            _TokenLifetime = tokenLifetime;
            var data = (JObject)ApiServer.Parse(System.IO.File.ReadAllText(dataFile));
            _Currencies = (JArray)data["Currencies"];
            _PricingPlans = (JArray)data["PricingPlans"];
            _Quotes = (JArray)data["Quotes"];
        }

        #region For tests (in-process only)

        /// <summary>
        /// Marks an artist as subscribed, as a verified store purchase would. Not reachable over HTTP.
        /// </summary>
        public void MarkSubscribed(string artistID)
        {
            lock (Lock)
            {
                _Artists[artistID].Subscribed = true;
            }
        }

        /// <summary>
        /// Holds insights (JSON, shaped as GET …/SocialProfile/{platform}/Insights answers) for a
        /// connected platform of an artist, as the backend's fetch from the network would.
        /// </summary>
        public void PutInsights(string artistID, string platform, string json)
        {
            lock (Lock)
            {
                var artist = _Artists[artistID];
                platform = Platform(platform);
                if (!artist.SocialCredentials.ContainsKey(platform))
                {
                    throw new InvalidOperationException($"{platform} is not connected.");
                }
                artist.Insights[platform] = (JObject)ApiServer.Parse(json);
            }
        }

        /// <summary>
        /// The credential (page token, OAuth token, channel id or user name) an artist's profile
        /// on a platform was connected with, or null.
        /// </summary>
        public string GetSocialCredential(string artistID, string platform)
        {
            lock (Lock)
            {
                return _Artists[artistID].SocialCredentials.GetValueOrDefault(Platform(platform));
            }
        }

        /// <summary>
        /// Makes receipts posted for this artist count as verified: the answer is true and the
        /// artist subscribed. Not reachable over HTTP.
        /// </summary>
        public void AcceptReceipts(string artistID)
        {
            lock (Lock)
            {
                _AcceptReceipts.Add(artistID);
            }
        }

        /// <summary>
        /// The tree GET /Account/Me answers for this e-mail, or null for an unknown one.
        /// </summary>
        public JObject GetUserTree(string email)
        {
            lock (Lock)
            {
                var user = FindUser(email);
                return user == null ? null : UserTree(user);
            }
        }

        /// <summary>
        /// The whole stored artist (private resources included), or null.
        /// </summary>
        public JObject GetArtistTree(string artistID)
        {
            lock (Lock)
            {
                return _Artists.TryGetValue(artistID, out var artist) ? ArtistTree(artist, null) : null;
            }
        }

        /// <summary>
        /// The password-reset code last sent to this e-mail (also written to the console), or null.
        /// </summary>
        public string GetResetCode(string email)
        {
            lock (Lock)
            {
                var user = FindUser(email);
                return user != null && _ResetCodes.TryGetValue(user.ID, out var code) ? code.Code : null;
            }
        }

        /// <summary>
        /// A stored file (receipt or vault file) of an artist, or null.
        /// </summary>
        public JObject GetStoredFile(string artistID, string fileID)
        {
            lock (Lock)
            {
                return _Artists.TryGetValue(artistID, out var artist) && artist.Files.TryGetValue(fileID, out var file) ? (JObject)file.DeepClone() : null;
            }
        }

        /// <summary>
        /// Finance exports asked for so far: {ArtistID, Email, Kind, Request}.
        /// </summary>
        public IReadOnlyList<JObject> GetExports()
        {
            lock (Lock)
            {
                return _Exports.Select(e => (JObject)e.DeepClone()).ToList();
            }
        }

        #endregion

        #region Accounts and tokens

        internal static string NewID() => Guid.NewGuid().ToString();
        private static string NewSecret() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
        private static byte[] HashPassword(string password, byte[] salt) => Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32);

        private UserRec FindUser(string email)
        {
            email = email?.Trim();
            return _Users.Values.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        private static void SetPassword(UserRec user, string password)
        {
            if (string.IsNullOrEmpty(password) || password.Length < 8)
            {
                throw new ApiError(400, message: "The password must be at least 8 characters long.");
            }
            user.Salt = RandomNumberGenerator.GetBytes(16);
            user.Hash = HashPassword(password, user.Salt);
        }

        internal void Register(JObject body)
        {
            var email = ((string)body["Email"])?.Trim();
            var password = (string)body["Password"];
            if (string.IsNullOrEmpty(email) || !email.Contains('@') || (body["ConfirmPassword"]?.Type == JTokenType.String && (string)body["ConfirmPassword"] != password))
            {
                throw new ApiError(400, message: "The e-mail or password is not valid.");
            }
            if (FindUser(email) != null)
            {
                throw new ApiError(409, message: "An account with this e-mail already exists.");
            }
            var user = NewUser(email, (string)body["FirstName"], (string)body["LastName"], (string)body["SignupPlatform"], (bool?)body["MarketingOptIn"] ?? false);
            user.Source = (string)body["Source"];
            SetPassword(user, password);
            _Users[user.ID] = user;
        }

        private static UserRec NewUser(string email, string firstName, string lastName, string platform, bool marketingOptIn)
        {
            return new UserRec { ID = NewID(), Email = email, FirstName = firstName, LastName = lastName, SignupPlatform = platform, MarketingOptIn = marketingOptIn };
        }

        internal JObject IssueToken(UserRec user)
        {
            var now = DateTimeOffset.UtcNow;
            var expires = now + _TokenLifetime;
            var access = NewSecret();
            var refresh = NewSecret();
            _Tokens[access] = new TokenRec { UserID = user.ID, Expires = expires };
            _RefreshTokens[refresh] = user.ID;
            return new JObject
            {
                ["access_token"] = access,
                ["token_type"] = "bearer",
                ["expires_in"] = (int)_TokenLifetime.TotalSeconds,
                ["refresh_token"] = refresh,
                ["userName"] = user.Email,
                ["userID"] = user.ID,
                [".issued"] = now.ToString("R"),
                [".expires"] = expires.ToString("R"),
            };
        }

        /// <summary>
        /// POST /Token with the password or refresh_token grant; the client HTML-encodes the user
        /// name (and the password of the password grant).
        /// </summary>
        internal JObject Token(JObject body)
        {
            string Field(string name) => (string)body.GetValue(name, StringComparison.OrdinalIgnoreCase);
            var grant = Field("Grant_Type");
            var user = FindUser(WebUtility.HtmlDecode(Field("Username")));
            var invalid = new ApiError(400, new JObject { ["error"] = "invalid_grant", ["error_description"] = "The user name or password is incorrect." });
            if (grant == "password")
            {
                var password = WebUtility.HtmlDecode(Field("Password") ?? string.Empty);
                if (user?.Hash == null || !CryptographicOperations.FixedTimeEquals(user.Hash, HashPassword(password, user.Salt)))
                {
                    throw invalid;
                }
            }
            else if (grant == "refresh_token")
            {
                var refresh = Field("Password") ?? string.Empty;
                if (user == null || !_RefreshTokens.TryGetValue(refresh, out var owner) || owner != user.ID)
                {
                    throw invalid;
                }
                _RefreshTokens.Remove(refresh);
            }
            else
            {
                throw new ApiError(400, new JObject { ["error"] = "unsupported_grant_type" });
            }
            return IssueToken(user);
        }

        /// <summary>
        /// Resolves the bearer token. An external-login token whose identity is not registered yet
        /// only passes where <paramref name="allowUnregistered"/> is set.
        /// </summary>
        internal (TokenRec Token, UserRec User) Authenticate(string header, bool allowUnregistered)
        {
            if (header == null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                || !_Tokens.TryGetValue(header.Substring(7).Trim(), out var token) || token.Expires <= DateTimeOffset.UtcNow)
            {
                throw new ApiError(401, message: "Authorization has been denied for this request.");
            }
            var userID = token.UserID ?? (token.Identity != null && _Identities.TryGetValue(token.Identity, out var linked) ? linked : null);
            _Users.TryGetValue(userID ?? string.Empty, out var user);
            if (user == null && !allowUnregistered)
            {
                throw new ApiError(401, message: "Authorization has been denied for this request.");
            }
            return (token, user);
        }

        internal JToken ForgotPassword(JObject body)
        {
            var validity = TimeSpan.FromHours(2);
            var user = FindUser((string)body["Email"]);
            if (user != null)
            {
                var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                _ResetCodes[user.ID] = (code, DateTimeOffset.UtcNow + validity);
                // In this stub no e-mail goes out: the console line and GetResetCode are the only
                // ways a test gets the code. The answer is the two-hour validity either way, so an
                // unknown e-mail cannot be told from a known one.
                Console.WriteLine($"[api] password reset code for {user.Email}: {code} (valid {validity.TotalHours} h)");
            }
            return JToken.FromObject(validity);
        }

        internal void ResetPassword(JObject body)
        {
            var user = FindUser((string)body["Email"]);
            var code = ((string)body["Code"])?.Trim();
            if (user == null || !_ResetCodes.TryGetValue(user.ID, out var sent) || sent.Code != code || sent.Expires < DateTimeOffset.UtcNow)
            {
                throw new ApiError(400, message: "The e-mail or code is not valid.");
            }
            SetPassword(user, (string)body["Password"]);
            _ResetCodes.Remove(user.ID);
        }

        internal void DeleteAccount(UserRec user)
        {
            _Users.Remove(user.ID);
            _ResetCodes.Remove(user.ID);
            foreach (var key in _Tokens.Where(t => t.Value.UserID == user.ID).Select(t => t.Key).ToList())
            {
                _Tokens.Remove(key);
            }
            foreach (var key in _RefreshTokens.Where(t => t.Value == user.ID).Select(t => t.Key).ToList())
            {
                _RefreshTokens.Remove(key);
            }
            foreach (var key in _Identities.Where(t => t.Value == user.ID).Select(t => t.Key).ToList())
            {
                _Identities.Remove(key);
            }
            foreach (var artist in _Artists.Values.ToList())
            {
                artist.Members.RemoveAll(m => m.UserID == user.ID);
                if (artist.Members.Count == 0)
                {
                    _Artists.Remove(artist.ID);
                }
            }
        }

        /// <summary>
        /// The web start page of an external login: a token for an identity of that provider (the
        /// same identity again for the same e-mail), to be put in the redirect.
        /// </summary>
        internal string ExternalToken(string provider, string email)
        {
            // Answers the redirect's fragment: access_token, token_type and expires_in.
            var access = NewSecret();
            var identity = provider + ":" + (string.IsNullOrWhiteSpace(email) ? NewID() : email.Trim().ToLowerInvariant());
            _Tokens[access] = new TokenRec { Identity = identity, Provider = provider, Email = email, Expires = DateTimeOffset.UtcNow + _TokenLifetime };
            return $"access_token={access}&token_type=bearer&expires_in={(int)_TokenLifetime.TotalSeconds}";
        }

        internal JObject UserInfo(TokenRec token, UserRec user)
        {
            return new JObject
            {
                ["ID"] = user?.ID,
                ["Email"] = user?.Email ?? token.Email,
                ["HasRegistered"] = user != null,
                ["LoginProvider"] = token.Provider,
            };
        }

        internal JObject RegisterExternal(TokenRec token, UserRec user, JObject body)
        {
            var email = ((string)body["Email"])?.Trim();
            if (token.Identity == null || user != null || string.IsNullOrEmpty(email) || !email.Contains('@'))
            {
                throw new ApiError(400, message: "The request is invalid.");
            }
            if (FindUser(email) != null)
            {
                throw new ApiError(409, message: "An account with this e-mail already exists.");
            }
            user = NewUser(email, string.Empty, string.Empty, (string)body["SignupPlatform"], (bool?)body["MarketingOptIn"] ?? false);
            _Users[user.ID] = user;
            _Identities[token.Identity] = user.ID;
            return IssueToken(user);
        }

        #endregion

        #region Trees

        internal static JObject SyncFields(JObject o, int version = 0)
        {
            o["ClientID"] = null;
            o["Version"] = version;
            o["SyncedToServer"] = true;
            o["UpdateAction"] = 0;
            return o;
        }

        internal static JObject EmptySocial() => new JObject(Platforms.Select(p => new JProperty(p, null)));

        internal JObject UserTree(UserRec user)
        {
            var artists = _Artists.Values.Where(a => a.Members.Any(m => m.UserID == user.ID)).Select(a => ArtistTree(a, user.ID));
            return SyncFields(new JObject
            {
                ["ID"] = user.ID,
                ["Email"] = user.Email,
                ["FirstName"] = user.FirstName,
                ["LastName"] = user.LastName,
                ["Artists"] = new JArray(artists),
                ["CurrentArtistID"] = null,
            });
        }

        /// <summary>
        /// The whole artist as its member <paramref name="viewerID"/> sees it: every list present,
        /// other members' private resources left out.
        /// </summary>
        internal JObject ArtistTree(ArtistRec artist, string viewerID)
        {
            JArray List(string name) => new JArray(artist.Lists[name].Select(o => o.DeepClone()));
            var members = artist.Members.Where(m => _Users.ContainsKey(m.UserID)).Select(m => SyncFields(new JObject
            {
                ["ID"] = m.UserID,
                ["FirstName"] = _Users[m.UserID].FirstName,
                ["LastName"] = _Users[m.UserID].LastName,
                ["MemberType"] = m.Type,
            }));
            var resources = artist.Lists["Resources"].Where(r => viewerID == null || !IsPrivate(r) || (string)r["CreatedBy"] == viewerID);
            var tree = (JObject)artist.Core.DeepClone();
            tree["Events"] = List("Events");
            tree["InvitationCodes"] = new JArray(artist.Codes.Select(c => c.DeepClone()));
            tree["Tasks"] = List("Tasks");
            tree["Finances"] = SyncFields(new JObject
            {
                ["Income"] = List("Income"),
                ["Expenses"] = List("Expenses"),
                ["Balances"] = List("Balances"),
                ["Budget"] = SyncFields(new JObject { ["Income"] = List("BudgetIncome"), ["Expenses"] = List("BudgetExpenses") }),
            });
            tree["Opportunities"] = new JArray();
            tree["Goals"] = List("Goals");
            tree["Contacts"] = new JArray();
            tree["Members"] = new JArray(members);
            tree["Resources"] = new JArray(resources.Select(r => r.DeepClone()));
            tree["Projects"] = List("Projects");
            tree["Social"] = artist.Social.DeepClone();
            tree["HasActiveSubscription"] = artist.Subscribed;
            return tree;
        }

        private static bool IsPrivate(JObject resource)
        {
            var visibility = resource["Visibility"];
            return visibility?.Type == JTokenType.Integer ? (int)visibility == 1 : string.Equals((string)visibility, "Private", StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Artists, invitations, purchases, social

        internal ArtistRec ArtistFor(UserRec user, string artistID)
        {
            if (!_Artists.TryGetValue(artistID, out var artist))
            {
                throw new ApiError(404, message: "No such artist.");
            }
            if (!artist.Members.Any(m => m.UserID == user.ID))
            {
                throw new ApiError(403, message: "You are not a member of this artist.");
            }
            return artist;
        }

        private void SetCore(JObject core, JObject body)
        {
            var name = ((string)body["DisplayName"])?.Trim();
            var currency = (string)body["DefaultCurrencyID"];
            var type = body["ArtistType"];
            var typeName = type?.Type == JTokenType.Integer ? ((int)type == 0 ? "Individual" : (int)type == 1 ? "Band" : null)
                : new[] { "Individual", "Band" }.FirstOrDefault(t => string.Equals(t, (string)type, StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrEmpty(name) || typeName == null || !_Currencies.Any(c => (string)c["ID"] == currency))
            {
                throw new ApiError(400, message: "The artist's name, currency or type is not valid.");
            }
            core["DisplayName"] = name;
            core["DefaultCurrencyID"] = currency;
            core["ArtistType"] = typeName;
            core["Version"] = ((int?)core["Version"] ?? 0) + 1;
        }

        internal JObject CreateArtist(UserRec user, JObject body)
        {
            var core = SyncFields(new JObject { ["ID"] = NewID() });
            SetCore(core, body);
            var artist = new ArtistRec { Core = core };
            artist.Members.Add((user.ID, 0));
            _Artists[artist.ID] = artist;
            return ArtistTree(artist, user.ID);
        }

        internal JObject UpdateArtist(ArtistRec artist, UserRec user, JObject body)
        {
            SetCore(artist.Core, body);
            return ArtistTree(artist, user.ID);
        }

        internal JObject CreateInvitationCode(ArtistRec artist)
        {
            string code;
            do
            {
                code = new string(Enumerable.Range(0, 6).Select(_ => (char)('A' + RandomNumberGenerator.GetInt32(26))).ToArray());
            }
            while (_Invites.ContainsKey(code));
            var expires = DateTimeOffset.UtcNow.AddDays(7);
            _Invites[code] = (artist.ID, expires);
            var invitation = SyncFields(new JObject { ["ID"] = NewID(), ["Code"] = code, ["ExpiryDate"] = expires }, 1);
            artist.Codes.Add(invitation);
            return invitation;
        }

        internal JObject Redeem(UserRec user, string code)
        {
            code = code?.Trim().ToUpperInvariant() ?? string.Empty;
            if (!_Invites.TryGetValue(code, out var invite) || invite.Expires < DateTimeOffset.UtcNow || !_Artists.TryGetValue(invite.ArtistID, out var artist))
            {
                throw new ApiError(404, message: "The invitation code is not valid or has expired.");
            }
            if (artist.Members.Any(m => m.UserID == user.ID))
            {
                throw new ApiError(409, message: "You already have access to this profile.");
            }
            artist.Members.Add((user.ID, 1));
            return ArtistTree(artist, user.ID);
        }

        /// <summary>
        /// Receipts are recorded, never verified: the answer is false (unpaid) unless a test's own
        /// call accepts this artist's receipts (AcceptReceipts). A receipt already recorded for
        /// another artist is a 409.
        /// </summary>
        internal JToken GooglePurchase(ArtistRec artist, JObject receipt)
        {
            var key = (string)receipt["PurchaseToken"];
            if (string.IsNullOrEmpty(key) && (string)receipt["TransactionId"] != "TEST")
            {
                key = (string)receipt["TransactionId"];
            }
            if (!string.IsNullOrEmpty(key))
            {
                if (_Receipts.TryGetValue(key, out var owner) && owner != artist.ID)
                {
                    throw new ApiError(409, message: "This receipt belongs to another profile.");
                }
                _Receipts[key] = artist.ID;
            }
            artist.Subscribed |= _AcceptReceipts.Contains(artist.ID);
            return new JValue(_AcceptReceipts.Contains(artist.ID));
        }

        private static string Platform(string name)
        {
            return Platforms.FirstOrDefault(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new ApiError(404, message: "Unknown platform.");
        }

        /// <summary>
        /// Stores the credential (page token, OAuth token, channel id or user name); the profile
        /// counts stay at zero, as nothing is fetched from the network.
        /// </summary>
        internal JObject SetSocialProfile(ArtistRec artist, UserRec user, string platform, string value)
        {
            platform = Platform(platform);
            value = value?.Trim();
            var byName = platform == "YouTube" || platform == "SoundCloud" || platform == "LoudUp";
            if (string.IsNullOrEmpty(value) || (byName && !value.All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '-' || ch == '.')))
            {
                throw new ApiError(404, message: $"The {platform} profile was not found.");
            }
            var display = (string)artist.Core["DisplayName"];
            var metric = platform == "Facebook" ? "Likes" : platform == "YouTube" ? "Subscribers" : platform == "LoudUp" ? "Connections" : "Followers";
            artist.SocialCredentials[platform] = value;
            artist.Social[platform] = new JObject
            {
                ["ID"] = byName ? value : NewID(),
                ["Username"] = byName && platform != "YouTube" ? value : display.Replace(" ", string.Empty).ToLowerInvariant(),
                ["Name"] = display,
                ["IsConfigured"] = true,
                ["Current"] = 0,
                ["Metric"] = metric,
                ["Previous"] = 0,
                ["PreviousPeriod"] = "Last week",
            };
            artist.Core["Version"] = (int)artist.Core["Version"] + 1;
            return ArtistTree(artist, user.ID);
        }

        internal JObject DeleteSocialProfile(ArtistRec artist, UserRec user, string platform)
        {
            platform = Platform(platform);
            artist.SocialCredentials.Remove(platform);
            artist.Insights.Remove(platform);
            artist.Social[platform] = null;
            artist.Core["Version"] = (int)artist.Core["Version"] + 1;
            return ArtistTree(artist, user.ID);
        }

        /// <summary>
        /// The insights held for a connected platform; none held: empty but well formed.
        /// </summary>
        internal static JObject Insights(ArtistRec artist, string platform)
        {
            platform = Platform(platform);
            if (artist.SocialCredentials.ContainsKey(platform) && artist.Insights.TryGetValue(platform, out var held))
            {
                return (JObject)held.DeepClone();
            }
            var (first, second) = platform switch
            {
                "Twitter" => ("PopularTweets", "LatestTweets"),
                "YouTube" => ("PopularVideos", "LatestVideos"),
                "SoundCloud" => ("PopularTracks", "LatestTracks"),
                "LoudUp" => ("PopularTracks", "PopularVideos"),
                _ => ("PopularPosts", "LatestPosts"),
            };
            var today = DateTime.SpecifyKind(DateTime.UtcNow.Date, DateTimeKind.Unspecified);
            return new JObject
            {
                ["Insights"] = new JObject(),
                ["StartDate"] = today.AddDays(-28),
                ["LastUpdated"] = today,
                [first] = new JArray(),
                [second] = new JArray(),
            };
        }

        #endregion

        #region Synced items

        internal static JObject Find(ArtistRec artist, string list, string id)
        {
            return artist.Lists[list].FirstOrDefault(o => (string)o["ID"] == id);
        }

        internal static JObject Get(ArtistRec artist, string list, string id)
        {
            return Find(artist, list, id) ?? throw new ApiError(404, message: "No such item.");
        }

        private static void Prepare(string list, JObject item, UserRec user)
        {
            if ((list == "Tasks" || list == "Events" || list == "Projects") && string.IsNullOrWhiteSpace((string)item["Name"]))
            {
                throw new ApiError(400, message: "A name is required.");
            }
            foreach (var field in _ArrayFields.GetValueOrDefault(list, Array.Empty<string>()))
            {
                if (item[field] is not JArray)
                {
                    item[field] = new JArray();
                }
            }
            if (list == "Expenses" && ((JArray)item["Breakdown"]).Count == 0)
            {
                throw new ApiError(400, message: "An expense needs at least one breakdown line.");
            }
            if ((list == "Projects" || list == "Resources") && string.IsNullOrEmpty((string)item["CreatedBy"]))
            {
                item["CreatedBy"] = user.ID;
            }
            foreach (var field in new[] { "Notes", "Attendances", "Breakdown" })
            {
                foreach (var child in (item[field] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
                {
                    if (string.IsNullOrEmpty((string)child["ID"]))
                    {
                        child["ID"] = NewID();
                        child["Version"] = 1;
                        child["SyncedToServer"] = true;
                    }
                    if (field != "Breakdown" && string.IsNullOrEmpty((string)child["UserID"]))
                    {
                        child["UserID"] = user.ID;
                    }
                }
            }
            item["SyncedToServer"] = true;
        }

        internal static JObject Create(ArtistRec artist, string list, JObject item, UserRec user)
        {
            Prepare(list, item, user);
            item["ID"] = NewID();
            item["Version"] = 1;
            artist.Lists[list].Add(item);
            return item;
        }

        /// <summary>
        /// A PUT carrying an older Version than the stored one is a 409 with the stored item.
        /// </summary>
        internal static JObject Update(ArtistRec artist, string list, string id, JObject item, UserRec user)
        {
            var stored = Get(artist, list, id);
            var version = (int?)stored["Version"] ?? 0;
            if (((int?)item["Version"] ?? 0) < version)
            {
                throw new ApiError(409, stored);
            }
            foreach (var field in _KeptFields.GetValueOrDefault(list, Array.Empty<string>()))
            {
                item[field] = stored[field]?.DeepClone();
            }
            Prepare(list, item, user);
            item["ID"] = id;
            item["Version"] = version + 1;
            var items = artist.Lists[list];
            items[items.IndexOf(stored)] = item;
            return item;
        }

        internal static void Delete(ArtistRec artist, string list, string id)
        {
            var stored = Get(artist, list, id);
            artist.Lists[list].Remove(stored);
            if (list == "Resources")
            {
                // Links go with it, as the app removes them locally (no Version change).
                artist.Files.Remove((string)stored["FileID"] ?? string.Empty);
                foreach (var linked in artist.Lists["Tasks"].Concat(artist.Lists["Events"]))
                {
                    ((JArray)linked["ResourceIDs"]).Where(r => (string)r == id).ToList().ForEach(r => r.Remove());
                }
            }
        }

        /// <summary>
        /// Deletes a project and its tasks, or unlinks them (as the app does locally, so their
        /// Version is kept).
        /// </summary>
        internal static void DeleteProject(ArtistRec artist, string id, bool deleteTasks)
        {
            Delete(artist, "Projects", id);
            var tasks = artist.Lists["Tasks"];
            if (deleteTasks)
            {
                tasks.RemoveAll(t => (string)t["ProjectID"] == id);
            }
            else
            {
                tasks.Where(t => (string)t["ProjectID"] == id).ToList().ForEach(t => t["ProjectID"] = null);
            }
        }

        internal static JObject Link(ArtistRec artist, string list, string id, string resourceID)
        {
            var item = Get(artist, list, id);
            if (string.IsNullOrEmpty(resourceID) || Find(artist, "Resources", resourceID) == null)
            {
                throw new ApiError(400, message: "No such resource.");
            }
            var links = (JArray)item["ResourceIDs"];
            if (!links.Any(r => (string)r == resourceID))
            {
                links.Add(resourceID);
                item["Version"] = (int)item["Version"] + 1;
            }
            return item;
        }

        /// <summary>
        /// The app drops the link locally without reading an answer, so the Version is kept.
        /// </summary>
        internal static void Unlink(ArtistRec artist, string list, string id, string resourceID)
        {
            var link = ((JArray)Get(artist, list, id)["ResourceIDs"]).FirstOrDefault(r => (string)r == resourceID);
            if (link == null)
            {
                throw new ApiError(404, message: "The resource is not linked.");
            }
            link.Remove();
        }

        /// <summary>
        /// One attendance per (event, user): a second post updates it, or is a 409 with the stored
        /// one when its Version is older.
        /// </summary>
        internal static JObject Attend(ArtistRec artist, string eventID, JObject item, UserRec user)
        {
            var attendances = (JArray)Get(artist, "Events", eventID)["Attendances"];
            var status = item["Status"];
            if (!(status?.Type == JTokenType.Integer ? (int)status is >= 0 and <= 2 : new[] { "Attending", "NotAttending", "Pending" }.Contains((string)status)))
            {
                throw new ApiError(400, message: "The attendance status is not valid.");
            }
            var userID = (string)item["UserID"] ?? user.ID;
            if (!artist.Members.Any(m => m.UserID == userID))
            {
                throw new ApiError(400, message: "The user is not a member.");
            }
            item["UserID"] = userID;
            item["SyncedToServer"] = true;
            var stored = attendances.OfType<JObject>().FirstOrDefault(a => (string)a["UserID"] == userID);
            if (stored == null)
            {
                item["ID"] = NewID();
                item["Version"] = 1;
                attendances.Add(item);
                return item;
            }
            var version = (int?)stored["Version"] ?? 0;
            if (((int?)item["Version"] ?? 0) < version)
            {
                throw new ApiError(409, stored);
            }
            item["ID"] = stored["ID"];
            item["Version"] = version + 1;
            stored.Replace(item);
            return item;
        }

        internal static JObject AddNote(ArtistRec artist, string eventID, JObject note, UserRec user)
        {
            var notes = (JArray)Get(artist, "Events", eventID)["Notes"];
            note["ID"] = NewID();
            note["Version"] = 1;
            note["SyncedToServer"] = true;
            note["UserID"] = (string)note["UserID"] ?? user.ID;
            notes.Add(note);
            return note;
        }

        internal static void DeleteNote(ArtistRec artist, string eventID, string noteID)
        {
            var notes = (JArray)Get(artist, "Events", eventID)["Notes"];
            var note = notes.OfType<JObject>().FirstOrDefault(n => (string)n["ID"] == noteID) ?? throw new ApiError(404, message: "No such note.");
            note.Remove();
        }

        #endregion

        #region Files, exports, reference data

        private static readonly Dictionary<string, string> _ContentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".png"] = "image/png", [".gif"] = "image/gif",
            [".pdf"] = "application/pdf", [".wav"] = "audio/wav", [".mp3"] = "audio/mpeg", [".m4a"] = "audio/mp4",
        };

        /// <summary>
        /// Stores base64 bytes as a File; 400 when they are missing or not base64.
        /// </summary>
        internal static JObject StoreFile(ArtistRec artist, UserRec user, string filename, string data, string description)
        {
            byte[] bytes;
            try
            {
                bytes = Convert.FromBase64String(data ?? string.Empty);
            }
            catch (FormatException)
            {
                throw new ApiError(400, message: "The file data is not base64.");
            }
            if (bytes.Length == 0)
            {
                throw new ApiError(400, message: "The file is empty.");
            }
            filename = string.IsNullOrWhiteSpace(filename) ? "file" : filename;
            var file = SyncFields(new JObject
            {
                ["ID"] = NewID(),
                ["Length"] = bytes.LongLength,
                ["UploadDate"] = DateTimeOffset.UtcNow,
                ["Filename"] = filename,
                ["Data"] = bytes,
                ["MetaData"] = new JObject
                {
                    ["ContentType"] = _ContentTypes.GetValueOrDefault(Path.GetExtension(filename), "application/octet-stream"),
                    ["Description"] = description,
                    ["UploadedBy"] = user.ID,
                },
            }, 1);
            artist.Files[(string)file["ID"]] = file;
            return file;
        }

        internal static JObject GetFile(ArtistRec artist, string fileID)
        {
            return artist.Files.TryGetValue(fileID ?? string.Empty, out var file) ? file : throw new ApiError(404, message: "No such file.");
        }

        /// <summary>
        /// POST /Resources: a text note, or a file whose DataString is stored as a File.
        /// </summary>
        internal static JObject CreateResource(ArtistRec artist, JObject item, UserRec user)
        {
            var data = (string)item["DataString"];
            var filename = (string)item["Filename"];
            item.Remove("DataString");
            item.Remove("Filename");
            var type = item["Type"];
            var isFile = type?.Type == JTokenType.Integer ? (int)type == 1 : string.Equals((string)type, "File", StringComparison.OrdinalIgnoreCase);
            item["FileID"] = isFile ? StoreFile(artist, user, filename ?? (string)item["Name"], data, null)["ID"] : null;
            return Create(artist, "Resources", item, user);
        }

        internal void Export(ArtistRec artist, UserRec user, string kind, JObject request)
        {
            bool InRange(string field, int max, bool optional) =>
                request[field] == null || request[field].Type == JTokenType.Null ? optional : (int)request[field] >= 0 && (int)request[field] <= max;
            var valid = kind == "Transactions"
                ? InRange("ItemType", 2, true) && InRange("Format", 2, false)
                : InRange("ItemType", 1, false) && InRange("BudgetPeriod", 3, false) && InRange("Format", 2, false);
            if (!valid)
            {
                throw new ApiError(400, message: "The export options are not valid.");
            }
            var export = new JObject { ["ArtistID"] = artist.ID, ["Email"] = user.Email, ["Kind"] = kind, ["Request"] = request };
            // No file is built or sent here. The request is only kept for GetExports and written
            // to the console.
            _Exports.Add(export);
            Console.WriteLine($"[api] finance export ({kind}) for {user.Email}, artist {artist.ID}: {request.ToString(Formatting.None)}");
        }

        internal JArray Currencies() => (JArray)_Currencies.DeepClone();

        internal JArray PricingPlans() => (JArray)_PricingPlans.DeepClone();

        internal JToken RandomQuote() => _Quotes[Random.Shared.Next(_Quotes.Count)].DeepClone();

        #endregion
    }
}
