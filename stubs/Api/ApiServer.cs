// Stands in for the app's backend (not served here): builds the server and maps every endpoint the app calls under /api/v1.1.
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renvevik.Api
{
    /// <summary>
    /// Build(args) gives the WebApplication; it listens where --urls says. --TokenLifetimeHours
    /// sets the bearer tokens' lifetime (default 14 days).
    /// </summary>
    public static class ApiServer
    {
        public const string BasePath = "/api/v1.1";

        private enum Auth
        {
            None,
            User,
            AnyToken
        }

        /// <summary>
        /// The store of the server built last, for a test's own in-process checks.
        /// </summary>
        public static Store Store { get; private set; }

        /// <summary>
        /// Marks an artist of the last built server as subscribed (no HTTP endpoint does this).
        /// </summary>
        public static void MarkSubscribed(string artistID) => Store.MarkSubscribed(artistID);

        /// <summary>
        /// Puts insights for a connected platform of an artist of the last built server (no HTTP endpoint does this).
        /// </summary>
        public static void PutInsights(string artistID, string platform, string json) => Store.PutInsights(artistID, platform, json);

        /// <summary>
        /// Makes the last built server accept the store receipts posted for this artist (answer
        /// true, artist subscribed), as a verified purchase would; no HTTP endpoint does this.
        /// </summary>
        public static void AcceptReceipts(string artistID) => Store.AcceptReceipts(artistID);

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = 200 * 1024 * 1024);
            var hours = double.TryParse(builder.Configuration["TokenLifetimeHours"], out var h) ? h : 14 * 24;
            var store = new Store(Path.Combine(AppContext.BaseDirectory, "data.json"), TimeSpan.FromHours(hours));
            Store = store;
            var app = builder.Build();
            Map(app.MapGroup(BasePath), store);
            return app;
        }

        /// <summary>
        /// Dates stay the strings the client sent, numbers with a fraction stay decimal.
        /// </summary>
        internal static JToken Parse(string text)
        {
            using var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };
            var token = JToken.ReadFrom(reader);
            if (reader.Read())
            {
                throw new JsonReaderException("Text after the JSON value.");
            }
            return token;
        }

        private static IResult Json(JToken token, int status)
        {
            return Results.Content(token.ToString(Formatting.None), "application/json", Encoding.UTF8, status);
        }

        private sealed class Call
        {
            public HttpContext Http;
            public string Text;
            public TokenRec Token;
            public UserRec User;
            public ArtistRec Artist;

            public string Route(string name) => Http.Request.RouteValues[name] as string;
            public string Query(string name) => Http.Request.Query[name];

            public JToken Body
            {
                get
                {
                    try
                    {
                        return string.IsNullOrWhiteSpace(Text) ? null : Parse(Text);
                    }
                    catch (JsonException)
                    {
                        throw new ApiError(400, message: "The body is not JSON.");
                    }
                }
            }

            public JObject Object => Body as JObject ?? throw new ApiError(400, message: "A JSON object is expected.");

            /// <summary>
            /// Bodies the app sends as a bare, quoted JSON string.
            /// </summary>
            public string String => Body is JValue { Type: JTokenType.String } value ? (string)value : throw new ApiError(400, message: "A JSON string is expected.");
        }

        private static void On(RouteGroupBuilder group, Store store, string verb, string pattern, Func<Call, JToken> handler, Auth auth = Auth.User)
        {
            group.MapMethods(pattern, new[] { verb }, async (HttpContext http) =>
            {
                string text;
                using (var reader = new StreamReader(http.Request.Body, Encoding.UTF8))
                {
                    text = await reader.ReadToEndAsync();
                }
                lock (store.Lock)
                {
                    try
                    {
                        var call = new Call { Http = http, Text = text };
                        if (auth != Auth.None)
                        {
                            (call.Token, call.User) = store.Authenticate(http.Request.Headers.Authorization, auth == Auth.AnyToken);
                        }
                        if (call.Route("a") is string artistID)
                        {
                            call.Artist = store.ArtistFor(call.User, artistID);
                        }
                        var result = handler(call);
                        return result == null ? Results.Ok() : Json(result, 200);
                    }
                    catch (ApiError error)
                    {
                        return error.Content == null ? Results.StatusCode(error.Status) : Json(error.Content, error.Status);
                    }
                    catch (Exception error) when (error is FormatException || error is InvalidCastException || error is ArgumentException || error is JsonException || error is OverflowException)
                    {
                        return Json(new JObject { ["Message"] = "The request is invalid: " + error.Message }, 400);
                    }
                }
            });
        }

        /// <summary>
        /// POST, PUT and DELETE of one kind of synced item under /Artists/{a}/.
        /// </summary>
        private static void Items(RouteGroupBuilder group, Store store, string path, string list, bool post = true, bool put = true, bool delete = true)
        {
            if (post)
            {
                On(group, store, "POST", $"/Artists/{{a}}/{path}", c => Store.Create(c.Artist, list, c.Object, c.User));
            }
            if (put)
            {
                On(group, store, "PUT", $"/Artists/{{a}}/{path}/{{id}}", c => Store.Update(c.Artist, list, c.Route("id"), c.Object, c.User));
            }
            if (delete)
            {
                On(group, store, "DELETE", $"/Artists/{{a}}/{path}/{{id}}", c => { Store.Delete(c.Artist, list, c.Route("id")); return null; });
            }
        }

        private static JArray Providers(string returnUrl, string state, params string[] names)
        {
            return new JArray(names.Select(name => new JObject
            {
                ["Name"] = name,
                ["Url"] = $"{BasePath}/Account/ExternalLogin?provider={name}&response_type=token&redirect_uri={Uri.EscapeDataString(returnUrl ?? string.Empty)}&state={state}",
                ["State"] = state,
            }));
        }

        private static void Map(RouteGroupBuilder g, Store s)
        {
            // Token and account
            On(g, s, "POST", "/Token", c => s.Token(c.Object), Auth.None);
            On(g, s, "POST", "/Account/Register", c => { s.Register(c.Object); return null; }, Auth.None);
            On(g, s, "POST", "/Account/ForgotPassword", c => s.ForgotPassword(c.Object), Auth.None);
            On(g, s, "POST", "/Account/ResetPassword", c => { s.ResetPassword(c.Object); return null; }, Auth.None);
            On(g, s, "GET", "/Account/ExternalLogins", c => Providers(c.Query("returnUrl"), Guid.NewGuid().ToString("N"), "Facebook", "Twitter", "Apple"), Auth.None);
            On(g, s, "GET", "/Account/ExternalLoginsInsights", c => Providers(c.Query("returnUrl"), Guid.NewGuid().ToString("N"), "Facebook", "Instagram", "Twitter"));
            On(g, s, "GET", "/Account/UserInfo", c => s.UserInfo(c.Token, c.User), Auth.AnyToken);
            On(g, s, "POST", "/Account/RegisterExternal", c => s.RegisterExternal(c.Token, c.User, c.Object), Auth.AnyToken);
            On(g, s, "GET", "/Account/Me", c => s.UserTree(c.User));
            On(g, s, "DELETE", "/Account", c => { s.DeleteAccount(c.User); return null; });

            // The web page an external login starts at: no real provider, it signs in straight
            // back to redirect_uri with a token for that provider's identity (?email= picks one).
            g.MapGet("/Account/ExternalLogin", (HttpContext http) =>
            {
                var query = http.Request.Query;
                string fragment;
                lock (s.Lock)
                {
                    fragment = s.ExternalToken(query["provider"], query["email"]);
                }
                var email = string.IsNullOrWhiteSpace(query["email"]) ? string.Empty : "&email=" + Uri.EscapeDataString(query["email"]);
                return Results.Redirect($"{query["redirect_uri"]}#{fragment}&state={Uri.EscapeDataString(query["state"].ToString())}{email}");
            });

            // Reference data
            On(g, s, "GET", "/Currencies", c => s.Currencies());
            On(g, s, "GET", "/PricingPlans", c => s.PricingPlans(), Auth.None);
            On(g, s, "GET", "/Quotes/Random", c => s.RandomQuote());

            // Artists, invitation codes, purchases, social profiles
            On(g, s, "POST", "/Artists", c => s.CreateArtist(c.User, c.Object));
            On(g, s, "GET", "/Artists/{a}", c => s.ArtistTree(c.Artist, c.User.ID));
            On(g, s, "PUT", "/Artists/{a}", c => s.UpdateArtist(c.Artist, c.User, c.Object));
            On(g, s, "POST", "/Artists/{a}/InvitationCodes", c => s.CreateInvitationCode(c.Artist));
            On(g, s, "POST", "/Artists/InvitationCodes/{code}/Redemptions", c => s.Redeem(c.User, c.Route("code")));
            On(g, s, "POST", "/Artists/{a}/PurchaseReceipt/Google", c => s.GooglePurchase(c.Artist, c.Object));
            On(g, s, "PUT", "/Artists/{a}/SocialProfile/{platform}", c => s.SetSocialProfile(c.Artist, c.User, c.Route("platform"), c.String));
            On(g, s, "DELETE", "/Artists/{a}/SocialProfile/{platform}", c => s.DeleteSocialProfile(c.Artist, c.User, c.Route("platform")));
            On(g, s, "GET", "/Artists/{a}/SocialProfile/{platform}/Insights", c => Store.Insights(c.Artist, c.Route("platform")));

            // Tasks, projects, events, goals
            Items(g, s, "Tasks", "Tasks");
            On(g, s, "POST", "/Artists/{a}/Tasks/{id}/Resources", c => Store.Link(c.Artist, "Tasks", c.Route("id"), c.String));
            On(g, s, "DELETE", "/Artists/{a}/Tasks/{id}/Resources/{r}", c => { Store.Unlink(c.Artist, "Tasks", c.Route("id"), c.Route("r")); return null; });
            Items(g, s, "Projects", "Projects", delete: false);
            On(g, s, "DELETE", "/Artists/{a}/Projects/{id}", c =>
            {
                Store.DeleteProject(c.Artist, c.Route("id"), bool.TryParse(c.Query("deleteTasks"), out var deleteTasks) && deleteTasks);
                return null;
            });
            Items(g, s, "Events", "Events");
            On(g, s, "POST", "/Artists/{a}/Events/{id}/Attendance", c => Store.Attend(c.Artist, c.Route("id"), c.Object, c.User));
            On(g, s, "POST", "/Artists/{a}/Events/{id}/Notes", c => Store.AddNote(c.Artist, c.Route("id"), c.Object, c.User));
            On(g, s, "DELETE", "/Artists/{a}/Events/{id}/Notes/{n}", c => { Store.DeleteNote(c.Artist, c.Route("id"), c.Route("n")); return null; });
            On(g, s, "POST", "/Artists/{a}/Events/{id}/Resources", c => Store.Link(c.Artist, "Events", c.Route("id"), c.String));
            On(g, s, "DELETE", "/Artists/{a}/Events/{id}/Resources/{r}", c => { Store.Unlink(c.Artist, "Events", c.Route("id"), c.Route("r")); return null; });
            Items(g, s, "Goals", "Goals");

            // Finances
            Items(g, s, "Finances/Expenses", "Expenses");
            Items(g, s, "Finances/Income", "Income");
            Items(g, s, "Finances/Balances", "Balances", put: false);
            Items(g, s, "Finances/Budget/Income", "BudgetIncome", delete: false);
            Items(g, s, "Finances/Budget/Expenses", "BudgetExpenses", delete: false);
            On(g, s, "POST", "/Artists/{a}/Finances/Receipts", c =>
            {
                var body = c.Object;
                string Field(string name) => (string)body.GetValue(name, StringComparison.OrdinalIgnoreCase);
                return Store.StoreFile(c.Artist, c.User, Field("filename"), Field("dataString"), Field("description"));
            });
            On(g, s, "GET", "/Artists/{a}/Finances/Receipts/{id}", c => Store.GetFile(c.Artist, c.Route("id")));
            On(g, s, "DELETE", "/Artists/{a}/Finances/Receipts/{id}", c => { c.Artist.Files.Remove((string)Store.GetFile(c.Artist, c.Route("id"))["ID"]); return null; });
            On(g, s, "POST", "/Artists/{a}/Finances/Export/Transactions", c => { s.Export(c.Artist, c.User, "Transactions", c.Object); return null; });
            On(g, s, "POST", "/Artists/{a}/Finances/Export/Budget", c => { s.Export(c.Artist, c.User, "Budget", c.Object); return null; });

            // Vault resources
            Items(g, s, "Resources", "Resources", post: false);
            On(g, s, "POST", "/Artists/{a}/Resources", c => Store.CreateResource(c.Artist, c.Object, c.User));
            On(g, s, "GET", "/Artists/{a}/Resources/{id}/File", c => Store.GetFile(c.Artist, (string)Store.Get(c.Artist, "Resources", c.Route("id"))["FileID"]));
        }
    }
}
