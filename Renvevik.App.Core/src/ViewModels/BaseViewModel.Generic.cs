/*
 * Extends the base view model with a typed navigation parameter, which MvvmCross delivers through
 * Prepare.
 */
using MvvmCross.ViewModels;

namespace Renvevik.App.Core.ViewModels
{
    public abstract class BaseViewModel<TInit> : BaseViewModel, IMvxViewModel<TInit>
    {
        protected BaseViewModel()
        {
        }

        public abstract void Prepare(TInit parameter);
    }

}
