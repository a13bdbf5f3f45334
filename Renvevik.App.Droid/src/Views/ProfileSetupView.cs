/*
 * Runs a portrait profile setup screen that Android keeps out of the back stack because of
 * NoHistory. The view model's invitation-code action opens a dialog fragment. While the activity
 * is being created, AdjustButtonSize measures the text of two code-name buttons. When the wider
 * label would not fit the width the percent layout gives the first button, it raises the height
 * percent of both. Because the buttons keep their aspect ratio, that widens them too.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Graphics;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using AndroidX.PercentLayout.Widget;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid.Fragments;

namespace Renvevik.App.Droid.Views
{
    [Activity(
        Label = nameof(ProfileSetupView),
        NoHistory = true,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProfileSetupView : MvxActivity<ProfileSetupViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.profilesetup_view);

            // The view model triggers this delegate, and the activity supplies the
            // SupportFragmentManager that the dialog needs.
            ViewModel.ShowInvitationCodeCommandAction = (vm) => ShowInvitationCode(vm);

            PercentRelativeLayout layout = FindViewById<PercentRelativeLayout>(Resource.Id.layout);
            layout.AddDismissKeyboardEvent(this);

            AdjustButtonSize();
        }

        private void ShowInvitationCode(DialogInvitationCodeViewModel dialogInvitationCodeViewModel)
        {
            var dialogInvitationCodeFragment = new DialogInvitationCodeView { ViewModel = dialogInvitationCodeViewModel };
            dialogInvitationCodeFragment.Show(this.SupportFragmentManager, null); 
        }

        /// <summary>
        /// Only enlarges the buttons, never shrinks them. Both buttons get the same new
        /// HeightPercent, which is derived from the first button's aspect ratio.
        /// </summary>
        private void AdjustButtonSize()
        {
            var button1 = FindViewById<StyledButton>(Resource.Id.btnCodeName1);
            var button2 = FindViewById<StyledButton>(Resource.Id.btnCodeName2);

            float? newHeightPercent = null;

            PercentRelativeLayout layout = FindViewById<PercentRelativeLayout>(Resource.Id.layout);
            Rect currentDisplay = new Rect();
            layout.GetWindowVisibleDisplayFrame(currentDisplay);

            PercentRelativeLayout.LayoutParams laypaoutParams = (PercentRelativeLayout.LayoutParams)button1.LayoutParameters;
            // Despite its name, this is the first button's layout width in pixels: visible frame
            // height times HeightPercent times AspectRatio.
            float dp = currentDisplay.Height() * laypaoutParams.PercentLayoutInfo.HeightPercent * laypaoutParams.PercentLayoutInfo.AspectRatio;

            Paint paint = new Paint();
            paint.TextSize = button1.TextSize;
            paint.SetTypeface(button1.Typeface);
            // LetterSpacing exists only from API 21, so older devices measure without it.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                paint.LetterSpacing = button1.LetterSpacing;
            }
            paint.TextAlign = Paint.Align.Left;
            float text1Width = paint.MeasureText(button1.Text);

            Paint paint2 = new Paint();
            paint2.TextSize = button2.TextSize;
            paint2.SetTypeface(button2.Typeface);
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                paint2.LetterSpacing = button2.LetterSpacing;
            }
            paint2.TextAlign = Paint.Align.Left;
            float text2Width = paint2.MeasureText(button2.Text);
            
            float widthWithTextSize1 = (button1.PaddingLeft + text1Width + button1.PaddingRight);
            float spaceToAdd = Utility.PxFromDp(this, 11);
            float widthWithContent1 = widthWithTextSize1 + spaceToAdd;
            // The second button's width includes 10 px more than the first's, and both get an
            // extra 11 dp converted to pixels.
            float widthWithTextSize2 = (button2.PaddingLeft + text2Width + button2.PaddingRight + 10);
            widthWithTextSize2 = widthWithTextSize2 + spaceToAdd;

            float maxWidthOfButton = Math.Max(widthWithContent1, widthWithTextSize2);

            // Example: a 2000 px frame, HeightPercent 0.05 and AspectRatio 3 give a width of 300.
            // If the wider label needs 360, the height becomes 120 and HeightPercent becomes 0.06.
            if (dp < maxWidthOfButton)
            {
                float height = maxWidthOfButton / laypaoutParams.PercentLayoutInfo.AspectRatio;
                newHeightPercent = height / currentDisplay.Height();
            }
            if (newHeightPercent.HasValue)
            {
                StyledButton[] buttons = { button1, button2 };
                foreach (var button in buttons)
                {
                    PercentRelativeLayout.LayoutParams layoutParams = (PercentRelativeLayout.LayoutParams)button.LayoutParameters;
                    layoutParams.PercentLayoutInfo.HeightPercent = newHeightPercent.Value;
                }
            }
        }
    }
}
