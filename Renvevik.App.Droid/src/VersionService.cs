/*
 * Returns the app's version name from the package manager, using the current top activity resolved
 * through MvvmCross as the context. An empty string is returned when no version name is set.
 */
using MvvmCross;
using Renvevik.App.Core.Services;
using MvvmCross.Platforms.Android;
using Android.Content;

namespace Renvevik.App.Droid
{
    public class VersionService : IVersionService
    {
        public VersionService()
        {
            
        }

        public string GetVersionNumber()
        {
            Context context = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName ?? "";
        }
    }
}
