using MvvmCross.Platforms.Android.Presenters;

namespace Renvevik.App.Droid
{
    /// <summary>
    /// The app's presenter as registered in the container (Setup); callers use it as an Android
    /// view presenter.
    /// </summary>
    public interface ICustomPresenter : IMvxAndroidViewPresenter
    {
    }
}
