/*
 * A Button whose attribute-taking constructors apply the font named by the custom typeface
 * attribute through FontResolver; the context-only and Java-handle constructors keep the default
 * font.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Graphics;

namespace Renvevik.App.Droid
{
	public class StyledButton : Button
	{
        private const string Tag = "Button";

		protected StyledButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{

		}

		public StyledButton(Context context) : base(context)
		{

		}

		public StyledButton(Context context, IAttributeSet attrs)
			: base(context, attrs) 
		{
			this.Initialize (context, attrs);
        }

		public StyledButton(Context context, IAttributeSet attrs, int defStyle) : 
			base(context, attrs, defStyle) {
			this.Initialize(context, attrs);
        }

		private void Initialize(Context context, IAttributeSet attrs)
		{
			// Starts Normal and may be replaced by the style the font name implies; if the button
			// already has a Typeface from its base setup, that typeface's style wins.
			TypefaceStyle style = TypefaceStyle.Normal;
			var typeface = FontResolver.Initialize (Tag, context, attrs, ref style);
            if (Typeface != null)
                style = Typeface.Style;

            SetTypeface(typeface, style);
        }
	}
}
