/*
 * Contract for App Center event tracking, with or without string properties.
 */
using System.Collections.Generic;

namespace Renvevik.App.Core
{
    public interface IAppCenterManager
    {
        void TrackEvent(string eventName);

        void TrackEvent(string eventName, Dictionary<string, string> properties);
    }
}
