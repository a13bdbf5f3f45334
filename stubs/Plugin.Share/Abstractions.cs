// Stands in for Plugin.Share (not served here): the share interface and the message and browser options the app builds.
using System.Threading.Tasks;

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        Task<bool> Share(ShareMessage message);

        Task<bool> OpenBrowser(string url, BrowserOptions options = null);
    }

    public class ShareMessage
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Url { get; set; }
    }

    public class BrowserOptions
    {
        public bool ChromeShowTitle { get; set; }

        public ShareColor ChromeToolbarColor { get; set; }

        public ShareColor SafariControlTintColor { get; set; }

        public bool UseSafariReaderMode { get; set; }

        public bool UseSafariWebViewController { get; set; }
    }

    public class ShareColor
    {
        public int A { get; set; }

        public int R { get; set; }

        public int G { get; set; }

        public int B { get; set; }
    }
}
