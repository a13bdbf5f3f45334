// Stands in for Plugin.Share (not served here): sharing and browser opening that record what was asked.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static bool IsSupported => true;

        public static IShare Current { get; set; } = new ShareStandIn();
    }

    public class ShareStandIn : IShare
    {
        public List<ShareMessage> Shared { get; } = new List<ShareMessage>();

        public List<string> OpenedUrls { get; } = new List<string>();

        /// <summary>
        /// Only records the message and reports success; unlike Plugin.Share, no share sheet
        /// appears.
        /// </summary>
        public Task<bool> Share(ShareMessage message)
        {
            lock (Shared)
            {
                Shared.Add(message);
            }
            return Task.FromResult(true);
        }

        public Task<bool> OpenBrowser(string url, BrowserOptions options = null)
        {
            lock (OpenedUrls)
            {
                OpenedUrls.Add(url);
            }
            return Task.FromResult(true);
        }
    }
}
