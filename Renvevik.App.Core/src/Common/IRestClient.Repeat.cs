/*
 * Contract for the app's HTTP access: string-returning Get, Post, Put and Delete calls,
 * bearer-token setup and removal, and a connectivity flag with an event raised on connection.
 * RestClient implements it.
 */
using System;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Common
{
    public interface IRestClient
    {
        event EventHandler ConnectedEvent;
        bool IsConnected { get; }
        void ClearBearerToken();
        Task<string> Delete(string url);
        Task<string> Get(string url);
        Task<string> Get(string url, string token);
        Task<string> Post(string url, System.Net.Http.HttpContent content);
        Task<string> Put(string url, System.Net.Http.HttpContent content);
        void SetBearerToken(string token);
    }
}
