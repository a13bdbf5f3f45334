// Stands in for Xamarin.Essentials (served build throws): WebAuthenticator, answered by a settable hook in place of the browser sign-in.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult(IDictionary<string, string> properties)
        {
            Properties = new Dictionary<string, string>(properties);
        }

        public Dictionary<string, string> Properties { get; }

        public string AccessToken => Get("access_token");

        public string IdToken => Get("id_token");

        string Get(string key) => Properties.TryGetValue(key, out var value) ? value : null;
    }

    public static class WebAuthenticator
    {
        // Gets (sign-in url, callback url) and returns what the callback would carry; unset or
        // returning null means the user cancelled, which throws TaskCanceledException as the real one does.
        public static Func<Uri, Uri, WebAuthenticatorResult> AuthenticateHook { get; set; }

        public static async Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            var result = AuthenticateHook?.Invoke(url, callbackUrl);
            if (result == null)
            {
                throw new TaskCanceledException();
            }
            return result;
        }
    }
}
