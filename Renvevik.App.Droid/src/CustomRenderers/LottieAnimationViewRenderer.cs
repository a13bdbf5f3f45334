/*
 * Hosts a native Lottie animation view for the Forms LottieAnimationView. The native view is built
 * once, when an element is attached and no control exists yet. It is given the element's animation
 * source and repeat setting before being set as the control, and playback starts at once if
 * AutoPlay is on. Later changes to Animation or Repeat are applied to the same native view.
 */
using System.ComponentModel;
using Android.Content;
using Renvevik.App.Core.Views;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: Xamarin.Forms.ExportRenderer(typeof(LottieAnimationView), typeof(Renvevik.App.Droid.CustomRenderers.LottieAnimationViewRenderer))]

namespace Renvevik.App.Droid.CustomRenderers
{
    public class LottieAnimationViewRenderer : Xamarin.Forms.Platform.Android.AppCompat.ViewRenderer<LottieAnimationView, Com.Airbnb.Lottie.LottieAnimationView>
    {
        #region Private Variables

        private Com.Airbnb.Lottie.LottieAnimationView _animationView;

        #endregion Private Variables

        #region Constructors

        public LottieAnimationViewRenderer(Context context) : base(context) { }

        #endregion Constructors

        #region Protected

        protected override void OnElementChanged(ElementChangedEventArgs<LottieAnimationView> e)
        {
            base.OnElementChanged(e);

            if (e == null)
                return;

            if (e.OldElement != null)
            {
                // Clears listeners from the native view when its element is detached.
                _animationView.RemoveAllUpdateListeners();
                _animationView.SetFailureListener(null);
                _animationView.SetOnClickListener(null);
            }

            // Because of the Control check, the native view is created only once per renderer; an
            // element attached later keeps the existing view.
            if (e.NewElement != null && Control == null)
            {
                _animationView = new Com.Airbnb.Lottie.LottieAnimationView(Context);
                SetAnimation(e.NewElement);
                SetRepeat(e.NewElement);
                SetNativeControl(_animationView);
                if (e.NewElement.AutoPlay)
                {
                    _animationView.PlayAnimation();
                }
            }
        }

        private void SetAnimation(LottieAnimationView element)
        {
            // An embedded animation takes precedence over the Animation name; with neither,
            // ClearAnimation is called.
            var embeddedAnimation = element.GetEmbeddedAnimation();
            if (embeddedAnimation != null)
            {
                _animationView.SetAnimation(embeddedAnimation, null);
            }
            else if (!string.IsNullOrWhiteSpace(element.Animation))
            {
                _animationView.SetAnimation(element.Animation);
            }
            else
            {
                _animationView.ClearAnimation();
            }
        }

        private void SetRepeat(LottieAnimationView element)
        {
            // With Repeat on, the repeat count is int.MaxValue, so the animation loops for
            // practical purposes without end; with Repeat off it plays once.
            if (element.Repeat)
            {
                _animationView.RepeatCount = int.MaxValue;
                _animationView.RepeatMode = -1;
            }
            else
            {
                _animationView.RepeatCount = 0;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Returning here also skips the base handler, so no property change is passed on
            // before the native view exists.
            if (_animationView == null || Element == null || e == null)
                return;

            if (e.PropertyName == LottieAnimationView.AnimationProperty.PropertyName)
            {
                SetAnimation(Element);
                // A new animation source is replayed only when AutoPlay is set; a Repeat change
                // does not restart playback.
                if (Element.AutoPlay)
                {
                    _animationView.PlayAnimation();
                }
            }

            if (e.PropertyName == LottieAnimationView.RepeatProperty.PropertyName)
            {
                SetRepeat(Element);
            }

            base.OnElementPropertyChanged(sender, e);
        }

        #endregion Protected
    }
}
