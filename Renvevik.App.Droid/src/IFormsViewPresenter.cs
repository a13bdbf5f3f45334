using System;
using AndroidX.Fragment.App;
using MvvmCross.ViewModels;

namespace Renvevik.App.Droid
{
    /// <summary>
    /// Lets shared Forms pages be shown inside native fragments.
    /// </summary>
    public interface IFormsViewPresenter
    {
        /// <summary>
        /// Used to test is Cirrious is going to call the
        /// presenter for the ViewModel.
        /// 
        /// It's a test only and can return false to Cirrious to prevent the
        /// Show Request being given to this presenter.
        /// </summary>
        /// <param name="viewModelType"> Type of the View MOdel </param>
        /// <returns> True iff this is a ViewModel we should present. </returns>
        bool IsFormsView(Type viewModelType);

        /// <summary>
        /// Convert this Cirrious View Model request into an
        /// Fragment we can place in an Activity / Fragment.
        /// </summary>
        /// <param name="request"></param>
        /// <returns> The view model and its Fragment host</returns>
        (Fragment fragment, IMvxViewModel model) GetFormsFragment(MvxViewModelRequest request);
    }
}
