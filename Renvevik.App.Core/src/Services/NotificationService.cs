/*
 * Keeps the cached user data and the device's notifications in step with push notifications.
 * ProcessNotification turns the payload into the class named by its Type and merges it into a list
 * on the cached artist through ActionItem, which saves the user cache. It then publishes an update
 * event for the current artist, rebuilds the daily local reminders and may show the push.
 * StartFromNotification makes the notification's artist current and navigates to the screen for
 * its type. Registration and display belong to platform subclasses; this base keeps the device
 * token in Settings and shows a one-time permission explanation under a shared lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Renvevik.App.Core.Models;
using MvvmCross;
using Newtonsoft.Json.Linq;
using Plugin.Notifications;
using Renvevik.App.Core.Repositories;
using System.Diagnostics;
using Renvevik.App.Core.Common;
using Plugin.Connectivity.Abstractions;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.NavigationModels;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Base;
using Akavache.Sqlite3.Internal;
using Task = System.Threading.Tasks.Task;
using TaskStatus = Renvevik.App.Core.Common.Enums.TaskStatus;

namespace Renvevik.App.Core.Services
{
	/// <summary>
	/// Dependencies are resolved from the MvvmCross IoC container when an instance is built, so
	/// they must already be registered by then.
	/// </summary>
	public abstract class NotificationService : INotificationService
	{
		/// <summary>
		/// This lock serialises ShowNotificationWarning. A second caller waits, then finds the flag
		/// already set and shows nothing.
		/// </summary>
		private AsyncLock _mutex = new AsyncLock();
		private INotificationRepository _NotificationRepository;
		private INotifications _LocalNotifications;
		private IMvxNavigationService _NavigationService;

		public NotificationService()
		{
			_NotificationRepository = Mvx.IoCProvider.Resolve<INotificationRepository>();
			_LocalNotifications = Mvx.IoCProvider.Resolve<INotifications>();
			_NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
		}

		public abstract bool ShowNotificationPermissionMessage { get; }

		public abstract void InitialisePushNotifications();
		public abstract void UnregisterForPushNotifications();
		public bool RegisteredForPushNotifications { get; set; }
		/// <summary>
		/// Gives one userid_ tag and one artistid_ tag per artist. For example, user 7 with artists
		/// 3 and 9 gives userid_7, artistid_3 and artistid_9. With no user the list is empty.
		/// </summary>
		public List<string> GetTags()
		{
			List<string> tags = new List<string>();
			var user = UserProfile.Instance.User;
			if (user != null)
			{
				tags.Add("userid_" + user.ID);
				foreach (Artist artist in user.Artists)
				{
					tags.Add("artistid_" + artist.ID);
				}
			}

			return tags;
		}

		async Task ShowNotificationWarning()
		{
			using (await _mutex.LockAsync())
			{
				// The explanation is shown only on platforms that ask for it and only until
				// Settings.PushNotificationWarningShown is set. The flag is set after the dialog
				// returns, so an exception from the dialog leaves it unset.
				if (!Settings.PushNotificationWarningShown && ShowNotificationPermissionMessage)
				{
					// The lock is held through this six-second delay and the dialog, so every
					// other caller waits at least that long.
					await Task.Delay(6000);
					ICustomUserDialogs userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
					await userDialogs.AlertAsync("We're going to ask you to enable push notifications, this lets us send you reminders for your tasks and events", "Push Notifications", "OK");
					Settings.PushNotificationWarningShown = true;
				}
			}
		}

		public virtual async Task RegisterForPushNotifications()
		{
			// The base only shows the explanation; an override that awaits it keeps the
			// explanation ahead of its own steps.
			await ShowNotificationWarning();
		}
		public abstract void CreatePushNotification(string title, Models.Notification notification);
		public abstract void CreatePushNotification(string title, string message, bool privateVisibility, string dataSerialised);

		/// <summary>
		/// Returns the template body with the silent, message and param placeholders left in place.
		/// Android nests them under data. iOS puts them under aps, with message as alert and silent
		/// as content-available. Any other device type gets null.
		/// </summary>
		protected string GetTemplate(DeviceType deviceType)
		{
			if (deviceType == DeviceType.Android)
				return "{\"data\":{\"silent\":\"#(silent)\", \"message\":\"$(message)\",\"param\":\"$(param)\"}}";
			else if (deviceType == DeviceType.iOS)
				return "{\"aps\":{\"content-available\":\"#(silent)\", \"alert\":\"$(message)\",\"param\":\"$(param)\"}}";
			else
				return null;
		}

		/// <summary>
		/// Sets the registered flag and stores a new token only when it differs from the stored
		/// one. A non-blank previous token is unregistered first, with retry and logout false.
		/// Receiving the same token twice only sets the flag.
		/// </summary>
		public virtual async Task OnRegisteredForPushNotifications(string token)
		{
			RegisteredForPushNotifications = true;
			var oldDeviceToken = Settings.DeviceToken;

			if (oldDeviceToken != token)
			{
                if(!string.IsNullOrWhiteSpace(oldDeviceToken))
                {
                    await OnUnregisteredForPushNotifications(oldDeviceToken, false, false);
                }

                Settings.DeviceToken = token;
			}
		}

		/// <summary>
		/// In this base it only clears the registered flag; token, retry and logout are not used.
		/// </summary>
		public virtual Task OnUnregisteredForPushNotifications(string token, bool retry = false, bool logout = true)
		{
            RegisteredForPushNotifications = false;
			return Task.FromResult(0);
		}

		/// <summary>
		/// Acts only when logout is true. An error publishes a LogoutNotificationsFailure alert
		/// carrying the token so the user can retry. A successful retry shows a toast. A successful
		/// first attempt shows nothing.
		/// </summary>
		public void HandleUnregisteredResponse(string error, string token, bool retry, bool logout)
		{
			if (error != null && logout)
			{
				AlertMessage message = new AlertMessage(this)
				{
					Type = RequestErrorType.LogoutNotificationsFailure,
					Title = "Notifications",
					Message = "We were unable to unsubscribe your device from receiving push notifications for this account, you might currently be offline. Would you like to retry?",
					Data = token
				};
				var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
				// The alert is published rather than shown here; whatever subscribes to
				// AlertMessage displays it.
				messenger.Publish<AlertMessage>(message);
			}
			else if (retry && logout)
			{
				ICustomUserDialogs userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
				userDialogs.Toast("We have unsubscribed your device from push notifications!");
			}
		}

		/// <summary>
		/// Cancels scheduled reminders on the main thread: first each id saved by the last
		/// UpdateLocalNotifications, then all the rest. The saved list is not cleared here.
		/// </summary>
		public async Task ClearLocalNotifications(bool showPermissionWarning = true)
		{
			var existingNotifications = await _NotificationRepository.GetNotifications();
			var notifications = existingNotifications;

			// The parameter defaults to true, so the call from UpdateLocalNotifications, which
			// passes no argument, can wait through the explanation delay and dialog.
			if (showPermissionWarning)
			{
				await ShowNotificationWarning();
			}
			IMvxMainThreadAsyncDispatcher dispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
			await dispatcher.ExecuteOnMainThreadAsync(() =>
			{
				foreach (int notification in notifications)
				{
					_LocalNotifications.Cancel(notification);
				}
				// CancelAll also removes reminders whose ids were never saved.
				_LocalNotifications.CancelAll();
			});
		}

		/// <summary>
		/// Rebuilds reminders from the cached user. Each calendar day with counted tasks or events
		/// gets one notification at the daily notification time. The ids returned by Send are saved
		/// for the next clear.
		/// </summary>
		public async Task UpdateLocalNotifications()
		{
			await ClearLocalNotifications();

			IMvxMainThreadAsyncDispatcher dispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
			var notifications = new List<int>();
			await dispatcher.ExecuteOnMainThreadAsync(async () =>
			{
				var user = UserProfile.Instance.User;
				// This is a time of day compared with DateTime.Now.TimeOfDay. Its hours, minutes
				// and seconds set each reminder's time.
				var notificationTime = Utility.GetDailyNotificationsTime();

				// Keyed by the day at midnight, so all items on one day merge into one reminder
				// holding a task count and an event count.
				var localNotifications = new Dictionary<DateTimeOffset, LocalNotification>();
				
				foreach (Artist artist in user.Artists)
				{
					// Only the user's own pending tasks due today or later are counted.
					foreach (Models.Task task in artist.Tasks.Where((f) => f.DueDate.Date >= DateTime.Today && f.Status == TaskStatus.Pending && f.Mine))
					{
						DateTimeOffset date = task.DueDate.Date;
						// Later days always count. Today counts only while the notification time
						// is still ahead: with 09:00, a task due today is counted at 08:30 but
						// skipped at 10:00.
						if (date > DateTime.Today || notificationTime > DateTime.Now.TimeOfDay)
						{
							LocalNotification localNotification;
							if (localNotifications.ContainsKey(date))
							{
								localNotification = localNotifications[date];
							}
							else
							{
								localNotification = new LocalNotification()
								{
									Date = date
								};
								localNotifications.Add(date, localNotification);
							}
							localNotification.Tasks++;
						}
					}

					// Events from today on count unless cancelled or the user has a NotAttending
					// attendance. An event with no attendance for the user still counts.
					foreach (Event eventObj in artist.Events.Where((e) => e.StartDate.Date >= DateTime.Today && e.Status != EventStatus.Cancelled &&
					e.Attendances.FirstOrDefault((ea) => ea.UserID == user.ID && ea.Status == EventAttendanceStatus.NotAttending) == null))
					{
						DateTimeOffset date = eventObj.StartDate.Date;
						if (date > DateTime.Today || notificationTime > DateTime.Now.TimeOfDay)
						{
							LocalNotification localNotification;
							if (localNotifications.ContainsKey(date))
							{
								localNotification = localNotifications[date];
							}
							else
							{
								localNotification = new LocalNotification()
								{
									Date = date
								};
								localNotifications.Add(date, localNotification);
							}
							localNotification.Events++;
						}
					}
				}

				foreach (LocalNotification localNotification in localNotifications.Values)
				{
					StringBuilder builder = new StringBuilder();
					builder.Append("You have ");
					if (localNotification.Tasks > 0)
					{
						// With 2 tasks and 1 event the text is "You have 2 tasks due today and 1
						// event starting today"; with one task the singular "task" is used.
						builder.Append($"{localNotification.Tasks} {(localNotification.Tasks == 1 ? "task" : "tasks")} due today ");
						if (localNotification.Events > 0)
                        {
							builder.Append("and ");
                        }
					}
					if (localNotification.Events > 0)
					{
						builder.Append($"{localNotification.Events} {(localNotification.Events == 1 ? "event" : "events")} starting today");
					}

					// The day comes from the key and the time from notificationTime, in local
					// time. Day D with 09:00:00 gives D at 09:00:00.
					DateTime dueDate = new DateTime(localNotification.Date.Year, localNotification.Date.Month, localNotification.Date.Day, notificationTime.Hours, notificationTime.Minutes, notificationTime.Seconds, DateTimeKind.Local);
					// Any time already past is skipped, so today's reminder is scheduled only
					// while its time is still ahead.
					if (dueDate > DateTime.Now)
					{
						var notification = new Plugin.Notifications.Notification()
						{
							Title = "Renvevik: Items for today",
							Message = builder.ToString(),
							Date = dueDate,
							Vibrate = true
						};

						await _LocalNotifications.Send(notification);

						// Only ids assigned by Send are kept. A reminder without an id can later
						// be removed only by CancelAll.
						if (notification.Id.HasValue)
						{
							notifications.Add(notification.Id.Value);
						}
					}
				}
			});
			// The saved ids are read back by the next ClearLocalNotifications.
			await _NotificationRepository.SaveNotifications(notifications);
		}

		/// <summary>
		/// A per-day tally, used only to build the reminder text.
		/// </summary>
		private class LocalNotification
		{
			public DateTimeOffset Date { get; set; }
			public int Tasks { get; set; }
			public int Events { get; set; }
		}

		/// <summary>
		/// With no Param, or an artist missing from the user's list, nothing changes. Each type
		/// branch picks the list to merge into. For the current artist only, it publishes that
		/// service's update event with the item id, or null for a delete.
		/// </summary>
		public async Task ProcessNotification(string title, Models.Notification notification, bool display = true)
		{
			bool updated = false;
			if (notification.Param != null)
			{
				Artist artist = await GetArtist(notification.ArtistID);

				if (artist != null)
				{
					// This limits published update events to the current artist; changes for other
					// artists are still merged and saved.
					bool isCurrentArtist = artist == UserProfile.Instance.User.CurrentArtist;

					if (notification.Type == typeof(Models.Task))
					{
						var taskService = Mvx.IoCProvider.Resolve<ITaskService>();
						Models.Task task = GetObject<Models.Task>(notification.Data);

						// Tasks, goals, resources, projects and finance items are matched by ID.
						updated = await ActionItem(artist.Tasks, (arg) => arg.ID == task.ID, task, notification.UpdateAction);
						if (updated && isCurrentArtist)
						{
							taskService.PublishTaskUpdate((notification.UpdateAction != UpdateAction.Delete) ? task.ID : null);
						}
					}
					else if (notification.Type == typeof(Event) || notification.Type == typeof(EventNote) || notification.Type == typeof(EventAttendance))
					{
						var eventService = Mvx.IoCProvider.Resolve<IEventService>();
						updated = false;
						Event eventObj = null;

						if (notification.Type == typeof(Event))
						{
							eventObj = GetObject<Event>(notification.Data);
							
							updated = await ActionItem(artist.Events, (arg) => arg.ID == eventObj.ID, eventObj, notification.UpdateAction);
						}
						else if (notification.Type == typeof(EventAttendance))
						{
							EventAttendance attendance = GetObject<EventAttendance>(notification.Data);
							// Attendances and notes live inside an event found by ReferenceID. If
							// that event is not cached, the change is dropped and updated stays
							// false.
							eventObj = artist.Events.FirstOrDefault((e) => e.ID == notification.ReferenceID);
							if (eventObj != null)
							{
								// Attendances are matched by UserID, not by an item ID.
								updated = await ActionItem(eventObj.Attendances, (arg) => arg.UserID == attendance.UserID, attendance, notification.UpdateAction);
							}
						}
						else if (notification.Type == typeof(EventNote))
						{
							EventNote note = GetObject<EventNote>(notification.Data);
							eventObj = artist.Events.FirstOrDefault((e) => e.ID == notification.ReferenceID);
							if (eventObj != null)
							{
								updated = await ActionItem(eventObj.Notes, (arg) => arg.ID == note.ID, note, notification.UpdateAction);
							}
						}

						if (updated && isCurrentArtist)
						{
							// eventObj is the parent event in all three cases, so attendance and
							// note changes publish the event's id.
							eventService.PublishEventUpdate((notification.UpdateAction != UpdateAction.Delete) ? eventObj.ID : null);
						}
					}
					else if (notification.Type == typeof(Goal))
					{
						var goalService = Mvx.IoCProvider.Resolve<IGoalService>();
						Goal goal = GetObject<Goal>(notification.Data);

						updated = await ActionItem(artist.Goals, (arg) => arg.ID == goal.ID, goal, notification.UpdateAction);
						if (updated && isCurrentArtist)
						{
							goalService.PublishGoalUpdate((notification.UpdateAction != UpdateAction.Delete) ? goal.ID : null);
						}
					}
					else if (notification.Type == typeof(IncomeItem) || notification.Type == typeof(Expense) || notification.Type == typeof(BudgetIncomeItem) || notification.Type == typeof(BudgetExpenseItem) || notification.Type == typeof(BalanceItem))
					{
						var financeService = Mvx.IoCProvider.Resolve<IFinanceService>();
						updated = false;

						if (notification.Type == typeof(IncomeItem))
						{
							IncomeItem incomeItem = GetObject<IncomeItem>(notification.Data);
							updated = await ActionItem(artist.Finances.Income, (arg) => arg.ID == incomeItem.ID, incomeItem, notification.UpdateAction);
							if (updated && isCurrentArtist)
							{
								financeService.PublishIncomeItemUpdate((notification.UpdateAction != UpdateAction.Delete) ? incomeItem.ID : null);
							}
						}
						else if (notification.Type == typeof(Expense))
						{
							Expense expense = GetObject<Expense>(notification.Data);
							updated = await ActionItem(artist.Finances.Expenses, (arg) => arg.ID == expense.ID, expense, notification.UpdateAction);
							if (updated && isCurrentArtist)
							{
								financeService.PublishExpenseItemUpdate((notification.UpdateAction != UpdateAction.Delete) ? expense.ID : null);
							}
						}
						else if (notification.Type == typeof(BudgetIncomeItem))
						{
							BudgetIncomeItem budgetIncomeItem = GetObject<BudgetIncomeItem>(notification.Data);
							updated = await ActionItem(artist.Finances.Budget.Income, (arg) => arg.ID == budgetIncomeItem.ID, budgetIncomeItem, notification.UpdateAction);
							if (updated && isCurrentArtist)
							{
								financeService.PublishBudgetItemUpdate((notification.UpdateAction != UpdateAction.Delete) ? budgetIncomeItem.ID : null);
							}
						}
						else if (notification.Type == typeof(BudgetExpenseItem))
						{
							BudgetExpenseItem budgetExpenseItem = GetObject<BudgetExpenseItem>(notification.Data);
							updated = await ActionItem(artist.Finances.Budget.Expenses, (arg) => arg.ID == budgetExpenseItem.ID, budgetExpenseItem, notification.UpdateAction);
							if (updated && isCurrentArtist)
							{
								financeService.PublishBudgetItemUpdate((notification.UpdateAction != UpdateAction.Delete) ? budgetExpenseItem.ID : null);
							}
						}
						else if (notification.Type == typeof(BalanceItem))
						{
							BalanceItem balanceItem = GetObject<BalanceItem>(notification.Data);
							// Balances are matched by Date, and their update event carries no id.
							updated = await ActionItem(artist.Finances.Balances, (arg) => arg.Date == balanceItem.Date, balanceItem, notification.UpdateAction);
							if (updated && isCurrentArtist)
							{
								financeService.PublishBalanceItemUpdate();
							}
						}
					}
					else if (notification.Type == typeof(Member))
					{
						// Member changes are merged and saved but publish no update event.
						Member member = GetObject<Member>(notification.Data);
						updated = await ActionItem(artist.Members, (arg) => arg.ID == member.ID, member, notification.UpdateAction);
					}
					else if (notification.Type == typeof(Artist))
					{
						Artist updatedArtist = GetObject<Artist>(notification.Data);
						// An update newer than the cached version copies only DisplayName,
						// DefaultCurrencyID and Version onto the cached object, keeping its lists.
						// Every other case goes through ActionItem on the user's artist list,
						// passing the cached artist rather than the received one.
						if (notification.UpdateAction == UpdateAction.Update && artist.Version < updatedArtist.Version)
						{
							artist.DisplayName = updatedArtist.DisplayName;
							artist.DefaultCurrencyID = updatedArtist.DefaultCurrencyID;
							artist.Version = updatedArtist.Version;
							updated = true;
							IUserRepository userRepository = Mvx.IoCProvider.Resolve<IUserRepository>();
							// This path bypasses ActionItem, so it saves the user cache itself.
							await userRepository.SaveUserCache(UserProfile.Instance.User);
						}
						else
						{
							updated = await ActionItem(UserProfile.Instance.User.Artists, (arg) => arg.ID == artist.ID, artist, notification.UpdateAction);
						}
					}
					else if (notification.Type == typeof(Resource))
					{
						IResourceService resourceService = Mvx.IoCProvider.Resolve<IResourceService>();
						Resource resource = GetObject<Resource>(notification.Data);

						updated = await ActionItem(artist.Resources, (arg) => arg.ID == resource.ID, resource, notification.UpdateAction);
						if (updated && isCurrentArtist)
						{
							resourceService.PublishResourceUpdate((notification.UpdateAction != UpdateAction.Delete) ? resource.ID : null);
						}
					}
					else if (notification.Type == typeof(Project))
					{
						IProjectService projectService = Mvx.IoCProvider.Resolve<IProjectService>();
						Project project = GetObject<Project>(notification.Data);

						updated = await ActionItem(artist.Projects, (arg) => arg.ID == project.ID, project, notification.UpdateAction);
						if (updated && isCurrentArtist)
						{
							projectService.PublishProjectUpdate((notification.UpdateAction != UpdateAction.Delete) ? project.ID : null);
						}
					}
				}
			}
			
			if (updated)
			{
				// The rebuild is awaited when no explanation dialog can be pending. Otherwise it
				// runs without being awaited, so this method does not wait through the delay and
				// dialog inside ClearLocalNotifications.
				if (!ShowNotificationPermissionMessage || Settings.PushNotificationWarningShown)
				{
					await UpdateLocalNotifications();
				}
				else
				{
					UpdateLocalNotifications();
				}
			}
			// A push is shown only when the cache changed, the message is not blank and display is
			// true. Stale or repeated pushes therefore stay silent.
			if (updated && !string.IsNullOrWhiteSpace(notification.Message) && display)
			{
				CreatePushNotification(title, notification);

			}
		}
		
		/// <summary>
		/// Returns whether the list changed; every change saves the whole user cache. Create adds a
		/// missing item. Update replaces a match with a lower Version. Delete removes any match. A
		/// Create for an existing EventAttendance counts as an update. For example, cached version
		/// 3 with an Update of version 3 changes nothing, while version 4 replaces it.
		/// </summary>
		private async Task<bool> ActionItem<T>(IList<T> items, Func<T, bool> predicate, T item, UpdateAction updateAction) where T : SyncObject
		{
			bool updated = false;
			var existingItem = items.FirstOrDefault(predicate);
			if (existingItem == null)
			{
				if (updateAction == UpdateAction.Create)
				{
					items.Add(item);
					updated = true;
				}
			}
			else if (existingItem.Version < item.Version && (updateAction == UpdateAction.Update || (updateAction == UpdateAction.Create && item is EventAttendance)))
			{
				// The item is replaced at the same index, so list order is kept.
				int index = items.IndexOf(existingItem);
				items[index] = item;
				updated = true;
			}
			else if (updateAction == UpdateAction.Delete)
			{
				// Delete has no version check: any cached match is removed.
				items.Remove(existingItem);
				updated = true;
			}

			if (updated)
			{
				IUserRepository userRepository = Mvx.IoCProvider.Resolve<IUserRepository>();
				await userRepository.SaveUserCache(UserProfile.Instance.User);
			}
			return updated;
		}

		public void DisplayMessage(string message)
		{
			ICustomUserDialogs userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();

			// The toast is posted to the main thread, and this method returns without waiting for
			// it.
			var dispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>();
			dispatcher.RequestMainThreadAction(() => userDialogs.Toast(message));
		}

		private async Task<Artist> GetArtist(string artistID)
		{
			try
			{
				// When no user is in memory, one is fetched from client or server. Any exception
				// is written to debug output and gives null, which callers treat as an unknown
				// artist.
				User user = UserProfile.Instance.User != null ? UserProfile.Instance.User : await Mvx.IoCProvider.Resolve<IAccountService>().GetUser(DataFetchType.ClientOrServer).ConfigureAwait(false);
				return user?.Artists.FirstOrDefault(a => a.ID == artistID);
			}
			catch (Exception ex) { Debug.WriteLine(ex.Message); }
			return null;
		}

		/// <summary>
		/// With no Param it opens Home. Otherwise it makes the artist current and default and opens
		/// the screen for the type, passing a bundle whose Source is Notification. An unknown
		/// artist or an unmatched type opens Home without the bundle.
		/// </summary>
		public async Task StartFromNotification(Models.Notification notification)
		{
			if (notification.Param == null)
			{
				await _NavigationService.Navigate<HomeViewModel>();
			}
			else
			{
				Artist artist = await GetArtist(notification.ArtistID);

				if (artist != null)
				{
					IMvxBundle bundle = new MvxBundle();
					bundle.Data.Add("Source", "Notification");

					// Both the in-memory current artist and the saved default are changed, and the
					// change is published, before any navigation.
					if (UserProfile.Instance.User.CurrentArtist != artist)
					{
						UserProfile.Instance.User.CurrentArtistID = artist.ID;
						Settings.UserSettings.DefaultArtistID = artist.ID;

						var artistService = Mvx.IoCProvider.Resolve<IArtistService>();
						artistService.PublishDefaultArtistChanged();
					}

					if (notification.Type == typeof(Models.Task))
					{
						if (notification.UpdateAction == UpdateAction.Create || notification.UpdateAction == UpdateAction.Update)
						{
							Models.Task task = GetObject<Models.Task>(notification.Data);

							// Create and update open the item itself and Delete opens the list;
							// any other action navigates nowhere.
							await _NavigationService.Navigate<TaskViewModel, TaskViewModelNavigation>(new TaskViewModelNavigation(task.ID), bundle);
						}
						else if (notification.UpdateAction == UpdateAction.Delete)
						{
							await _NavigationService.Navigate<TasksViewModel>(bundle);
						}
					}
					else if (notification.Type == typeof(Event))
					{
						if (notification.UpdateAction == UpdateAction.Create || notification.UpdateAction == UpdateAction.Update)
						{
							Event eventObj = GetObject<Event>(notification.Data);

							await _NavigationService.Navigate<EventViewModel, EventViewModelNavigation>(new EventViewModelNavigation(eventObj.ID), bundle);
						}
						else if (notification.UpdateAction == UpdateAction.Delete)
						{
							await _NavigationService.Navigate<ScheduleViewModel>(bundle);
						}
					}
					else if (notification.Type == typeof(EventAttendance) || notification.Type == typeof(EventNote))
					{
						// Attendances and notes open their parent event by ReferenceID.
						await _NavigationService.Navigate<EventViewModel, EventViewModelNavigation>(new EventViewModelNavigation(notification.ReferenceID), bundle);
					}
					else if (notification.Type == typeof(Goal))
					{
						await _NavigationService.Navigate<GoalsViewModel>(bundle);
					}
					else if (notification.Type == typeof(Member))
					{
						await _NavigationService.Navigate<MembersViewModel>(bundle);
					}
					else if (notification.Type == typeof(Artist))
					{
						// The artist screen receives the artist id as its navigation parameter.
						await _NavigationService.Navigate<ProfileSetupViewModel, string>(artist.ID, bundle);
					}
					else if (notification.Type == typeof(BalanceItem) || notification.Type == typeof(BudgetExpenseItem) || notification.Type == typeof(BudgetIncomeItem))
					{
						await _NavigationService.Navigate<FinanceViewModel>(bundle);
					}
					else if (notification.Type == typeof(IncomeItem) || notification.Type == typeof(Expense))
					{
						if (notification.Type == typeof(IncomeItem))
						{
							IncomeItem incomeItem = GetObject<IncomeItem>(notification.Data);

							await _NavigationService.Navigate<FinanceItemViewModel, FinanceItemViewModelNavigation>(new FinanceItemViewModelNavigation(incomeItem.ID, null, FinanceItemType.Income), bundle);
						}
						else
						{
							Expense expense = GetObject<Expense>(notification.Data);
							await _NavigationService.Navigate<FinanceItemViewModel, FinanceItemViewModelNavigation>(new FinanceItemViewModelNavigation(expense.ID, null, FinanceItemType.Expense), bundle);
						}
					}
					else if (notification.Type == typeof(Resource))
					{
						if (notification.UpdateAction == UpdateAction.Create || notification.UpdateAction == UpdateAction.Update)
						{
							Resource resource = GetObject<Resource>(notification.Data);
							
							VaultItemViewModel vaultItem = Utility.GetVaultItemViewModel(resource);
							// The view model class depends on the resource, so navigation uses its
							// runtime type.
							await _NavigationService.Navigate(vaultItem.GetType(), new VaultItemViewModelNavigation(resource.ID), bundle);
						}
						else if (notification.UpdateAction == UpdateAction.Delete)
						{
							await _NavigationService.Navigate<VaultViewModel>(bundle);
						}
					}
					else if(notification.Type == typeof(Project))
					{
						await _NavigationService.Navigate<ProjectsViewModel>(bundle);
					}
					else
					{
						await _NavigationService.Navigate<HomeViewModel>();
					}
				}
				else
				{
					await _NavigationService.Navigate<HomeViewModel>();
				}

				// Tracking runs after navigation in every branch that has a Param, and any failure
				// in it is ignored.
				try
				{
					IAnalyticsManager analyticsManager = MvvmCross.Mvx.IoCProvider.Resolve<IAnalyticsManager>();
					analyticsManager.TrackEvent("Push notification clicked - " + notification.UpdateAction.ToString() + " " + notification.Type.Name.ToString());
				}
				catch (Exception) { }
			}
		}
		private T GetObject<T>(object item) where T : SyncObject
		{
			// Data must be a Json.NET JObject; the cast fails for any other type.
			T obj = ((JObject)item).ToObject<T>();
			return obj;
		}

		/// <summary>
		/// Increments the stored counter and returns the new value, so a stored 5 returns 6.
		/// </summary>
		public int GetNextNotificationID()
		{
			Settings.NotificationID++;
			return Settings.NotificationID;
		}
	}
}
