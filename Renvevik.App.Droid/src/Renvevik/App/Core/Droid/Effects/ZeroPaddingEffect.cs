/*
 * Xamarin.Forms effect, exported under the name ZeroPaddingEffect, that removes padding and
 * minimum size from the native Android control while attached and puts the saved padding back on
 * detach. OnDetached restores the values that OnAttached stored.
 */
using Android.Graphics.Drawables;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Platform.Android;
using Android.Widget;

[assembly: ExportEffect(typeof(Renvevik.App.Core.Droid.Effects.ZeroPaddingEffect), "ZeroPaddingEffect")]

namespace Renvevik.App.Core.Droid.Effects
{
    public class ZeroPaddingEffect : PlatformEffect
    {

        private int _PaddingLeftOriginal;
        private int _PaddingRightOriginal;
        private int _PaddingTopOriginal;
        private int _PaddingBottomOriginal;



        protected override void OnAttached()
        {
            // Without a native control nothing is saved or changed.
            if (Control == null)
                return;
            _PaddingLeftOriginal     = Control.PaddingLeft;
            _PaddingTopOriginal      = Control.PaddingTop;
            _PaddingRightOriginal    = Control.PaddingRight;
            _PaddingBottomOriginal   = Control.PaddingBottom;

            Control?.SetPadding    (0, 0, 0, 0);
            // Minimum height and width are zeroed but not saved, so OnDetached does not restore
            // them.
            Control?.SetMinimumHeight(0);
            Control?.SetMinimumWidth (0);
        }

        protected override void OnDetached()
        {
            Control?.SetPadding(
                _PaddingLeftOriginal, 
                _PaddingTopOriginal, 
                _PaddingRightOriginal, 
                _PaddingBottomOriginal
            );
        }
    }
}
