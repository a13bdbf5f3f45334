/*
 * Shows a title and message passed in by navigation and offers a command that opens the login
 * screen.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.NavigationModels;
using System.Windows.Input;

namespace Renvevik.App.Core.ViewModels
{
    public class AlertLoginViewModel : BaseViewModel<AlertViewModelNavigation>
    {
        private string _Title;
        private string _Message;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetProperty(ref _Title, value);
            }
        }
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                SetProperty(ref _Message, value);
            }
        }

        public override void Prepare(AlertViewModelNavigation parameter)
        {
            // The null-conditional reads let the alert open with no parameter, leaving both texts
            // null.
            Title = parameter?.Title;
            Message = parameter?.Message;
        }

        public ICommand LoginCommand => 
            new MvxCommand(() => NavigationService.Navigate<LoginViewModel>());
    }
}
