/*
 * Shows a logout alert and lets the user retry unregistering from push notifications with the
 * token it was given, closing itself once the retry has been awaited.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using MvvmCross;
using System;
using System.Windows.Input;

namespace Renvevik.App.Core.ViewModels
{
    public class AlertLogoutNotificationsViewModel : BaseViewModel<AlertLogoutViewModelNavigation>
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

        public string Token { get; set; }

        public override void Prepare(AlertLogoutViewModelNavigation parameter)
        {
            Title = parameter?.Title;
            Message = parameter?.Message;
            // The token is kept so the retry command can pass it to the notification service.
            Token = parameter?.Token;
        }

        public ICommand RetryLogoutNotificationsCommand =>
            new MvxAsyncCommand(async () => 
            {
                // The using block disposes the loading dialog even if the call throws, but in that
                // case Close is not reached and the alert stays open.
                using (UserDialogs.Loading("Retrying..."))
                {
                    // The service is resolved from the IoC container each time the command runs,
                    // not injected.
                    INotificationService notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
                    await notificationService.OnUnregisteredForPushNotifications(Token, true, true);
                    await NavigationService.Close(this);
                }
            });
    }
}
