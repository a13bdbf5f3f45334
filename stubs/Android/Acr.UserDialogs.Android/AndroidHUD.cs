// Stands in for AndroidHUD and Splat's Android extensions (Android is not on this machine): the HUD overlays show nothing; bitmaps convert to empty drawables.
using System;
using Android.Content;
using Android.Graphics.Drawables;

namespace AndroidHUD
{
    public enum MaskType
    {
        None = 1,
        Clear,
        Black,
    }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        /// <summary>
        /// Empty in this stub, as are the other Show methods: nothing appears and no callback runs,
        /// unlike AndroidHUD, which shows an overlay.
        /// </summary>
        public void ShowImage(Context context, int drawableResourceId, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, Action cancelCallback = null, Action<object> prepareDialogCallback = null, Action<object> dialogShownCallback = null)
        {
        }

        public void ShowImage(Context context, Drawable drawable, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, Action cancelCallback = null, Action<object> prepareDialogCallback = null, Action<object> dialogShownCallback = null)
        {
        }

        public void ShowSuccess(Context context, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null)
        {
        }

        public void ShowError(Context context, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null)
        {
        }
    }
}

namespace Splat
{
    /// <summary>Splat's own colour conversion (Acr.UserDialogs has one of its own).</summary>
    public static class ColorExtensions
    {
        public static Android.Graphics.Color ToNative(this System.Drawing.Color color) => new Android.Graphics.Color(color.ToArgb());
    }

    public static class BitmapMixins
    {
        /// <summary>
        /// Gives an empty drawable, unlike Splat, which converts the bitmap.
        /// </summary>
        public static Drawable ToNative(this IBitmap bitmap) => new BitmapDrawable();

        private class BitmapDrawable : Drawable
        {
        }
    }
}
