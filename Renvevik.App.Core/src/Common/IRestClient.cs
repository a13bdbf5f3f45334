/*
 * Declares an HTTP client whose calls each return the response body as a string Task, together
 * with a connection flag, a connected event, and members to set, clear and check a bearer token.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Common
{
    public interface IRestClient
    {
        bool IsConnected { get; }
        event System.EventHandler ConnectedEvent;
        
        bool HaveBearerToken { get; set; }
        void SetBearerToken(string token);
        void ClearBearerToken();

        Task<string> Delete(string url);
        Task<string> Get(string url);
        /// <summary>
        /// Overload that takes a token with the call itself, separate from the stored bearer token.
        /// </summary>
        Task<string> Get(string url, string token);
        Task<string> Post(string url, HttpContent content);
        Task<string> Put(string url, HttpContent content);
    }
}
