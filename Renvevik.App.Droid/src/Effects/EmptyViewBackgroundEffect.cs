/*
 * A Xamarin.Forms effect, exported under the group name in BaseEffect.EffectNamespace with the id
 * "EmptyViewBackgroundEffect", that sets the stroked panel drawable as the background of the
 * native view. It targets the container and falls back to the control. OnDetached leaves that
 * background in place.
 */
using AndroidX.Core.Content;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ResolutionGroupName(Renvevik.App.Core.Effects.BaseEffect.EffectNamespace)]
[assembly: Xamarin.Forms.ExportEffect(typeof(Renvevik.App.Droid.Effects.EmptyViewBackgroundEffect), "EmptyViewBackgroundEffect")]

namespace Renvevik.App.Droid.Effects
{
    public class EmptyViewBackgroundEffect : PlatformEffect
  {
    protected override void OnAttached()
    {
      UpdateBackground();
    }

    protected override void OnDetached()
    {
    }

    private void UpdateBackground()
    {
      var mainView = Container ?? Control;

      if (mainView != null)
      {
        mainView.Background = ContextCompat.GetDrawable(mainView.Context, Resource.Drawable.panel_background_stroked);
      }
    }
  }
}
