// Stands in for Mono.Android (Android is not on this machine): Android.Graphics colours, paints, canvases, bitmaps and drawables; nothing is decoded or drawn.
using System;

namespace Android.Graphics
{
    public struct Color
    {
        public static readonly Color Transparent = new Color(0);
        public static readonly Color Black = new Color(unchecked((int)0xFF000000));
        public static readonly Color White = new Color(unchecked((int)0xFFFFFFFF));
        public static readonly Color Gray = new Color(unchecked((int)0xFF888888));
        public static readonly Color LightGray = new Color(unchecked((int)0xFFCCCCCC));
        public static readonly Color DarkGray = new Color(unchecked((int)0xFF444444));

        public Color(int argb)
        {
            ToArgb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            ToArgb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        public int ToArgb { get; }

        /// <summary>
        /// Alpha is always forced to opaque: #80FFFFFF gives 0xFFFFFFFF, where Android keeps the
        /// 0x80 alpha; colour names such as red throw FormatException here but parse on Android.
        /// </summary>
        public static Color ParseColor(string colorString) => new Color(unchecked((int)0xFF000000) | Convert.ToInt32(colorString.TrimStart('#'), 16));

        public static implicit operator int(Color color) => color.ToArgb;
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new Typeface();

        public TypefaceStyle Style { get; private set; }

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface();

        /// <summary>
        /// The family is ignored; Android derives the new typeface from it.
        /// </summary>
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface { Style = style };
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
        public bool FakeBoldText { get; set; }
        public float TextSize { get; set; }
        public float StrokeWidth { get; set; }
        public Align TextAlign { get; set; }
        public float LetterSpacing { get; set; }
        public int Alpha { get; set; }

        public void SetStyle(Style style)
        {
        }

        public Typeface SetTypeface(Typeface typeface) => typeface;

        public ColorFilter SetColorFilter(ColorFilter filter) => filter;

        /// <summary>
        /// An estimate of half the text size per character, so 4 characters at size 20 give 40;
        /// Android measures the real glyph widths.
        /// </summary>
        public float MeasureText(string text) => (text ?? "").Length * TextSize / 2;

        public sealed class Style : Java.Lang.Object
        {
            public static readonly Style Fill = new Style();
            public static readonly Style Stroke = new Style();
        }

        public sealed class Align : Java.Lang.Object
        {
            public static readonly Align Left = new Align();
            public static readonly Align Center = new Align();
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            (Left, Top, Right, Bottom) = (left, top, right, bottom);
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
        {
        }

        public RectF(float left, float top, float right, float bottom)
        {
            (Left, Top, Right, Bottom) = (left, top, right, bottom);
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        public float Width() => Right - Left;

        public float Height() => Bottom - Top;
    }

    public class Path : Java.Lang.Object
    {
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir)
        {
        }

        public sealed class Direction : Java.Lang.Object
        {
            public static readonly Direction Cw = new Direction();
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public void DrawRect(RectF rect, Paint paint)
        {
        }

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
        }

        public void DrawPath(Path path, Paint paint)
        {
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
        }

        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
        {
        }
    }

    public class Bitmap : Java.Lang.Object
    {
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InScaled { get; set; }
            public bool InPurgeable { get; set; }
            public int InDensity { get; set; }
            public int InScreenDensity { get; set; }
            public int InTargetDensity { get; set; }
        }

        /// <summary>
        /// Decoding always gives null here; Android returns the decoded bitmap.
        /// </summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts) => null;

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => null;

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) => null;
    }

    public static class PorterDuff
    {
        public class Mode : Java.Lang.Object
        {
            public static readonly Mode SrcAtop = new Mode();
            public static readonly Mode Multiply = new Mode();
        }
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; set; } = new Rect();
        /// <summary>
        /// Android's base Drawable reports -1 for both intrinsic sizes when there is none, not 0.
        /// </summary>
        public virtual int IntrinsicWidth => 0;
        public virtual int IntrinsicHeight => 0;
        public virtual int Opacity => 0;

        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

        public virtual void Draw(Canvas canvas)
        {
        }

        public virtual void SetAlpha(int alpha)
        {
        }

        public virtual void SetColorFilter(ColorFilter colorFilter)
        {
        }

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
        }

        public void ClearColorFilter()
        {
        }
    }

    public class ColorDrawable : Drawable
    {
        /// <summary>
        /// The colour is dropped; nothing is stored or drawn.
        /// </summary>
        public ColorDrawable(Color color)
        {
        }
    }
}
