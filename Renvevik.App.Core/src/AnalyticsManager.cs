/*
 * Base for analytics trackers. Subclasses implement the initialise, account and event-tracking
 * calls, and pass install-level and session-level attribution dictionaries to ProcessBranchData.
 * ProcessBranchData copies the recognised keys into protected fields. GetSuperProperties then
 * turns those fields, plus _UserID, into a string map that events can share. UserSource exposes
 * the install channel to callers. If the session carries an absolute http or https canonical URL,
 * processing the session data also opens that URL in the browser.
 */
using System;
namespace Renvevik.App.Core
{
    using System.Collections.Generic;
    using Common;
    using Models;

    public abstract class AnalyticsManager : IAnalyticsManager
    {
        public string UserSource { get; private set; }

        protected string _BranchCampaign;
        protected string _BranchChannel;
        protected string _BranchMarketingTitle;
        protected string _BranchCanonicalUrl;

        protected bool? _IsFirstSession;
        protected bool _ClickedBranchLink;

        protected string _BranchSessionCampaign;
        protected string _BranchSessionChannel;

        protected string _UserID;

        public abstract void Initialise(object launchOptions);
        public abstract void Register(User user);
        public abstract void Login(User user);
        public abstract void Logout(string userID);
        public abstract void TrackEvent(string action);
        public abstract void TrackEvent(string action, Dictionary<string, object> data);

        public void LogoutComplete()
        {
        }

        /// <summary>
        /// Each group is added only when its guard value is set, so partial data can still give
        /// null values. For example, a channel of "email" with no campaign adds "Channel" = "email"
        /// and "Campaign" = null. The keys are distinct constants, so Add never meets a duplicate.
        /// </summary>
        protected Dictionary<string, string> GetSuperProperties()
        {
            var superProperties = new Dictionary<string, string>();

            if (!string.IsNullOrWhiteSpace(_BranchChannel))
            {
                superProperties.Add("Channel", _BranchChannel);
                superProperties.Add("Campaign", _BranchCampaign);
                superProperties.Add("Campaign Marketing Title", _BranchMarketingTitle);
                superProperties.Add("Campaign Canonical Url", _BranchCanonicalUrl);
            }

            if (!string.IsNullOrWhiteSpace(_UserID))
            {
                superProperties.Add("User ID", _UserID);
            }

            if (!string.IsNullOrWhiteSpace(_BranchSessionChannel))
            {
                superProperties.Add("Session Channel", _BranchSessionChannel);
                superProperties.Add("Session Campaign", _BranchSessionCampaign);
            }

            if (_IsFirstSession != null)
            {
                // A nullable bool's ToString gives "True" or "False" here, since the value was
                // checked for null above.
                superProperties.Add("First Time User", _IsFirstSession.ToString());
                superProperties.Add("Clicked Branch Link", _ClickedBranchLink.ToString());
            }

            return superProperties;
        }

        /// <summary>
        /// Convert.ToBoolean accepts a bool, or a "true"/"false" string in any case, and returns
        /// false for null. Any other string throws a FormatException. Subclasses can override this
        /// to handle other value shapes.
        /// </summary>
        protected virtual bool ConvertBranchValueToBool(object value)
        {
            return Convert.ToBoolean(value);
        }

        /// <summary>
        /// Both dictionaries must be non-null. A key that is absent leaves the matching field as it
        /// was, so repeated calls add to earlier values rather than replacing them all.
        /// </summary>
        protected void ProcessBranchData(Dictionary<string, object> installParams, Dictionary<string, object> sessionParams)
        {
            if (installParams.ContainsKey("~campaign"))
            {
                _BranchCampaign = Convert.ToString(installParams["~campaign"]);
            }

            if (installParams.ContainsKey("~channel"))
            {
                _BranchChannel = Convert.ToString(installParams["~channel"]);
                // UserSource changes only when the install data has a channel. Otherwise it keeps
                // its previous value or null.
                UserSource = _BranchChannel;
            }

            if (installParams.ContainsKey("$marketing_title"))
            {
                _BranchMarketingTitle = Convert.ToString(installParams["$marketing_title"]);
            }

            if (installParams.ContainsKey("$canonical_url"))
            {
                _BranchCanonicalUrl = Convert.ToString(installParams["$canonical_url"]);
            }

            if (sessionParams.ContainsKey("+is_first_session"))
            {
                _IsFirstSession = ConvertBranchValueToBool(sessionParams["+is_first_session"]);
            }

            if (sessionParams.ContainsKey("+clicked_branch_link"))
            {
                _ClickedBranchLink = ConvertBranchValueToBool(sessionParams["+clicked_branch_link"]);
            }

            if (sessionParams.ContainsKey("~campaign"))
            {
                _BranchSessionCampaign = Convert.ToString(sessionParams["~campaign"]);
            }

            if (sessionParams.ContainsKey("~channel"))
            {
                _BranchSessionChannel = Convert.ToString(sessionParams["~channel"]);
            }

            if (sessionParams.ContainsKey("$canonical_url"))
            {
                var url = Convert.ToString(sessionParams["$canonical_url"]);
                if (Uri.TryCreate(url, UriKind.Absolute, out var uri)
                    && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp))
                {
                    Utility.OpenBrowser(url);
                }
            }
        }
    }
}
