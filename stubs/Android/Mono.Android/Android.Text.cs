// Stands in for Mono.Android (Android is not on this machine): Android.Text's spannable strings (they keep their text; spans are not kept) and input types.
using System;
using System.Text;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassDatetime = 4,
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
    }

    public interface ISpanned : ICharSequence
    {
    }

    public interface IEditable : ICharSequence
    {
    }

    public class SpannableString : Java.Lang.Object, ISpanned
    {
        private readonly string _Text;

        public SpannableString(string source)
        {
            _Text = source ?? "";
        }

        public SpannableString(ICharSequence source) : this(source?.ToString())
        {
        }

        public int Length() => _Text.Length;

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }

        public override string ToString() => _Text;
    }

    public class SpannableStringBuilder : Java.Lang.Object, IEditable, ISpanned
    {
        private readonly StringBuilder _Text = new StringBuilder();

        public SpannableStringBuilder Append(string text)
        {
            _Text.Append(text);
            return this;
        }

        public int Length() => _Text.Length;

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }

        public override string ToString() => _Text.ToString();
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => new SpannableString(source);
    }

    public class TextChangedEventArgs : EventArgs
    {
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }
}

namespace Android.Text.Style
{
    using Android.Graphics.Drawables;

    public class ImageSpan : Java.Lang.Object
    {
        public ImageSpan(Drawable drawable)
        {
            Drawable = drawable;
        }

        public Drawable Drawable { get; }
    }

    public class StrikethroughSpan : Java.Lang.Object
    {
    }
}
