using System.Net.Http;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Common
{
    public static class HttpResponseMessageExtensions
    {
        /// <summary>
        /// Throws SimpleHttpResponseException with the status and the body when the status is not
        /// a success.
        /// </summary>
        public static async Task EnsureSuccessStatusCodeAsync(this HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            var content = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            response.Content?.Dispose();
            throw new SimpleHttpResponseException(response.StatusCode, content);
        }
    }
}
