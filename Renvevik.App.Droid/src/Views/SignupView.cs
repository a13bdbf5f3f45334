/*
 * Android signup screen that loads the signup layout, finds the email, password and external login
 * buttons, and pads the Facebook and Twitter buttons so each icon fills half of its button. It
 * registers itself with the Facebook client plugin and passes activity results on to it, so a
 * Facebook login started here can finish.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using MvvmCross.Platforms.Android.Views;
using Plugin.CurrentActivity;
using Android.Views;
using Android.Graphics;
using Android.Content.PM;
using Android.Content;
using AndroidX.PercentLayout.Widget;

namespace Renvevik.App.Droid.Views
{
    /// <summary>
    /// NoHistory drops this activity from the back stack once the user leaves it.
    /// </summary>
    [Activity(Label = "Signup", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class SignupView : BaseView
    {
        StyledEditText editTextEmail;
        StyledEditText editTextPassword;
        ImageView btnFacebookSignup;
        ImageView btnTwitterSignup;
        ImageView btnAppleSignup;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PageSignup);

            editTextEmail = FindViewById<StyledEditText>(Resource.Id.editTextEmail);
            editTextPassword = FindViewById<StyledEditText>(Resource.Id.editTextPassword);
            btnFacebookSignup = FindViewById<ImageView>(Resource.Id.btnFacebookSignup);
            btnTwitterSignup = FindViewById<ImageView>(Resource.Id.btnTwitterSignup);
            btnAppleSignup = FindViewById<ImageView>(Resource.Id.btnAppleSignup);
            // Clips the Apple button's drawing to its outline shape.
            btnAppleSignup.ClipToOutline = true;

            var externalLoginMainLayout = FindViewById<PercentRelativeLayout>(Resource.Id.externalLoginMainLayout);
            Utility.AddDismissKeyboardEvent(externalLoginMainLayout, this);

            Rect visibleFrame = new Rect();
            externalLoginMainLayout.GetWindowVisibleDisplayFrame(visibleFrame);

            PercentRelativeLayout.LayoutParams btnFacebookSignupLayoutParams = (PercentRelativeLayout.LayoutParams)btnFacebookSignup.LayoutParameters;

            // Button height is the visible window height times the layout's height percent, e.g.
            // 1600 px × 0.08 = 128 px, and width is that height times the aspect ratio, e.g. 128 ×
            // 2 = 256 px.
            float screenHeight = visibleFrame.Height() * btnFacebookSignupLayoutParams.PercentLayoutInfo.HeightPercent;
            float screenWidth = screenHeight* btnFacebookSignupLayoutParams.PercentLayoutInfo.AspectRatio;
            double imageHeight = screenHeight *0.5 ;
            double imageWidth = screenWidth * 0.5;

            // Half of the leftover space on each axis centres the half-size icon: 128 px height
            // gives 32 px top and bottom, and 256 px width gives 64 px left and right.
            double pHeight = (screenHeight - imageHeight) / 2;
            double pWidth = (screenWidth - imageWidth) / 2;


            int pHeightInt = (int)pHeight;
            int pWidthInt = (int)pWidth;

            var imageViewList = new[] { btnFacebookSignup, btnTwitterSignup };
            foreach (var imageView in imageViewList)
            {
                // If any side is below the computed value, all four sides are replaced, including
                // any larger ones.
                if (imageView.PaddingTop < pHeightInt  ||
                    imageView.PaddingBottom < pHeightInt ||
                    imageView.PaddingLeft < pWidthInt ||
                    imageView.PaddingRight < pWidthInt)
                {
                    imageView.SetPadding(pWidthInt, pHeightInt, pWidthInt, pHeightInt);
                }
            }

            // Set here so the Facebook client plugin has this activity as its current activity.
            Plugin.FacebookClient.FacebookClientManager.CurrentActivity = this;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Passes the result on to the Facebook client plugin.
            Plugin.FacebookClient.FacebookClientManager.OnActivityResult(requestCode, resultCode, data);

        }
    }
}
