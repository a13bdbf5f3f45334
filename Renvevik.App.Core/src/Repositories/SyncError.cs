/*
 * Carries the kind of sync failure that SyncManager records and later shows the user.
 */
using System;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Repositories
{
    public class SyncError
    {
        public SyncErrorType Type { get; set; }

        public SyncError()
        { }

        public SyncError(SyncErrorType type)
        {
            Type = type;
        }
    }
}
