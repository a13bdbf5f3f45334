/*
 * Android side of the core notification service. It owns the notification channel, registers the
 * device with an Azure Notification Hub using a Firebase token, and builds and posts local
 * notifications. The constructor creates the channel on Android 8+ if it is missing.
 * RegisterForPushNotifications creates the hub, picks a token and passes it to
 * OnRegisteredForPushNotifications, which clears old hub registrations before registering a tagged
 * template. Unregistering deletes the Firebase instance ID, removes hub registrations and clears
 * Mixpanel's push ID, then reports any error to the base class.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using AndroidX.Core.App;
using Firebase.Iid;

using Renvevik.App.Core.Common;

using Newtonsoft.Json;

using WindowsAzure.Messaging;
using static AndroidX.Core.App.ActivityCompat;
using static Android.OS.PowerManager;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Droid
{
	public class NotificationService : Core.Services.NotificationService
	{
		//
		// Notification Hub Variables
		//
		NotificationHub						_Hub;
		/// <summary>
		/// Application context, used for the hub and for notification intents.
		/// </summary>
		Context								_Context;
		/// <summary>
		/// The last token registered with the hub.
		/// </summary>
		string								_Token;

		/// <summary>
		/// Shared with GetNotification, which posts to this channel on Android 8+.
		/// </summary>
		static string                       channelId           = "renvevik-notifications";
		static string                       channelName         = "renvevik-notifications";
		static string                       channelDescription  = "Renvevik Notifications";
		
        public override bool ShowNotificationPermissionMessage
        {
            // On Android the core is never asked to show a notification-permission message.
            get { return false;  }
        }
        
		public NotificationService() : base()
		{			
			_Context = Application.Context;
			
			// Channels exist from API 26. One is created only when none with this ID exists yet.
			if ((int)Build.VERSION.SdkInt >= 26)
			{
				var nm = NotificationManager.FromContext(Application.Context);
				var x = nm.GetNotificationChannel(channelId);
				if (x == null)
				{
				    var channel = new NotificationChannel(channelId, channelName, NotificationImportance.Default)
				    {
				        Description = channelDescription
				    };
					
					nm.CreateNotificationChannel(channel);
				}
			}
		}

		//
		// Create and initialise an Azure notifications hub
		//
		public override void InitialisePushNotifications()
		{
			// Each call replaces any previous hub instance.
			_Hub = new NotificationHub(Core.Common.Constants.AzureNotificationHubName, Core.Common.Constants.AzureListenConnectionString, _Context);
		}

		//
		// Register for push notifications with the Azure Notifications Hub
		//
		public override async Task RegisterForPushNotifications()
		{
			try
			{
				await base.RegisterForPushNotifications();

				//
				// Initialise the notification manager
				//
				InitialisePushNotifications();

				//
				// Request that the app server register this device for push
				// notifications
				//
				var instance = FirebaseInstanceId.GetInstance(Firebase.FirebaseApp.InitializeApp(_Context));

				String token = null;

				if (instance != null)
				{
					// Token preference order is the Firebase instance token, then the token
					// captured by CustomFirebaseNotificationService, then the stored DeviceToken.
					// If Firebase has no token yet but the service received one, that token is
					// used.
					token = ((instance.Token != null) ? instance.Token : ((CustomFirebaseNotificationService._Token != null) ? CustomFirebaseNotificationService._Token : Settings.DeviceToken));
				}
				else
					token = (CustomFirebaseNotificationService._Token != null) ? CustomFirebaseNotificationService._Token : Settings.DeviceToken;

				// With a blank token no hub registration happens.
				if (!string.IsNullOrWhiteSpace(token))
				{
					await OnRegisteredForPushNotifications(token);
				}
			}
			catch (Exception ex)
			{
				// Failures are tagged and logged but not rethrown, so registration errors never
				// reach the caller.
				ex.Data["method"] = "FcmService.Register();";
				Console.WriteLine("Unable to register FCMClient " + ex);
			}
		}

		public override async Task OnRegisteredForPushNotifications(string token)
		{
			await base.OnRegisteredForPushNotifications(token);

			Log.Verbose("CustomFirebaseNotificationService", "Firebase FCM Registered: " + token);

			_Token = token;

			try
			{
				// Earlier registrations for this token are removed first. Any failure here,
				// including a null hub, is ignored.
				await Task.Run(() =>
				{
					_Hub.UnregisterAll(_Token);
				});
			}
			catch (Exception)
			{
			}

			if (_Hub != null)
			{
				// Tags and the template body come from the base class, and the template is
				// registered under the name Standard.
				var tags = GetTags();

				try
				{
					var templateBody = GetTemplate(DeviceType.Android);

					await Task.Run(() =>
					{
						_Hub.RegisterTemplate(_Token, "Standard", templateBody, tags.ToArray());
					});
				}
				catch (Exception ex)
				{
					Log.Error("CustomFirebaseNotificationService", "Firebase error in NotificationService GetTags/RegisterTemplate - " + ex.Message);
				}
			}
		}

		//
		// Unregister from push notifications
		//	
		public override void UnregisterForPushNotifications()
		{
			try
			{
				// Nothing is unregistered unless a device token is stored.
				if (!string.IsNullOrWhiteSpace(Settings.DeviceToken))
				{
					FirebaseInstanceId.Instance?.DeleteInstanceId();

					// Not awaited, so this method returns before unregistering finishes, and
					// exceptions raised inside that task are not caught here.
					Task.Run(() => OnUnregisteredForPushNotifications(Settings.DeviceToken));
				}
			}
			catch (Exception ex)
			{
				ex.Data["method"] = "FcmService.UnRegister();";
				Console.WriteLine("Unable to unregister FCMClient " + ex);
			}
		}

		public override async Task OnUnregisteredForPushNotifications(string token, bool retry = false, bool logout = true)
		{
			await base.OnUnregisteredForPushNotifications(token, retry, logout);

			if (!string.IsNullOrWhiteSpace(token))
			{
				Log.Verbose("CustomFirebaseNotificationService", "Firebase FCM Unregistered: " + token);

				string error = null;

				try
				{
					//
					// Unregister with Azure notification hub
					//
					if (_Hub != null)
					{
						await Task.Run(() =>
						{
							_Hub.UnregisterAll(token);
						});
					}
				
					// Reaches into the Android AnalyticsManager for its Mixpanel instance. The
					// cast throws, and is recorded as the error, if the registered
					// IAnalyticsManager is another type.
					var mixpanel = ((AnalyticsManager)MvvmCross.Mvx.IoCProvider.Resolve<Core.IAnalyticsManager>())._Mixpanel;

					//
					// Clear pushes registration for Mixpanel
					//
					mixpanel?.People.ClearPushRegistrationId();
				}
				catch (Exception ex)
				{
					error = ex.Message;
					Console.WriteLine("Unable to unregister " + ex);
				}

				// error stays null on success, and the base class receives it together with the
				// token and the retry and logout flags.
				HandleUnregisteredResponse(error, token, retry, logout);
			}
		}

		//
		// Generate a visual notification
		// The message will displayed to the user via a notification in 
		// the Android notification drawer
		//
		internal static Notification GetNotification (string title, string message, bool privateVisibility, PendingIntent pendingIntent)
		{
			var context = Android.App.Application.Context;

			// With InScaled false, the bitmap is decoded at its stored pixel size without density
			// scaling.
			Android.Graphics.BitmapFactory.Options opts = new Android.Graphics.BitmapFactory.Options() { InScaled = false };

			var bitmap = Android.Graphics.BitmapFactory.DecodeResource(context.Resources, 2131165690, opts);
			
			NotificationCompat.Builder builder = null;
	
			// Below API 26 the builder is created without a channel.
			if ((int)Build.VERSION.SdkInt < 26)
			{
				builder = new NotificationCompat.Builder(Android.App.Application.Context);
			}
			else
			{
				builder = new NotificationCompat.Builder(Android.App.Application.Context, channelId);
			}

			builder = builder
				.SetContentTitle(title)
				.SetSmallIcon(Utility.GetNotificationIcon())
				.SetLargeIcon(bitmap)
				.SetContentText(message)
				.SetAutoCancel(true)
				.SetSound(Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Notification))
				.SetVisibility(privateVisibility ? NotificationCompat.VisibilityPrivate : NotificationCompat.VisibilityPublic)
				.SetContentIntent(pendingIntent)
				.SetVibrate(new long[] { 500, 500});

			var notification = builder.Build();

			// Set after Build, this applies the system default sound, vibration and lights to the
			// notification.
			notification.Defaults = NotificationDefaults.All;

			return notification;		
		}

		//
		// Dispatch a locally generated push notification
		//
		public override void CreatePushNotification (string title, string message, bool privateVisibility, string dataSerialised)
		{
			var notificationManager = NotificationManagerCompat.From(_Context);

			// A tap opens SplashScreen with the serialized data in the "data" extra, clearing any
			// existing task.
			var intent = new Intent(_Context, typeof(SplashScreen));
			
			Bundle bundle = new Bundle();
			
			intent.PutExtra("data", dataSerialised);
			intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.NewTask);
	
			// The ID serves as both the pending-intent request code and the notification ID.
			var notificationId = GetNextNotificationID();

			var pendingIntent = PendingIntent.GetActivity(_Context, notificationId, intent, PendingIntentFlags.OneShot);

			var notification = GetNotification(title, message, privateVisibility, pendingIntent);


			notificationManager.Notify(notificationId, notification);

			// While the app is running the message is also shown in-app, with a null message shown
			// as an empty string.
			if (MainApplication.ApplicationRunning)
				DisplayMessage(message ?? "");
		}

		public override void CreatePushNotification(string title, Core.Models.Notification notificationData)
		{
			// The whole model is serialized to JSON and passed as the intent's data extra.
			var serializedData = JsonConvert.SerializeObject(notificationData);
			
			CreatePushNotification(title, notificationData.Message, notificationData.Private, serializedData);
		}
	}
}
