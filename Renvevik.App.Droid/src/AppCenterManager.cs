/*
 * Forwards events, with or without string properties, straight to App Center Analytics for the
 * core IAppCenterManager interface.
 */
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;

namespace Renvevik.App.Droid
{
    public class AppCenterManager : Core.IAppCenterManager
    {
        public void TrackEvent(string eventName)
        {
            Analytics.TrackEvent(eventName);
        }

        public void TrackEvent(string eventName, Dictionary<string, string> properties)
        {
            Analytics.TrackEvent(eventName, properties);
        }
    }
}
