/*
 * Exceptions that RestClient.CheckConnectivity throws before any request is sent: one when the
 * device reports no connection, one when the target host does not answer the reachability probe.
 */
using Renvevik.App.Core.Models;
using System;

namespace Renvevik.App.Core.Common.Exceptions
{
    public class OfflineException : Exception
    {
        public OfflineException()
        {
        }
    }

    public class HostUnreachableException : Exception
    {
        public HostUnreachableException()
        {
        }
    }

}
