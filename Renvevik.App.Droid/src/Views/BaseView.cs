/*
 * Base activity for most screens. It adds helpers that swap or scale a TextView's or CheckBox's
 * left drawable, and it forwards permission results to both permission libraries.
 */
using System; using Android.OS; using AndroidX.Core.Content; using MvvmCross.Platforms.Android.Views; using MvvmCross.ViewModels; using MvvmCross.Platforms.Android; using Xamarin.Essentials; using Android.Widget; using Android.Graphics.Drawables; using Plugin.Permissions; using Android.Content.PM; using Android.Runtime;

namespace Renvevik.App.Droid.Views
{
    public class BaseView : MvxActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Expects a left drawable to be present already, because the new image takes over its
        /// bounds.
        /// </summary>
        protected void SwitchDrawableLeft(TextView control, int drawable)
        {
            var drawableValues = control.GetCompoundDrawables();
            var left = drawableValues[0];

            Drawable img = GetDrawable(drawable);
            img.SetBounds(left.Bounds.Left, left.Bounds.Top, left.Bounds.Right, left.Bounds.Bottom);
            control.SetCompoundDrawables(img, null, null, null);
        }

        protected void ResizeDrawable(TextView control, int drawableId, decimal scale)
        {
            var height = control.MeasuredHeight;
            var drawable = ResizeDrawable(drawableId, height, scale);
            control.SetCompoundDrawables(drawable, null, null, null);
        }

        private Drawable ResizeDrawable(int drawableId, int height, decimal scale)
        {
            var img = GetDrawable(drawableId);
            return ResizeDrawable(img, height, scale);
        }

        /// <summary>
        /// Height is scaled and width follows the image's aspect ratio: height 100 and scale 0.5
        /// give 50, and a 200×100 image then gets width 100. Before layout, MeasuredHeight is 0 and
        /// the drawable gets zero size.
        /// </summary>
        private Drawable ResizeDrawable(Drawable img, int height, decimal scale)
        {
            var newHeight = (int)(height * scale);
            var newWidth = (int)(newHeight * ((decimal)img.IntrinsicWidth / img.IntrinsicHeight));
            img.SetBounds(0, 0, newWidth, newHeight);
            return img;
        }

        protected void ResizeDrawable(CheckBox control, int drawableId, decimal scale)
        {
            var height = control.MeasuredHeight;
            var drawable = ResizeDrawable(drawableId, height, scale);
            control.SetButtonDrawable(drawable);
        }

        private Drawable GetDrawable(int drawableId)
        {
            return ContextCompat.GetDrawable(this, drawableId);
        }

        /// <summary>
        /// Passes the results to Plugin.Permissions and to Xamarin.Essentials so that pending
        /// requests made through either library complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    public abstract class BaseView<TViewModel> : BaseView
        where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
