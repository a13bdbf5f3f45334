/*
 * Restyles the Acr.UserDialogs bottom sheet by taking the text views and divider it would show and
 * recolouring or sizing them before returning them for the sheet to lay out.
 */
using AndroidX.Core.Content;

using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using Acr.UserDialogs;
using Acr.UserDialogs.Fragments;

namespace Renvevik.App.Droid
{
    public class CustomBottomSheetDialogFragment : BottomSheetDialogFragment
    {
        protected override TextView GetText(string text, bool isDestructive)
        {
            var textView = base.GetText(text, isDestructive);

            // Destructive options keep whatever colour the base GetText gave them; only ordinary
            // options get the theme's light blue text colour.
            if (!isDestructive)
            {
                var textColour = ContextCompat.GetColor(this.Context, Resource.Color.theme_colour_light_blue_regular_text);

                textView.SetTextColor(new Color(textColour));
            }

            return textView;
        }

        protected override TextView GetHeaderText(string text)
        {
            var textView = base.GetHeaderText(text);
            textView.SetTextColor(Color.DarkGray);
            
            return textView;
        }

        protected override View CreateDivider()
        {
            var divider = new View(this.Activity)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    this.DpToPixels(1))
            };
            Utility.SetBackground(divider, new ColorDrawable(System.Drawing.Color.LightGray.ToNative()));
            // The divider is a light grey view whose height is fixed at 1 dp, converted to pixels
            // by DpToPixels, with 7 dp of top padding and 8 dp of bottom padding set on it.
            divider.SetPadding(0, this.DpToPixels(7), 0, this.DpToPixels(8));
            
            return divider;
        }
    }
}
