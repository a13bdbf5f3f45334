/*
 * Sizes an ImageButtonRelativeSize from the screen height. Its height is the fraction of the
 * display height given by HeightScale, and its width follows from AspectRatio. The size is worked
 * out when an element is attached and again whenever either property changes.
 */
using System.ComponentModel;
using Android.Content;
using Android.Util;
using Renvevik.App.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ImageButtonRelativeSize), typeof(Renvevik.App.Droid.CustomRenderers.ImageButtonRelativeSizeRenderer))]

namespace Renvevik.App.Droid.CustomRenderers
{
    public class ImageButtonRelativeSizeRenderer : ImageButtonRenderer
    {
        private ImageButtonRelativeSize ImageButton
        {
            get
            {
                return this.Element as ImageButtonRelativeSize;
            }
        }

        public ImageButtonRelativeSizeRenderer(Context context) : base(context)
        {
        }

        #region Methods


        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ImageButton> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                CalculateSize();
            }
        }

        private void CalculateSize()
        {
            //height in relation to device height
            var heightPixels = Context.Resources.DisplayMetrics.HeightPixels * ImageButton.HeightScale;
            // Example: a 2000 pixel display with HeightScale 0.05 gives 100 pixels, which
            // Utility.DpFromPx converts for use as a Forms size request.
            var heightDp = Utility.DpFromPx(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity, (float)heightPixels);

            //set width and height request and match ImageButton's aspect ratio
            Element.HeightRequest = heightDp + Element.Padding.Top + Element.Padding.Bottom;
            // Width scales the unpadded image height, so with heightDp 50 and AspectRatio 2 the
            // width request is 100 plus left and right padding.
            Element.WidthRequest = (heightDp * ImageButton.AspectRatio) + Element.Padding.Left + Element.Padding.Right;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Property names are matched as literal strings, so renaming either bindable property
            // stops the size from being recalculated.
            if (e.PropertyName == "HeightScale" || e.PropertyName == "AspectRatio")
            {
                CalculateSize();
            }
        }

        #endregion
    }
}
