/*
 * Finds an image file extension by matching the leading bytes of the data against known signatures
 * and returning the extension mapped to the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renvevik.App.Core.ViewModels
{
    public static class ImageHelper
    {
        private static Dictionary<byte[], string> imageFormatDecoders = new Dictionary<byte[], string>()
        {
            { new byte[] { 66, 77 }, ".bmp" },
            { new byte[] { 71, 73, 70, 56, 55, 97 }, ".gif" },
            { new byte[] { 71, 73, 70, 56, 57, 97 }, ".gif" },
            { new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, ".png" },
            { new byte[] { 255, 216 }, ".jpeg" },
        };

        public static string GetImageExtension(this byte[] imageBytes)
        {
            foreach (KeyValuePair<byte[], string> decoder in imageFormatDecoders)
            {
                // Input shorter than a signature gives a shorter sequence, which never matches
                // that signature.
                if (decoder.Key.SequenceEqual(imageBytes.Take(decoder.Key.Length)))
                {
                    return decoder.Value;
                }
            }

            // Reached for empty input or when no signature matches.
            throw new ArgumentException("Imagetype is unknown!");
        }
    }
}
