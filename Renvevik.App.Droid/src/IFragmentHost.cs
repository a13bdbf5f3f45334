/*
 * Contract for a host that shows a view-model request, returning a bool.
 */
using MvvmCross.ViewModels;

namespace Renvevik.App.Droid
{
    public interface IFragmentHost
    {
        bool Show(MvxViewModelRequest request);
    }
}
