/*
 * Lets the user pick a daily notification time and shows the app version. Prepare loads the stored
 * time and builds the version label. LoadTimePickerCommand opens a time prompt seeded with the
 * current value, and UpdateTime copies a confirmed choice into DailyNotificationsTime. SaveCommand
 * writes that value to UserSettings, asks the notification service to update local notifications,
 * then closes the screen. A picked time is kept only in this view model until SaveCommand runs.
 */
using System;
using System.Windows.Input;
using Renvevik.App.Core.Common;
using static Renvevik.App.Core.Common.Settings;
using Renvevik.App.Core.Services;
using MvvmCross;
using MvvmCross.Commands;
using Acr.UserDialogs;

namespace Renvevik.App.Core.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        private IVersionService _VersionService;
        private TimeSpan _DailyNotificationsTime;
        private string _VersionNumber;

        public TimeSpan DailyNotificationsTime
        {
            get => _DailyNotificationsTime;
            set => SetProperty(ref _DailyNotificationsTime , value);
        }

        public string VersionNumber
        {
            get => _VersionNumber;
            set => SetProperty(ref _VersionNumber , value);
        }

        public SettingsViewModel(IVersionService versionService) : base()
        {
            _VersionService = versionService;
        }

        public override void Prepare()
        {
            base.Prepare();

            // Loads the stored reminder time so the picker opens at the current value.
            DailyNotificationsTime = Utility.GetDailyNotificationsTime();
            // The label is the fixed "Version: " prefix followed by whatever the version service
            // returns.
            VersionNumber = "Version: " + _VersionService.GetVersionNumber();
        }

        public ICommand LoadTimePickerCommand => new MvxAsyncCommand(async () =>
        {
            // SelectedTime seeds the prompt with the current property, so reopening starts at the
            // last pick even if it was not saved, and MinuteInterval limits choices to five-minute
            // steps.
            var timeResult = await UserDialogs.TimePromptAsync(
                new TimePromptConfig
                    {
                        Title = "Select a time",
                        OkText = "OK",
                        CancelText = "Cancel",
                        SelectedTime = DailyNotificationsTime,
                        MinuteInterval = 5
                    }
                );

            UpdateTime(timeResult);
        });

        private void UpdateTime(TimePromptResult timeResult)
        {
            // A cancelled picker keeps the previous time.
            if (timeResult.Ok)
            {
                DailyNotificationsTime = timeResult.SelectedTime;
            }
        }

        public ICommand SaveCommand => new MvxAsyncCommand(async () =>
        {
            // The time is saved as a string first, then notifications are rescheduled, so the
            // rescheduling reads the new value.
            UserSettings.DailyNotificationTime = Utility.TimeSpanToString(DailyNotificationsTime);

            // The service is resolved from the IoC container at save time, not passed to the
            // constructor.
            var notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
            notificationService.UpdateLocalNotifications();


            // Closing waits until the setting is written and the update call has returned.
            await NavigationService.Close(this);
        });
    }
}
