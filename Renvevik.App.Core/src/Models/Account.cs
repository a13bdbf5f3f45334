/*
 * Plain data shapes for sign-up, password login, token responses, the locally kept token,
 * external-provider login, an external registration and a Facebook account. None of them holds
 * logic. TokenResponse is the only type here with JsonProperty attributes, which tie its
 * properties to fixed JSON names. SavedToken keeps a smaller set of fields and stores the expiry
 * as a DateTime.
 */
using System;
using Newtonsoft.Json;

using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Models
{
    public class RegisterInfo
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Source { get; set; }
        public string SignupPlatform { get; set; }
        public bool MarketingOptIn { get; set; }
    }

    /// <summary>
    /// No attribute renames these properties, so a serializer sees Grant_Type with its underscore
    /// exactly as written.
    /// </summary>
    public class LoginInfo
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Grant_Type { get; set; }
    }

    /// <summary>
    /// Each JsonProperty name replaces the C# name when Json.NET reads or writes this type, so a
    /// JSON key such as "access_token" fills AccessToken.
    /// </summary>
    public class TokenResponse
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty(PropertyName = "userName")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "userID")]
        public string UserID { get; set; }

        /// <summary>
        /// The ".issued" and ".expires" values stay as raw strings, and nothing in this type parses
        /// them into dates.
        /// </summary>
        [JsonProperty(PropertyName = ".issued")]
        public string IssuedAt { get; set; }

        [JsonProperty(PropertyName = ".expires")]
        public string ExpiresAt { get; set; }
    }

    /// <summary>
    /// Unlike TokenResponse, this type holds the expiry as a DateTime and has no token type or
    /// issue time.
    /// </summary>
    public class SavedToken
    {
        public string Token { get; set; }
        public string UserID { get; set; }
        public string Email { get; set; }
        public DateTime TokenExpiry { get; set; }
        public string RefreshToken { get; set; }
    }

    public class ExternalLogin
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string State { get; set; }
    }

    public class UserInfo
    {
        public string ID { get; set; }
        public string Email { get; set; }
        public bool HasRegistered { get; set; }
        public string LoginProvider { get; set; }
    }

    public class RegisterExternalBinding
    {
        public string Email { get; set; }
        public string SignupPlatform { get; set; }
        public bool MarketingOptIn { get; set; }
    }

    public class FacebookUserAccount
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string AccessToken { get; set; }
    }
}
