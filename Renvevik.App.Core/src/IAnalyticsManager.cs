/*
 * Contract for analytics: startup with launch options, user register, login and logout, and named
 * event tracking with optional data attached, plus the source the user came from.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;

namespace Renvevik.App.Core
{
    public interface IAnalyticsManager
    {
        string UserSource { get; }

        void Initialise(object launchOptions);

        void Register(User user);

        void Login(User user);

        void Logout(string userID);

        void TrackEvent(string action);

        void TrackEvent(string action, Dictionary<string, object> data);
    }
}
