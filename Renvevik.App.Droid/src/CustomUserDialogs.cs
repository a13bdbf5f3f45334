/*
 * Extends the Acr.UserDialogs Android implementation with bottom-sheet action sheets, AndroidHUD
 * image, success and error overlays, and a toast built from a custom layout. Each call fetches the
 * current top activity from the function given to the constructor, and the HUD methods post their
 * work to that activity's UI thread. Constructing an instance also makes it the global
 * UserDialogs.Instance, so later callers of that static reach these overrides.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

using AndroidHUD;
using MaskType = AndroidHUD.MaskType;

using Acr.UserDialogs;
using Acr.UserDialogs.Builders;
using Acr.UserDialogs.Fragments;

using AndroidX.Core.Content;
using AndroidX.AppCompat.App;

using Renvevik.App.Core;

using Splat;

using System;

namespace Renvevik.App.Droid
{
    public class CustomUserDialogs : UserDialogsImpl, ICustomUserDialogs
    {
        public CustomUserDialogs(Func<Android.App.Activity> getTopActivity) : base(getTopActivity)
        {
            // Any code calling UserDialogs.Instance after this point uses this object;
            // constructing a second instance replaces the first.
            UserDialogs.Instance = this;
        }

        public override IDisposable ActionSheet(ActionSheetConfig config)
        {
            var topActivity = base.TopActivityFunc();

            // The fragment-based dialogs need an AppCompatActivity; any other activity gets the
            // builder-made dialog shown through the base Show helper, whatever UseBottomSheet
            // says.
            if (topActivity is AppCompatActivity compatActivity)
            {   
                if (config.UseBottomSheet) {
                    return this.ShowDialog<CustomBottomSheetDialogFragment, ActionSheetConfig>(compatActivity, config);
                }
                return this.ShowDialog<ActionSheetAppCompatDialogFragment, ActionSheetConfig>(compatActivity, config);                    
            }

            return this.Show(
                topActivity,
                () => new Acr.UserDialogs.Builders.ActionSheetBuilder().Build(
                        topActivity, 
                        config
                    )
                );
        }

        public void ShowImage(string imageName, string message)
        {
            var topActivity  = base.TopActivityFunc();
        
            topActivity.RunOnUiThread( 
                () => {
                    // GetIdentifier looks the name up among the app package's drawable resources
                    // and returns 0 when none matches; that id is passed to AndHUD unchecked.
                    var imageResourceName = topActivity.Resources.GetIdentifier(imageName, "drawable", topActivity.PackageName);
        
                    AndroidHUD.AndHUD.Shared.ShowImage(
                        topActivity,
                        imageResourceName,
                        message,
                        MaskType.Black,
                        null,
                        null,
                        () => {},
                        null,
                        null
                        );
                }
            );
        }

        public void ShowImage(IBitmap image, string message)
        {
            var topActivity  = base.TopActivityFunc();
        
            topActivity.RunOnUiThread( 
                () => {
                    // Splat's ToNative converts the cross-platform IBitmap into its Android form
                    // for AndHUD.
                    AndroidHUD.AndHUD.Shared.ShowImage(
                            topActivity,
                            image.ToNative(),
                            message,
                            MaskType.Black,
                            null,
                            null,
                            () => {},
                            null,
                            null
                        );
                }
            );
        }

        public void ShowSuccess(string message, int timeoutMillis)
        {
            var topActivity  = base.TopActivityFunc();
        
            topActivity.RunOnUiThread( 
                () => {
                    // The millisecond timeout becomes a TimeSpan; for example 1500 gives 1.5
                    // seconds of display.
                    AndroidHUD.AndHUD.Shared.ShowSuccess(
                            topActivity,
                            message,
                            MaskType.Black, 
                            TimeSpan.FromMilliseconds(timeoutMillis)
                        );
                }
            );
        }
        
        public void ShowError(string message, int timeoutMillis)
        {
            var topActivity  = base.TopActivityFunc();
        
            topActivity.RunOnUiThread( 
                () => {
                    AndroidHUD.AndHUD.Shared.ShowError(
                            topActivity,
                            message,
                            MaskType.Black, 
                            TimeSpan.FromMilliseconds(timeoutMillis)
                        );
                }
            );
        }

        public override IDisposable Toast(ToastConfig cfg)
        {
            // Only CustomToastConfig carries the UseSnackbar choice; a plain ToastConfig goes to
            // the base implementation unchanged.
            if( cfg is CustomToastConfig myToastSettings)
            {
                var topActivity = base.TopActivityFunc();

                // The snackbar path needs both an AppCompatActivity and UseSnackbar set to true.
                // Otherwise the custom layout below is used, including when a snackbar is
                // requested from a non-AppCompat activity.
                if ((topActivity is AppCompatActivity compatActivity) && (myToastSettings.UseSnackbar))
                {   
                    return this.ToastAppCompat(compatActivity, cfg);
                }

                return this.ToastFallback(topActivity, cfg);
            }
            else
            {
                return base.Toast(cfg);
            }        
        }

        protected override IDisposable ToastFallback(Activity activity, ToastConfig cfg)
        {
            // The duration is always Long, whatever the config asks for; the toast's default view
            // is then replaced by the ToastView layout, whose messageText shows the message.
            var toast = Android.Widget.Toast.MakeText(activity, cfg.Message, ToastLength.Long);
            var view  = activity.LayoutInflater.Inflate(Resource.Layout.ToastView, null);
            var text  = view.FindViewById<TextView>(Resource.Id.messageText);

            text.Text = cfg.Message;
            toast.View = view;
            toast.Show();

            // Disposing the returned handle disposes the Java toast wrapper and swallows any
            // exception from doing so.
            return new DisposableAction(() => {
                try
                {
                    toast.Dispose();
                }
                catch
                {}
            });
        }
    }

}
