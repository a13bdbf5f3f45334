/*
 * Small static helpers for Android views: dp and pixel conversions, rounding, keyboard dismissal,
 * API-level branches for icons, elevation and backgrounds, and a Play services check.
 */
using System;
using Android.Content;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Content.Res;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Gms.Common;
using Android.App;
using Android.OS;
using AndroidX.Core.Content;

namespace Renvevik.App.Droid
{
	internal static class Utility
	{
		public static float DpFromPx (Context context, float px)
		{
			// Density is pixels per dp, so on a 2.0 screen 30 px gives 15 dp, and PxFromDp turns
			// 15 back into 30.
			return px / context.Resources.DisplayMetrics.Density;
        }

		public static float PxFromDp (Context context, float dp)
		{
			return dp * context.Resources.DisplayMetrics.Density;
        }

        public static int ConvertFloatToInt(float number)
        {
            // Halves round outward: 2.5 gives 3 and -2.5 gives -3, where the default rounding
            // would give 2 and -2.
            return (int)Math.Round(number, 0, MidpointRounding.AwayFromZero);
        }

		public static void AddDismissKeyboardEvent (this ViewGroup view, Activity activity)
		{
			// Each call adds another handler; the keyboard is hidden only while the input method
			// takes text and some view has focus.
			view.Click += (sender, e) => {
				var inputMethodManager = (InputMethodManager)activity.GetSystemService (Context.InputMethodService);
				if (inputMethodManager.IsAcceptingText && activity.CurrentFocus != null)
					inputMethodManager.HideSoftInputFromWindow (activity.CurrentFocus.WindowToken, 0);
			};
		}

		public static int GetNotificationIcon()
		{
			// Below API 21 the first icon is used; 21 and above select the second.
			if ((int)Android.OS.Build.VERSION.SdkInt < 21)
			{
				return Resource.Drawable.notification_icon;
			}
			else
			{
				return Resource.Drawable.notification_icon_lollipop;
            }
		}

		public static void SetElevation(ImageView view, int elevation)
		{
			if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
				view.Elevation = elevation;
		}

		public static void SetBackground(View view, Drawable backgroundDrawable)
		{
			if ((int)Android.OS.Build.VERSION.SdkInt < 16) {
				view.SetBackgroundDrawable (backgroundDrawable);
			} else {
				view.Background = backgroundDrawable;
            }
		}

		public static bool IsPlayServicesAvailable(Context context)
		{
            var googleApiAvailability = GoogleApiAvailability.Instance;
            var status = googleApiAvailability.IsGooglePlayServicesAvailable(context);

            // Any status other than Success, including ones the user could resolve, counts as
            // unavailable.
            if (status != ConnectionResult.Success)
                return false;
            else
                return true;
		}
	}
}
