// Stands in for Plugin.Media (not served here): the media interface, options and picked file the view models use.
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<bool> Initialize();

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options);
    }

    public enum PhotoSize
    {
        Full,
        MaxWidthHeight
    }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;

        public int? MaxWidthHeight { get; set; }

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        /// <summary>
        /// No rotation is applied: the file is returned as it is.
        /// </summary>
        public Stream GetStreamWithImageRotatedForExternalStorage()
        {
            return GetStream();
        }
    }
}
