// Stands in for Acr.UserDialogs' Android part (Android is not on this machine): UserDialogsImpl over the stand-in's AbstractUserDialogs; its dialog fragments and snackbar toasts go to the base, which records them and asks the Answer hook.
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace Acr.UserDialogs
{
    public class UserDialogsImpl : AbstractUserDialogs
    {
        public UserDialogsImpl(Func<Activity> getTopActivity)
        {
            TopActivityFunc = getTopActivity;
        }

        protected Func<Activity> TopActivityFunc { get; }

        /// <summary>An action sheet in a dialog fragment: answered by the base.</summary>
        protected virtual IDisposable ShowDialog<TFragment, TConfig>(AppCompatActivity activity, TConfig config)
        {
            return config is ActionSheetConfig sheet ? base.ActionSheet(sheet) : new DisposableAction(() => { });
        }

        /// <summary>A plain dialog the activity shows; nothing here to show it on.</summary>
        protected virtual IDisposable Show(Activity activity, Func<Dialog> dialogBuilder)
        {
            return new DisposableAction(() => { });
        }

        protected virtual IDisposable ToastAppCompat(AppCompatActivity activity, ToastConfig cfg)
        {
            return base.Toast(cfg);
        }

        protected virtual IDisposable ToastFallback(Activity activity, ToastConfig cfg)
        {
            return base.Toast(cfg);
        }
    }
}

namespace Acr.UserDialogs
{
    public static class ColorExtensions
    {
        public static Android.Graphics.Color ToNative(this System.Drawing.Color color) => new Android.Graphics.Color(color.ToArgb());
    }
}

namespace Acr.UserDialogs.Builders
{
    public class ActionSheetBuilder
    {
        public Dialog Build(Activity activity, ActionSheetConfig config) => null;
    }
}

namespace Acr.UserDialogs.Fragments
{
    public class BottomSheetDialogFragment : AndroidX.Fragment.App.Fragment
    {
        protected virtual TextView GetText(string text, bool isDestructive) => new TextView(Activity) { Text = text };

        protected virtual TextView GetHeaderText(string text) => new TextView(Activity) { Text = text };

        protected virtual View CreateDivider() => new View(Activity);

        protected int DpToPixels(int dp) => dp;
    }

    public class ActionSheetAppCompatDialogFragment : AndroidX.Fragment.App.Fragment
    {
    }
}
