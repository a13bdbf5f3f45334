// Stands in for Xamarin.Essentials (served build throws): Launcher, which records the URIs it is asked to open.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        public static Task OpenAsync(Uri uri)
        {
            lock (OpenedUris)
            {
                OpenedUris.Add(uri);
            }
            return Task.CompletedTask;
        }
    }
}
