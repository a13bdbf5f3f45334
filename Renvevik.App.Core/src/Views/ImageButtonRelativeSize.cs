/*
 * Extends ImageButton with two one-way bindable doubles, HeightScale and AspectRatio, both
 * defaulting to 0.0. The class itself never reads either value, so setting them has no effect in
 * this code beyond storing them on the bindable object.
 */
using Xamarin.Forms;

namespace Renvevik.App.Core.Views
{
    public class ImageButtonRelativeSize : ImageButton
    {
        /// <summary>
        /// Registered with a 0.0 default, so an unset scale reads back as zero rather than
        /// throwing.
        /// </summary>
        public static readonly BindableProperty HeightScaleProperty =
            BindableProperty.Create(nameof(HeightScale), typeof(double), typeof(ImageButtonRelativeSize), 0.0,
                BindingMode.OneWay);

        public double HeightScale
        {
            set { SetValue(HeightScaleProperty, value); }
            get { return (double)GetValue(HeightScaleProperty); }
        }

        public static readonly BindableProperty AspectRatioProperty =
            BindableProperty.Create(nameof(AspectRatio), typeof(double), typeof(ImageButtonRelativeSize), 0.0,
                BindingMode.OneWay);

        public double AspectRatio
        {
            set { SetValue(AspectRatioProperty, value); }
            get { return (double)GetValue(AspectRatioProperty); }
        }
    }
}
