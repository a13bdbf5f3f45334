/*
 * Builds a row of outlined attendance tags for Android text: each EventAttendance becomes a text
 * range covered by an ImageSpan whose drawable paints a rounded outline, the tag text and a status
 * icon. Convert walks the attendances, picks each label and calls CreateSpan. CreateSpan sizes
 * everything through Utility.PxFromDp and builds an AttendanceTagSpan, which wraps an
 * AttendanceTagDrawable. The drawable fixes its bounds once in its constructor, and Draw then lays
 * out the icon and text inside them. The current user and artist come from the
 * UserProfile.Instance singleton.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android;

namespace Renvevik.App.Droid.Converters
{
	public class AttendancesToTagsValueConverter : MvxValueConverter<ObservableCollection<EventAttendance>, SpannableStringBuilder>
	{
		/// <summary>
		/// Resolved once from the MvvmCross IoC container in the constructor. CreateSpan uses its
		/// application context for size conversion and passes it on to each drawable for loading
		/// the font asset.
		/// </summary>
		IMvxAndroidGlobals _AndroidGlobals;

		public AttendancesToTagsValueConverter ()
		{
			_AndroidGlobals = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>();
		}

		protected override SpannableStringBuilder Convert (ObservableCollection<EventAttendance> value, Type targetType, object parameter, CultureInfo culture)
		{
			// Member list of the current artist. It is used only for non-individual artists, to
			// turn an attendance's UserID into a display name.
			var members = UserProfile.Instance.User.CurrentArtist.Members;

			var tagsToReturn = new SpannableStringBuilder ();

			// Works on a copy, so the placeholder added below never enters the bound
			// ObservableCollection. A null value throws here.
			var attendances = value.ToList ();
			var me = attendances.Find (a => a.UserID == UserProfile.Instance.User.ID);
			// When the current user has no attendance record, a Pending placeholder is added so
			// that a tag for them still appears.
			if (me == null) {
				me = new EventAttendance {
					UserID = UserProfile.Instance.User.ID,
					Status = EventAttendanceStatus.Pending
				};
				attendances.Add (me);
			}

			attendances
				.OrderBy (a => a.UserID == UserProfile.Instance.User.ID) // Me first
				.ThenBy (a => a.Status == EventAttendanceStatus.Attending)   // Going second
				;

			foreach (var attendance in attendances) {
				String tagName = null;
				// Individual artists get a status label: Going, Not Going, or Awaiting response
				// for any other status. Other artist types get the member's name instead, and the
				// status shows only through the icon and the text styling.
				if (UserProfile.Instance.User.CurrentArtist.ArtistType == ArtistType.Individual)
				{
					if (attendance.Status == EventAttendanceStatus.Attending)
					{
						tagName = "Going";
					}
					else if (attendance.Status == EventAttendanceStatus.NotAttending)
					{
						tagName = "Not Going";
					}
					else
					{
						tagName = "Awaiting response";
					}
				}
				else
				{
					// When no member has this UserID, FirstOrDefault yields null and the label
					// falls back to Deleted user.
					tagName = members.Where(m => m.ID == attendance.UserID)?.FirstOrDefault()?.ToString() ?? "Deleted user";
				}

				tagsToReturn.Append (tagName);
				// Color converts implicitly to its packed ARGB int, and every tag outline gets
				// this same color.
				int tagColor = new Color (90, 90, 100);
				// The span covers exactly the text just appended. For example, with 12 characters
				// already present and Going appended, start = 17 - 5 = 12 and end = 17.
				// ExclusiveExclusive keeps the space appended next outside the span.
				tagsToReturn.SetSpan (CreateSpan (tagName, attendance.Status, tagColor),
									  tagsToReturn.Length () - tagName.Length, tagsToReturn.Length (),
									  SpanTypes.ExclusiveExclusive);
				// Add space after each tag
				tagsToReturn.Append (" ");
			}

			return tagsToReturn;
		}

		/// <summary>
		/// Every size goes through Utility.PxFromDp with the application context. iconSize is
		/// passed as the drawable width argument, which becomes the side of the square status icon.
		/// </summary>
		private AttendanceTagSpan CreateSpan (String memberName, EventAttendanceStatus status, int tagColor)
		{
			float textSize = Utility.PxFromDp (
				_AndroidGlobals.ApplicationContext, 10f);
			float tagPaddingLeft = Utility.PxFromDp (_AndroidGlobals.ApplicationContext, 3.8f);
			float tagPaddingRight = Utility.PxFromDp (_AndroidGlobals.ApplicationContext, 1.9f);
			float tagPaddingTop = Utility.PxFromDp (_AndroidGlobals.ApplicationContext, 3.8f);

			float roundCornersFactor = Utility.PxFromDp (_AndroidGlobals.ApplicationContext, 7.6f);
			float iconSize = Utility.PxFromDp (_AndroidGlobals.ApplicationContext, 9.5f);
			float strokeWidth = Utility.PxFromDp (_AndroidGlobals.ApplicationContext, 0.76f);

			return new AttendanceTagSpan (_AndroidGlobals, memberName, status, tagPaddingLeft, tagPaddingRight, tagPaddingTop,
										  textSize, tagColor, roundCornersFactor,
										  iconSize, strokeWidth);
		}
	}

	class AttendanceTagSpan : ImageSpan
	{
		/// <summary>
		/// Hands the span a new drawable built from the same arguments, and the ImageSpan draws it
		/// in place of the covered text.
		/// </summary>
		public AttendanceTagSpan (IMvxAndroidGlobals androidGlobals, String memberName, EventAttendanceStatus status, float tagPaddingLeft, float tagPaddingRight, float tagPaddingTop, float textSize, int tagColor, float roundCornersFactor, float drawableWidth, float strokeWidth) 
			: base (new AttendanceTagDrawable (androidGlobals, memberName, status, tagPaddingLeft, tagPaddingRight, tagPaddingTop, textSize, tagColor, roundCornersFactor, drawableWidth, strokeWidth))
		{
		}
	}

	/// <summary>
	/// Holds one tag's sizes and paints. Its bounds are fixed at construction from the measured
	/// text, so the ImageSpan has a size before Draw runs.
	/// </summary>
	class AttendanceTagDrawable : Android.Graphics.Drawables.Drawable
	{
		private readonly String text;
		private readonly EventAttendanceStatus status;
		private readonly float roundCornersFactor;
		private readonly Paint textContentPaint;
		private readonly Paint backgroundPaint;
		private readonly RectF fBounds;
		private readonly Rect backgroundPadding;
		/// <summary>
		/// Side length in whole pixels of the square status icon, rounded from the float size.
		/// </summary>
		private readonly int _DrawableWidth;

		private readonly IMvxAndroidGlobals _AndroidGlobals;

		public AttendanceTagDrawable (IMvxAndroidGlobals androidGlobals, String memberName, EventAttendanceStatus status, float tagPaddingLeft, float tagPaddingRight, float tagPaddingTop, float textSize, int tagColor, float roundCornersFactor, float drawableWidth, float strokeWidth)
		{
			_AndroidGlobals = androidGlobals;
			// The rectangle holds left, top, right, and then top again as the bottom, so the
			// vertical padding is symmetric.
			backgroundPadding = new Rect (Utility.ConvertFloatToInt (tagPaddingLeft),
										  Utility.ConvertFloatToInt (tagPaddingTop),
										  Utility.ConvertFloatToInt (tagPaddingRight),
										  Utility.ConvertFloatToInt (tagPaddingTop));
			text = memberName;
			this.status = status;
			this.roundCornersFactor = roundCornersFactor;
			_DrawableWidth = Utility.ConvertFloatToInt (drawableWidth);

			textContentPaint = new Paint ();
			// Attending tags get white, fake-bold text; every other status gets gray regular text.
			textContentPaint.Color = new Color (status == EventAttendanceStatus.Attending ? Color.White : Color.Gray);
			textContentPaint.TextSize = textSize;
			textContentPaint.SetTypeface (Android.Graphics.Typeface.CreateFromAsset (androidGlobals.ApplicationContext.Assets, "Fonts/SourceSansPro-Regular.otf"));
			textContentPaint.AntiAlias = true;
			textContentPaint.FakeBoldText = (status == EventAttendanceStatus.Attending);
			textContentPaint.SetStyle (Paint.Style.Fill);
			textContentPaint.TextAlign = Paint.Align.Left;
		
			backgroundPaint = new Paint ();
			backgroundPaint.Color = new Color (tagColor);
			backgroundPaint.SetStyle (Paint.Style.Stroke);
			backgroundPaint.StrokeWidth = strokeWidth;
			backgroundPaint.AntiAlias = true;

			// The width adds the text width, both paddings, the icon and one stroke width, and
			// SetBounds then adds tagPaddingLeft once more. For example, text 40, left padding 4,
			// right padding 2, icon 10 and stroke 1 give 57, plus 4 makes 61. The height is the
			// text size plus top and bottom padding, truncated by the int cast.
			float strokeAndDrawableWidth = textContentPaint.MeasureText (text) + backgroundPadding.Left
				+ backgroundPadding.Right + _DrawableWidth + backgroundPaint.StrokeWidth;
			SetBounds (0, 0, Utility.ConvertFloatToInt (
				strokeAndDrawableWidth + tagPaddingLeft), 
						   (int) (textContentPaint.TextSize + backgroundPadding.Top + backgroundPadding.Bottom));

			int strokeIntWidth = Utility.ConvertFloatToInt (strokeWidth);
			// The outline rectangle is inset by the rounded stroke width on each side, so the
			// stroke stays inside the bounds.
			fBounds = new RectF (new Rect (Bounds.Left + strokeIntWidth, Bounds.Top + strokeIntWidth, Bounds.Right - strokeIntWidth, Bounds.Bottom - strokeIntWidth));
		}

		public override void Draw (Android.Graphics.Canvas canvas)
		{
			// The outline is drawn first, so the icon and text paint over it.
			canvas.DrawRoundRect (fBounds, roundCornersFactor, roundCornersFactor, backgroundPaint);

			var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals> ();
			int drawableId = 0;
			// The icon follows the status: a check for Attending, a cancel mark for NotAttending,
			// and an hourglass for any other status, such as Pending.
			if (status == EventAttendanceStatus.Attending) {
				drawableId = Resource.Drawable.ic_check_circle_FILL0_wght200_GRAD0_opsz24; 
			} else if (status == EventAttendanceStatus.NotAttending) {
				drawableId = Resource.Drawable.ic_cancel_FILL0_wght200_GRAD0_opsz24;
            }
			else {
				drawableId = Resource.Drawable.ic_hourglass_FILL0_wght200_GRAD0_opsz24;
            }
			var iOptions = new Android.Graphics.BitmapFactory.Options ();
			// InScaled = false decodes the icon at its stored pixel size, and DrawBitmap then
			// scales it into rf.
			iOptions.InScaled = false;
			Android.Graphics.Bitmap image = Android.Graphics.BitmapFactory.DecodeResource (context.ApplicationContext.Resources, drawableId, iOptions);

			float sqLength = _DrawableWidth;
			float right = fBounds.Width ();
			// The icon square sits at the right edge, inside the right padding. Its top centres it
			// vertically in fBounds, and its bottom is the top padding plus the icon side.
			RectF rf = new RectF (right - sqLength - backgroundPadding.Right, (fBounds.Height () - sqLength) / 2, right - backgroundPadding.Right, backgroundPadding.Top + sqLength);
			// SrcAtop tints the icon with the text color, white or gray. The filter stays on the
			// paint that draws the text below.
			textContentPaint.SetColorFilter (new PorterDuffColorFilter (textContentPaint.Color, PorterDuff.Mode.SrcAtop));
			canvas.DrawBitmap (image, null, rf, textContentPaint);

			float left = backgroundPadding.Left;
			// The baseline sits one text size below the outline top, plus one stroke width.
			float bottom = textContentPaint.TextSize + fBounds.Top + backgroundPaint.StrokeWidth;
			canvas.DrawText (text, left, bottom, textContentPaint);
		}

		public override void SetAlpha (int alpha)
		{
			textContentPaint.Alpha = alpha;
			backgroundPaint.Alpha = alpha;
		}

		/// <summary>
		/// Applied to the text paint only; the outline paint is left unchanged.
		/// </summary>
		public override void SetColorFilter (ColorFilter colorFilter)
		{
			textContentPaint.SetColorFilter (colorFilter);
		}

		/// <summary>
		/// -3 is Android's PixelFormat.Translucent value, marking the drawable as partly
		/// transparent.
		/// </summary>
		public override int Opacity {
			get { return -3; }
		}
	}
}
