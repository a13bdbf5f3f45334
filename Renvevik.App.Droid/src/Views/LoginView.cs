/*
 * Runs the portrait login screen, which collects email and password and offers Facebook, Twitter
 * and Apple sign-in buttons. In OnCreate it resizes the padding of the Facebook and Twitter icons
 * from the percent layout's button size. It also registers the activity with the Facebook client
 * plugin and forwards activity results to it, so the plugin can finish its login flow.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Widget;
using MvvmCross;
using AndroidX.PercentLayout.Widget;
using Renvevik.App.Core.ViewModels;
using Plugin.FacebookClient;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Login", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginView : BaseView
    {
        StyledEditText editTextEmail;
        StyledEditText editTextPassword;

        ImageView btnFacebookLogin;
        ImageView btnTwitterLogin;
        ImageView btnAppleLogin;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.login_view);

            editTextEmail = FindViewById<StyledEditText>(Resource.Id.editTextEmail);
            editTextPassword = FindViewById<StyledEditText>(Resource.Id.editTextPassword);

            btnFacebookLogin = FindViewById<ImageView>(Resource.Id.btnFacebookLogin);
            btnTwitterLogin = FindViewById<ImageView>(Resource.Id.btnTwitterLogin);
            btnAppleLogin = FindViewById<ImageView>(Resource.Id.btnAppleLogin);
            
            btnAppleLogin.ClipToOutline = true;

            PercentRelativeLayout layout = FindViewById<PercentRelativeLayout>(Resource.Id.layout);
            // Tapping the layout outside an input dismisses the soft keyboard.
            layout.AddDismissKeyboardEvent(this);

            Rect currentDisplay = new Rect();
            layout.GetWindowVisibleDisplayFrame(currentDisplay);
            
            PercentRelativeLayout.LayoutParams fbLayoutParams = (PercentRelativeLayout.LayoutParams)btnFacebookLogin.LayoutParameters;
            // The percent layout sizes the button from the visible frame. Its height is frame
            // height times HeightPercent, and its width is that height times AspectRatio.
            float fbLayoutBtnHeight = currentDisplay.Height() * fbLayoutParams.PercentLayoutInfo.HeightPercent;
            float fbLayoutBtnWidth  = fbLayoutBtnHeight * fbLayoutParams.PercentLayoutInfo.AspectRatio;
            
            double fbDesignerValue = fbLayoutBtnHeight * 0.5;
            double twDesignerValue = fbLayoutBtnWidth  * 0.5;

            // Each result works out to a quarter of the dimension. Take a 2000 px frame,
            // HeightPercent 0.05 and AspectRatio 1: height and width are both 100, so facebook is
            // (100 - 50) / 2 = 25 and twitter is 25.
            int facebook = (int) ((fbLayoutBtnHeight - fbDesignerValue) / 2);
            int twitter  = (int) ((fbLayoutBtnWidth  - twDesignerValue) / 2);

            ImageView[] buttons = { btnFacebookLogin, btnTwitterLogin };
            
            foreach (var button in buttons)
            {
                // Padding is only ever raised. If any side is below the target, all four sides are
                // set, so the icon fills at most half of each dimension. The Apple button is left
                // out of this loop.
                if (button.PaddingTop < facebook || button.PaddingBottom < facebook || button.PaddingLeft < twitter || button.PaddingRight < twitter)
                {
                    button.SetPadding(twitter, facebook, twitter, facebook);
                }
            }

            // The Facebook plugin needs the current activity to start its login UI.
            FacebookClientManager.CurrentActivity = this;
        }
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Passes results through so the plugin can complete a login it started from this
            // activity.
            FacebookClientManager.OnActivityResult(requestCode, resultCode, data);
        }

    }
}
