// Stands in for Mono.Android (Android is not on this machine): Android.Graphics colours, bitmaps and drawables; nothing is decoded or drawn.
namespace Android.Graphics
{
    public struct Color
    {
        public static readonly Color DarkGray = new Color(unchecked((int)0xFF444444));

        public Color(int argb)
        {
            ToArgb = argb;
        }

        public int ToArgb { get; }
    }

    public class Bitmap : Java.Lang.Object
    {
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InScaled { get; set; }
        }

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts) => null;
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
        }
    }
}
