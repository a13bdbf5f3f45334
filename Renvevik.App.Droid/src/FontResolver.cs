/*
 * Resolves the font named by a view's custom typeface XML attribute and caches it by name for the
 * whole process. Initialize reads the attribute, ObtainTypeface returns a cached Typeface or
 * builds one through CreateTypeface, and a style implied by the font name is kept beside it and
 * passed back through the ref parameter. A missing attribute is treated as the empty name, which
 * falls to the regular default font.
 */
using Android.Content;
using Android.Util;
using Android.Graphics;
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Content.Res;

namespace Renvevik.App.Droid
{
	internal class FontResolver
	{
		/// <summary>
		/// Keyed by the attribute value, with the empty string for views without one, and shared by
		/// every styled view.
		/// </summary>
		static readonly Dictionary<string, Typeface> Typefaces = new Dictionary<string, Typeface>();
		/// <summary>
		/// Holds only names whose font implies a style; for a name absent here the caller's style
		/// is left untouched.
		/// </summary>
		static readonly Dictionary<string, TypefaceStyle> Styles = new Dictionary<string, TypefaceStyle>();

		internal static Typeface Initialize(string tag, Context context, IAttributeSet attrs, ref TypefaceStyle style)
		{
            TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
			string typefaceValue = a.GetString (Resource.Styleable.CustomFonts_typeface); 
			// ObtainTypeface catches its own exceptions and returns null, so the TypedArray is
			// recycled even when a font fails to load.
			var typeface = ObtainTypeface (tag, context, typefaceValue, ref style); 
			a.Recycle ();

            return typeface;
        }

		static Typeface ObtainTypeface(string tag, Context context, string typefaceValue, ref TypefaceStyle style)
		{
			try
			{
				//if we have nothing add default font
				typefaceValue = typefaceValue ?? string.Empty;

                Typeface newTypeface = null;

                // First get from cached typefaces
				if (Typefaces.ContainsKey(typefaceValue))
				{
					newTypeface = Typefaces[typefaceValue];
					TypefaceStyle cachedStyle;
					if (Styles.TryGetValue (typefaceValue, out cachedStyle))
						style = cachedStyle;
                }

                // If not cached, create typeface object
				if (newTypeface == null)
				{
					lock (syncRoot)
					{
						if (newTypeface == null)
                        {
							// -1 is outside the style values and marks that CreateTypeface set
							// none, so only such names are recorded; "KnockoutBold" records Bold,
							// "Knockout" records nothing.
							var newStyle = (TypefaceStyle)(-1);
							newTypeface = CreateTypeface (context, typefaceValue, ref newStyle);
							if (newStyle != (TypefaceStyle)(-1))
							{
								Styles[typefaceValue] = newStyle;
								style = newStyle;
							}
							Typefaces.Add (typefaceValue, newTypeface);
						}
					}
				}

				return newTypeface;
			}
			catch (Exception e)
			{
				// On failure the error is logged under the caller's tag and null is returned to
				// the view.
				Log.Error (tag, string.Format ("Could not get Typeface: {0} Error: {1}", typefaceValue, e));
			}

			return null;
		}

		private static Typeface CreateTypeface(Context context, string typefaceValue, ref TypefaceStyle style)
		{
			try
			{	
				Typeface newTypeface;

				// Any unlisted name, including the empty one, falls to the default case and gets
				// the regular font cached under that name.
				switch (typefaceValue)
				{
                    case "Knockout":
						newTypeface = Typeface.CreateFromAsset (context.Assets, "Fonts/Knockout-HTF29-JuniorLiteweight.otf");
						break;
					case "KnockoutBold":
						newTypeface = Typeface.CreateFromAsset (context.Assets, "Fonts/Knockout-HTF29-JuniorLiteweight.otf");
						// Same asset as "Knockout"; the bold comes only from the style the caller
						// passes on to SetTypeface.
						style = TypefaceStyle.Bold;
						break;
                    case "KnockoutFeather":
						newTypeface = Typeface.CreateFromAsset (context.Assets, "Fonts/Knockout-HTF28-JuniorFeatherwt.otf");
						break;
					case "SourceSansProItalic":
						newTypeface = Typeface.CreateFromAsset (context.Assets, "Fonts/SourceSansPro-It.otf");
						style = TypefaceStyle.Italic;
						break;
					case "SourceSansProBold":
						newTypeface = Typeface.CreateFromAsset (context.Assets, "Fonts/SourceSansPro-Bold.otf");
						style = TypefaceStyle.Bold;
						break;
					case "SourceSansProBoldItalic":
						newTypeface = Typeface.CreateFromAsset (context.Assets, "Fonts/SourceSansPro-BoldIt.otf");
						style = TypefaceStyle.BoldItalic;
						break;
					default:
						newTypeface = Typeface.CreateFromAsset (context.Assets, "Fonts/SourceSansPro-Regular.otf");
						break;
				}


				return newTypeface;
			}
			catch (Exception ex)
			{
				throw;
			}
		}

        static object syncRoot = new Object ();
	}
}
