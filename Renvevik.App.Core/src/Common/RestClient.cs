/*
 * Sends the app's HTTP requests through one shared HttpClient. Each request method first runs
 * CheckConnectivity, which throws OfflineException or HostUnreachableException, then sends the
 * request, checks the response status and returns the body as a string. Connectivity state comes
 * from the Plugin.Connectivity service resolved from the MvvmCross container and is updated
 * through its change event. SetBearerToken puts an Authorization header and a new SessionID header
 * on the shared client, and both ride on every later request until ClearBearerToken removes them.
 */
using Renvevik.App.Core.Common.Exceptions;
using MvvmCross;
using Plugin.Connectivity.Abstractions;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Common
{
    public class RestClient : IRestClient
    {
        public event EventHandler ConnectedEvent;
        /// <summary>
        /// Static, so every RestClient instance uses the same client and the same default headers.
        /// The first access to Client creates it through that instance's GetHttpClient.
        /// </summary>
        private static HttpClient _Client;
        protected HttpClient Client
        {
            get
            {
                if (_Client == null)
                {
                    _Client = GetHttpClient();
                }

                return _Client;

            }
        }

        private IConnectivity _Connectivity;
        private bool _IsConnected;
        public bool IsConnected
        {
            get { return _IsConnected; }
            // ConnectedEvent fires on every assignment of true, including a repeated true while
            // already connected. Nothing fires when the connection drops.
            private set
            {
                _IsConnected = value;
                if (value)
                {
                    ConnectedEvent?.Invoke(this, new EventArgs());
                }
            }
        }

        public RestClient()
        {
            HaveBearerToken = false;

            // An IConnectivity must be registered in the container before a RestClient is built,
            // or Resolve fails here.
            _Connectivity = Mvx.IoCProvider.Resolve<IConnectivity>();
            _Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            // Seeds the state from the plugin. No one can have subscribed yet, so the
            // ConnectedEvent raised by this assignment reaches no handler.
            IsConnected = _Connectivity.IsConnected;
        }

        /// <summary>
        /// Override point for supplying a differently configured HttpClient. It is only called
        /// while the shared static client is still null.
        /// </summary>
        protected virtual HttpClient GetHttpClient()
        {
            return new HttpClient();
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
           IsConnected = e.IsConnected;
        }

        public bool HaveBearerToken { get; set; }

        public void SetBearerToken(string token)
        {
            Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            HaveBearerToken = true;

            // A new GUID is generated on each call, so every token set starts a new SessionID
            // value.
            Client.DefaultRequestHeaders.Add("SessionID", Guid.NewGuid().ToString());
        }

        public void ClearBearerToken()
        {
            // Drops both headers from the shared client, so requests from any instance go out
            // unauthenticated afterwards.
            Client.DefaultRequestHeaders.Remove("Authorization");
            HaveBearerToken = false;

            Client.DefaultRequestHeaders.Remove("SessionID");
        }

        public async Task<string> Get(string url)
        {
            await CheckConnectivity(url);

            HttpResponseMessage response = await Client.GetAsync(url);
            await response.EnsureSuccessStatusCodeAsync();
            
            return await response.Content.ReadAsStringAsync();
        }
        /// <summary>
        /// Puts the token on this one request message only. It leaves the client's default headers
        /// and HaveBearerToken untouched, and the url must be absolute for new Uri to accept it.
        /// </summary>
        public async Task<string> Get(string url, string token)
        {
            await CheckConnectivity(url);

            var responseMessage = await Client.SendAsync(new HttpRequestMessage() {
                RequestUri = new Uri(url),
                Method = HttpMethod.Get,
                Headers = { { "Authorization", "Bearer " + token } },
            });

            await responseMessage.EnsureSuccessStatusCodeAsync();

            return await responseMessage.Content.ReadAsStringAsync();
        }

        public async Task<string> Post(string url, HttpContent content)
        {
            await CheckConnectivity(url);

            HttpResponseMessage response = await Client.PostAsync(url, content);
            await response.EnsureSuccessStatusCodeAsync();
            
            return await response.Content.ReadAsStringAsync();
        }

        private async Task CheckConnectivity(string url)
        {
            if (IsConnected)
            {
                // new Uri(url) throws for a relative url, so every request method needs an
                // absolute address.
                var uri = new Uri(url);
                // Probes host and port parsed from the url. The port defaults by scheme, for
                // example 443 for https. The plugin's timeout argument is in milliseconds, so the
                // host gets 5 seconds to answer.
                var reachable = await _Connectivity.IsRemoteReachable(uri.Host, uri.Port, 5000);
                if (!reachable)
                {
                    throw new HostUnreachableException();
                }
            }
            else
            {
                throw new OfflineException();
            }
        }  

        public async Task<string> Put(string url, HttpContent content)
        {
            await CheckConnectivity(url);

            HttpResponseMessage response = await Client.PutAsync(url, content);
            await response.EnsureSuccessStatusCodeAsync();

            return await response.Content.ReadAsStringAsync();
        }

        public async Task<string> Delete(string url)
        {
            await CheckConnectivity(url);

            HttpResponseMessage response = await Client.DeleteAsync(url);
            await response.EnsureSuccessStatusCodeAsync();
            
            return await response.Content.ReadAsStringAsync();
        }
    }
}
