/*
 * Presets the inherited HeightScale and AspectRatio, the latter to 90/64, which is 1.40625.
 */
using Xamarin.Forms;

namespace Renvevik.App.Core.Views
{
    public class MenuButton : ImageButtonRelativeSize
    {
        public MenuButton()
        {
            HeightScale = 0.029411764815449715;
            AspectRatio = (90.0 / 64.0);
        }
    }
}
