/*
 * Turns a comma-separated string into a row of tags. Each piece becomes text covered by a TagSpan,
 * an ImageSpan whose TagDrawable paints a rounded outline, a check-mark icon and the text. Sizes
 * here are fixed pixel values rather than values derived from the display. The drawable fixes its
 * bounds in its constructor, and Draw lays out the icon and text inside them.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android;

namespace Renvevik.App.Droid.Converters
{
	public class StringToTagsValueConverter : MvxValueConverter<String, SpannableStringBuilder>
	{
		protected override SpannableStringBuilder Convert (String value, Type targetType, object parameter, CultureInfo culture)
		{
			// Splits on commas and drops empty pieces, so "rock,,pop," gives two tags. Spaces
			// around the pieces are kept, and the value must not be null.
			var strings = value.Split (",".ToCharArray (), StringSplitOptions.RemoveEmptyEntries);

			var tagsToReturn = new SpannableStringBuilder ();

			foreach (var s in strings) {
				tagsToReturn.Append (s);
				// The span covers only the piece just appended, and the separating space stays
				// outside it.
				tagsToReturn.SetSpan (CreateSpan (s, (int)Color.Gray),
									  tagsToReturn.Length () - s.Length, tagsToReturn.Length (),
									  SpanTypes.ExclusiveExclusive);
				// Add space after each tag
				tagsToReturn.Append (" ");
			}

			return tagsToReturn;
		}

		private TagSpan CreateSpan (String text, int color)
		{
			// Left padding 10, top padding 0, text size 26, bold, gray text and gray outline, and
			// square corners, all in raw pixels.
			return new TagSpan (text, 10, 0, 26, true, (int)Color.Gray, color, 0);
		}
	}

	class TagSpan : ImageSpan
	{
		public TagSpan (String text, int tagPaddingLeft, int tagPaddingTop, float textSize, bool bold, int textColor, int tagColor, float roundCornersFactor) : base (new TagDrawable (text, tagPaddingLeft, tagPaddingTop, textSize, bold, textColor, tagColor, roundCornersFactor))
		{
		}
	}

	class TagDrawable : Android.Graphics.Drawables.Drawable
	{
		private readonly String text;
		private readonly float roundCornersFactor;
		private readonly Paint textContentPaint;
		private readonly Paint backgroundPaint;
		private readonly RectF fBounds;
		private readonly Rect backgroundPadding;

		public TagDrawable (String text, int tagPaddingLeft, int tagPaddingTop, float textSize, bool bold, int textColor, int tagColor, float roundCornersFactor)
		{
			backgroundPadding = new Rect (tagPaddingLeft, tagPaddingTop, tagPaddingLeft, tagPaddingTop);
			this.text = text;
			this.roundCornersFactor = roundCornersFactor;

			textContentPaint = new Paint ();
			textContentPaint.Color = new Color (textColor);
			textContentPaint.TextSize = textSize;
			textContentPaint.AntiAlias = true;
			textContentPaint.FakeBoldText = bold;
			textContentPaint.SetStyle (Paint.Style.Fill);
			textContentPaint.TextAlign = Paint.Align.Left;
		
			backgroundPaint = new Paint ();
			backgroundPaint.Color = new Color (tagColor);
			backgroundPaint.SetStyle (Paint.Style.Stroke);
			backgroundPaint.AntiAlias = true;

			// The width is the truncated text width plus both side paddings plus 32 for the icon.
			// For example, text 60 px wide gives 60 + 10 + 10 + 32 = 112. With this converter's
			// values the height is 26 + 0 + 0 = 26.
			SetBounds (0, 0, (int) textContentPaint.MeasureText (text) + backgroundPadding.Left + backgroundPadding.Right + 32, (int) (textContentPaint.TextSize + backgroundPadding.Top + backgroundPadding.Bottom));

			// The outline uses the full bounds, with no stroke inset.
			fBounds = new RectF (Bounds);
		}

		public override void Draw (Android.Graphics.Canvas canvas)
		{
			canvas.DrawRoundRect (fBounds, roundCornersFactor, roundCornersFactor, backgroundPaint);

			var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals> ();
			// The check-mark icon is drawn for every tag, decoded again on each Draw.
			Android.Graphics.Bitmap image = Android.Graphics.BitmapFactory.DecodeResource (context.ApplicationContext.Resources, Resource.Drawable.ic_check_circle_FILL0_wght200_GRAD0_opsz24);
			float sqLength = 25;
			// A 25 px icon square starts at the left padding. With a height of 26, its top is (26
			// - 25) / 2 = 0.5 and its bottom is 0 + 25.
			RectF rf = new RectF (backgroundPadding.Left, (fBounds.Height () - sqLength) / 2, backgroundPadding.Left + sqLength, backgroundPadding.Top + sqLength);
			textContentPaint.SetColorFilter (new PorterDuffColorFilter (textContentPaint.Color, PorterDuff.Mode.SrcAtop));
			canvas.DrawBitmap (image, null, rf, textContentPaint);

			// The text starts 2 px after the icon, with its baseline 2 px above the text size plus
			// the top padding.
			float left = backgroundPadding.Left + sqLength + 2;
			canvas.DrawText (text, left, textContentPaint.TextSize + backgroundPadding.Top - 2, textContentPaint);
		}

		public override void SetAlpha (int alpha)
		{
			textContentPaint.Alpha = alpha;
			backgroundPaint.Alpha = alpha;
		}

		public override void SetColorFilter (ColorFilter colorFilter)
		{
			textContentPaint.SetColorFilter (colorFilter);
		}

		public override int Opacity {
			get { return -3; }
		}
	}
}
