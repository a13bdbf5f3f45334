// Stands in for Com.Airbnb.Android.Lottie (Android is not on this machine): LottieAnimationView holds its settings; nothing is loaded or played.
using System.IO;
using Android.Content;
using Android.Widget;

namespace Com.Airbnb.Lottie
{
    public class LottieAnimationView : ImageView
    {
        public LottieAnimationView(Context context) : base(context)
        {
        }

        public float Scale { get; set; }
        public int RepeatCount { get; set; }
        public int RepeatMode { get; set; }

        public void SetAnimation(string assetName)
        {
        }

        public void SetAnimation(Stream stream, string cacheKey)
        {
        }

        public void PlayAnimation()
        {
        }

        public void ClearAnimation()
        {
        }

        public void RemoveAllUpdateListeners()
        {
        }

        public void SetFailureListener(ILottieListener listener)
        {
        }
    }

    public interface ILottieListener : Android.Runtime.IJavaObject
    {
    }
}
