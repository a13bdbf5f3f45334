/*
 * Displays a title and message from navigation and has no commands.
 */
using MvvmCross.Commands;
using Renvevik.App.Core.NavigationModels;

namespace Renvevik.App.Core.ViewModels
{
    public class AlertViewModel : BaseViewModel<AlertViewModelNavigation>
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
            // A null parameter leaves both texts null rather than throwing.
            Title = parameter?.Title;
            Message = parameter?.Message;
        }
    }
}
