/*
 * Receives Firebase Cloud Messaging events, keeps the latest device token and hands incoming data
 * payloads to the shared INotificationService from the MvvmCross container. The constructor
 * resolves that service. If MainApplication counts no started activity, the constructor runs
 * MvvmCross setup itself; otherwise it polls the container. OnNewToken stores the token in a
 * static field and forwards it only when the service reports it is already registered.
 * OnMessageReceived passes the message's data dictionary to SendNotification, which routes the
 * payload by whether it has the mp_message key.
 */
using Android.App;
using Android.Content;
using Android.Util;

using Firebase.Messaging;

using Renvevik.App.Core;
using Renvevik.App.Core.Services;
using Renvevik.App.Droid;

using MvvmCross;
using MvvmCross.Exceptions;
using MvvmCross.Platforms.Android.Core;

using Newtonsoft.Json;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace Renvevik.App.Droid
{
    [Service (Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class CustomFirebaseNotificationService : FirebaseMessagingService
    {
        public const string TAG = "CustomFirebaseNotificationService";

        private INotificationService _NotificationService;


        internal static string _Token;

        public CustomFirebaseNotificationService()
        {
            Log.Info(TAG, $"FirebaseNotificationService() constructor");
            this.Initialise();
        }

        private void Initialise()
        {
            // With no started activity the container may not be built yet, so the setup singleton
            // is made available and initialised here so that Resolve can succeed.
            if (MainApplication.ApplicationRunning == false)
            {
                var mvxSetupSingleton = MvxAndroidSetupSingleton.EnsureSingletonAvailable (this);
                mvxSetupSingleton.EnsureInitialized();
                
                _NotificationService = Mvx.IoCProvider.Resolve<INotificationService>();
            }
            else
            {
                // Up to 20 attempts, sleeping 500 ms after each failed one except the last, so the
                // wait is at most 19 × 500 ms = 9.5 s. After that, _NotificationService stays
                // null.
                int i = 0;
                while ((_NotificationService == null) && (i < 20))
                {
                    try
                     {
                        _NotificationService = Mvx.IoCProvider.Resolve<INotificationService>();
                    }
                    catch(MvxIoCResolveException)
                    { 
                        if(i < 19)
                            Thread.Sleep(500);
                    }
                    finally
                    { 
                        i++; 
                    }
                }
            }
        }

        // The base method returns void, so the task from SendNotification is awaited here rather
        // than handed back to Firebase.
        public override async void OnMessageReceived(RemoteMessage message)
        {
            if (message != null)
            {
                var notification = message.GetNotification();
                
                await SendNotification(message.Data);
            }
        }

        public override void OnNewToken(string p0)
        {
            base.OnNewToken(p0);
            // Static and internal, so every instance shares the latest token and other code in the
            // assembly can read it.
            _Token = p0;

            if (_NotificationService?.RegisteredForPushNotifications == true)
            {
                _NotificationService?.OnRegisteredForPushNotifications(p0);
            }
        }

        private async Task SendNotification(System.Collections.Generic.IDictionary<string, string> messageData)
        {
            const string PUSH_MP_MESSAGE_PARAMETER  = "mp_message";
            const string PUSH_MESSAGE_PARAMETER     = "message";
            const string PUSH_PARAM_PARAMETER       = "param";
            const string PUSH_SILENT_PARAMETER      = "silent";
            const string PUSH_TITLE                 = "Renvevik";

            if (messageData != null)
            {
                if (messageData.ContainsKey(PUSH_MP_MESSAGE_PARAMETER) == false)
                { // This is a push notification from the app's own backend
                    if (messageData.ContainsKey(PUSH_MESSAGE_PARAMETER) == true)
                    {
                        var message =  messageData[PUSH_MESSAGE_PARAMETER];
                        // A payload with a message key must also carry param, holding JSON, and
                        // silent; only the exact string "true" marks the notification as silent.
                        dynamic parameter = JsonConvert.DeserializeObject(messageData[PUSH_PARAM_PARAMETER]);
                        var silent = (messageData[PUSH_SILENT_PARAMETER]) == "true";

                        // If the service is null, the notification is not processed.
                        if (_NotificationService != null)
                            await _NotificationService.ProcessNotification(PUSH_TITLE, new Renvevik.App.Core.Models.Notification(message, parameter, silent), true);
                    }
                }
                else
                { // This is a Mixpanel push notification
                    // Mixpanel payloads go straight to CreatePushNotification with the fixed
                    // title; if the service was never resolved, the null-conditional call skips
                    // them.
                    var message =  messageData[PUSH_MP_MESSAGE_PARAMETER];

                    _NotificationService?.CreatePushNotification(PUSH_TITLE, message);
                }
            }
        }

    }
}
