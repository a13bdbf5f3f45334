using Xamarin.Forms;

namespace Renvevik.App.Core.Effects
{
    public class BaseEffect : RoutingEffect
    {
        public const string EffectNamespace = "Renvevik.App.Core.Effects";

        /// <summary>
        /// The full id becomes "Renvevik.App.Core.Effects." plus effectId, for example
        /// "Renvevik.App.Core.Effects.ZeroPaddingEffect"; platform effects must export that same
        /// name.
        /// </summary>
        public BaseEffect(string effectId) : base(EffectNamespace + "." + effectId)
        {
        }
    }

    public class EmptyViewBackgroundEffect : BaseEffect
    {
        public EmptyViewBackgroundEffect() : base("EmptyViewBackgroundEffect")
        {
        }
    }
    
    public class ZeroPaddingEffect : BaseEffect
    {
        public ZeroPaddingEffect() : base("ZeroPaddingEffect")
        {
        }
    }
}
