// Stands in for Plugin.Media (not served here): the camera and photo library, answered by a file path from a hook.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; set; } = new MediaStandIn();

        /// <summary>
        /// Answers both "take a photo" and "pick a photo": the path of an existing image file, or
        /// null to cancel. Unset means cancelled.
        /// </summary>
        public static Func<string> PhotoPath { get; set; }
    }

    public class MediaStandIn : IMedia
    {
        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(Abstractions.StoreCameraMediaOptions options)
        {
            return Task.FromResult(Answer());
        }

        public Task<MediaFile> PickPhotoAsync(Abstractions.PickMediaOptions options)
        {
            return Task.FromResult(Answer());
        }

        private static MediaFile Answer()
        {
            var path = CrossMedia.PhotoPath?.Invoke();
            return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : new MediaFile(path);
        }
    }

    // VaultViewModel names the option types with only `using Plugin.Media;`, so they are also here.
    public class StoreCameraMediaOptions : Abstractions.StoreCameraMediaOptions
    {
    }

    public class PickMediaOptions : Abstractions.PickMediaOptions
    {
    }
}
