// Stands in for Splat.Drawing (not served here): IBitmap and BitmapLoader.Current.Load, keeping the image bytes undecoded.
using System.IO;
using System.Threading.Tasks;

namespace Splat
{
    public interface IBitmap
    {
        byte[] Bytes { get; }
    }

    public class BitmapLoader
    {
        class BytesBitmap : IBitmap
        {
            public BytesBitmap(byte[] bytes)
            {
                Bytes = bytes;
            }

            public byte[] Bytes { get; }
        }

        public static BitmapLoader Current { get; } = new BitmapLoader();

        /// <summary>
        /// Unlike Splat, ignores the desired size and never decodes the image.
        /// </summary>
        public async Task<IBitmap> Load(Stream sourceStream, float? desiredWidth, float? desiredHeight)
        {
            using (var copy = new MemoryStream())
            {
                await sourceStream.CopyToAsync(copy);
                return new BytesBitmap(copy.ToArray());
            }
        }
    }
}
