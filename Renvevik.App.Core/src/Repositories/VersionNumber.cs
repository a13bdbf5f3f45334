/*
 * Records the highest version number seen for one client ID of one model type. SyncManager keeps a
 * cached list of these.
 */
using System;

namespace Renvevik.App.Core.Repositories
{
    public class VersionNumber
    {
        public Type Type { get; set; }
        public string ClientID { get; set; }
        public int Version { get; set; }

        public VersionNumber()
        { }

        public VersionNumber(Type type, string clientID, int version)
        {
            Type = type;
            ClientID = clientID;
            Version = version;
        }
    }
}
