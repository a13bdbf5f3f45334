/*
 * Turns AlertMessage broadcasts from the messenger into navigation to an alert screen chosen by
 * the message's error type. Other, Offline and SubscriptionRequired open a plain alert,
 * TokenExpired opens a login alert, and LogoutNotificationsFailure opens a logout alert that also
 * carries the message data. Any other type is ignored.
 */
using System;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Repositories;
using Renvevik.App.Core.ViewModels;
using MvvmCross.Navigation;
using static MvvmCross.ViewModels.MvxNotifyPropertyChanged;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Services
{
    public class AlertService : IAlertService
    {
        /// <summary>
        /// Kept in a field because MvvmCross messenger subscriptions stay alive only while their
        /// token is referenced.
        /// </summary>
        readonly MvxSubscriptionToken _Token;
        readonly IMvxNavigationService _NavigationService;

        public AlertService(IMvxMessenger messenger,
                            IMvxNavigationService navigationService)
        {
            _Token = messenger.Subscribe<AlertMessage>(this.OnAlertMessage);
            this._NavigationService = navigationService;
        }

        /// <summary>
        /// Declared async void as a messenger callback, so nothing awaits it and the publisher does
        /// not see navigation failures.
        /// </summary>
        private async void OnAlertMessage(AlertMessage obj)
        {
            if (obj.Type == Common.Enums.RequestErrorType.Other ||
                obj.Type == Common.Enums.RequestErrorType.Offline ||
                obj.Type == Common.Enums.RequestErrorType.SubscriptionRequired)
            {
                await _NavigationService.Navigate<AlertViewModel, AlertViewModelNavigation>(new AlertViewModelNavigation(obj.Title, obj.Message));
            }
            else if (obj.Type == Common.Enums.RequestErrorType.TokenExpired)
            {
                await _NavigationService.Navigate<AlertLoginViewModel, AlertViewModelNavigation>(new AlertViewModelNavigation(obj.Title, obj.Message));
            }
            else if (obj.Type == Common.Enums.RequestErrorType.LogoutNotificationsFailure)
            {
                await _NavigationService.Navigate<AlertLogoutNotificationsViewModel, AlertLogoutViewModelNavigation>(new AlertLogoutViewModelNavigation(obj.Title, obj.Message, obj.Data));
            }
        }
    }
}
