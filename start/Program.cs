using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;

namespace Renvevik.Start
{
    /// <summary>
    /// Shows on the console what the host shows (each view, its view model and the view model's
    /// properties) and reads a line at a time: `Name = value` sets a property of the shown view
    /// model (`Name = Items[2]` picks an item of a list it shows), `Command [argument]` taps a
    /// command (`Items[2].Command` one of an item; one the shown view model lacks is looked for in
    /// the views behind it, its activity's too, e.g. ScheduleView's `ShowAddEventCommand` or
    /// `MenuViewModel.Command`; `GoalsViewModel.AddCommand` names the view), `Items` lists a
    /// list's items, `open XViewModel` opens a tab or menu view model through the app's navigation,
    /// `tab TITLE` taps a tab of the pages shown (e.g. `tab BUDGET`), `drawer` opens HomeView's
    /// drawer (its menu), `back` closes the drawer or presses Android's Back, an empty line shows
    /// it again, `quit` ends.
    /// Lines are handled one after another, as a phone's UI thread handles taps.
    /// `push {json}` hands a push message's data to the app as Firebase does, `tap` taps the last
    /// notification posted, `notifications` lists the reminders scheduled. Dialogs, popups and
    /// pickers ask their answer here.
    /// </summary>
    public static class Program
    {
        private static readonly ConcurrentQueue<TaskCompletionSource<string>> _Questions = new ConcurrentQueue<TaskCompletionSource<string>>();
        private static readonly Host _Host = new Host();
        private static int _Alerts;
        private static int _Toasts;
        private static int _AndroidToasts;
        private static int _Notifications;
        private static int _Browsed;
        private static int _Shared;
        private static int _Launched;
        private static string _Mailed;

        public static void Main()
        {
            AbstractUserDialogs.Answer = AnswerDialog;
            NavigationExtensions.PopupShown += AnswerPopup;
            Plugin.Media.CrossMedia.PhotoPath = () => Ask("[photo] path of an image file (empty cancels)");
            Plugin.FilePicker.CrossFilePicker.PickedPath = () => Ask("[file] path of a file (empty cancels)");
            Plugin.AudioRecorder.AudioRecorderService.RecordedFilePath = () => Ask("[recording] path of an audio file (empty cancels)");
            Android.Speech.SpeechRecognizer.Spoken = () => Ask("[speech] the words spoken (empty cancels)");
            Plugin.FacebookClient.CrossFacebookClient.SignIn = permissions => Ask("[facebook] access token (empty cancels)");
            Plugin.FacebookClient.CrossFacebookClient.Query = path => Ask($"[facebook] {path}: the Graph answer, JSON (empty: none)");
            Xamarin.Essentials.WebAuthenticator.AuthenticateHook = (url, callback) =>
                Ask($"[web sign-in] {url}: sign in at the provider as (e-mail; empty cancels)") is string email ? Browse(url, email) : null;
            _Host.Shown += Print;

            var handled = Run(() => _Host.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // As a phone's UI thread: a line is handled after the one before it has been, or
                // has asked its question or shown its next screen (its work may go on meanwhile).
                var shown = _Host.Current;
                SpinWait.SpinUntil(() => handled.IsCompleted || !_Questions.IsEmpty || _Host.Current != shown);
                if (_Questions.TryDequeue(out var question))
                {
                    question.SetResult(line.Trim());
                }
                else
                {
                    var command = line.Trim();
                    handled = Run(() => Do(command));
                }
            }
        }

        private static Task Run(Func<Task> action)
        {
            return Task.Run(async () =>
            {
                try
                {
                    await action();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("! " + ex.GetBaseException().Message);
                }
                PrintDialogs();
            });
        }

        private static async Task Do(string line)
        {
            var screen = _Host.Current;
            var viewModel = screen?.ViewModel;
            var navigation = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            var equals = line.IndexOf('=');
            if (line == "drawer" || (line == "back" && screen?.ViewName == Host.DrawerName))
            {
                _Host.Drawer(line == "drawer");
                return;
            }
            if (line == "back")
            {
                _Host.Back();
            }
            else if (line.StartsWith("push "))
            {
                // Firebase's part: the data of a message from the backend (string values; an object is sent as its JSON text).
                var data = JsonConvert.DeserializeObject<Dictionary<string, Newtonsoft.Json.Linq.JToken>>(line.Substring(5));
                new Renvevik.App.Droid.CustomFirebaseNotificationService().OnMessageReceived(new Firebase.Messaging.RemoteMessage { Data = data.ToDictionary(p => p.Key, p => p.Value.Type == Newtonsoft.Json.Linq.JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None)) });
                return;
            }
            else if (line == "tap")
            {
                Android.App.Notification last;
                lock (AndroidX.Core.App.NotificationManagerCompat.Posted)
                {
                    last = AndroidX.Core.App.NotificationManagerCompat.Posted.LastOrDefault();
                }
                last?.ContentIntent?.Send();
                return;
            }
            else if (line == "notifications")
            {
                var scheduled = ((Plugin.Notifications.NotificationsImpl)Mvx.IoCProvider.Resolve<Plugin.Notifications.INotifications>()).Repository.Scheduled;
                lock (scheduled)
                {
                    scheduled.ForEach(n => Console.WriteLine($"  [reminder] {n.Date:yyyy-MM-dd HH:mm} {n.Title}: {n.Message}"));
                }
                return;
            }
            else if (line.StartsWith("tab "))
            {
                _Host.SelectTab(line.Substring(4).Trim());
                return;
            }
            else if (line.StartsWith("open "))
            {
                var name = line.Substring(5).Trim();
                await navigation.Navigate(typeof(App.Core.App).Assembly.GetTypes().FirstOrDefault(t => t.Name == name) ?? throw new InvalidOperationException("no view model " + name));
            }
            else if (equals > 0)
            {
                var property = viewModel.GetType().GetProperty(line.Substring(0, equals).Trim());
                property.SetValue(viewModel, Parse(line.Substring(equals + 1).Trim(), property.PropertyType, viewModel));
                Console.WriteLine($"  {property.Name} = {Text(property.GetValue(viewModel))}");
            }
            else if (line.Length > 0)
            {
                var parts = line.Split(' ', 2);
                var value = Member(viewModel, parts[0]) ?? throw new InvalidOperationException("nothing named " + parts[0]);
                if (value is ICommand command)
                {
                    var argument = parts.Length > 1 ? Parse(parts[1], typeof(object), viewModel) : null;
                    await ((command as IMvxAsyncCommand)?.ExecuteAsync(argument) ?? Task.Run(() => command.Execute(argument)));
                }
                else
                {
                    var index = 0;
                    ((value is string ? null : value as IEnumerable)?.Cast<object>() ?? new[] { value }).ToList().ForEach(item => Console.WriteLine($"  [{index++}] {Text(Json(item))}"));
                    return;
                }
            }
            if (_Host.Current == screen && !(equals > 0))
            {
                Print(screen);
            }
        }

        /// <summary>A property along a path from the view model (`Items[2].ConnectCommand`), else from another shown with it, front to back (a screen's own buttons, `GoalsViewModel.AddCommand`; `MenuViewModel.FAQCommand`: HomeView's drawer).</summary>
        private static object Member(object owner, string path)
        {
            foreach (var start in new[] { owner }.Concat(_Host.InFront()))
            {
                owner = start;
                // `GoalsViewModel.AddCommand`: the path may begin with the shown view model's type.
                foreach (var part in path.Split('.').SkipWhile((part, i) => i == 0 && part == start?.GetType().Name && path.Contains('.')))
                {
                    owner = Regex.IsMatch(part, @"^\w+\[\d+\]$") ? Parse(part, typeof(object), owner) : owner?.GetType().GetProperty(part)?.GetValue(owner);
                }
                if (owner != null)
                {
                    return owner;
                }
            }
            return null;
        }

        private static void Print(Screen screen)
        {
            var viewModel = screen?.ViewModel;
            Console.WriteLine($"== {screen?.ViewName}" + (viewModel == null ? "" : $" for {viewModel.GetType().Name}"));
            var properties = viewModel?.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType.Assembly == typeof(App.Core.App).Assembly).ToList() ?? new();
            foreach (var property in properties.Where(p => !typeof(ICommand).IsAssignableFrom(p.PropertyType)))
            {
                Console.WriteLine($"  {property.Name} = {Text(Get(property, viewModel))}");
            }
            Console.WriteLine("  commands: " + string.Join(", ", properties.Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name)));
        }

        /// <summary>An item as JSON, or its text when it holds views or loops (e.g. a filter's action).</summary>
        private static string Json(object item)
        {
            try
            {
                return JsonConvert.SerializeObject(item);
            }
            catch (JsonException)
            {
                return item.ToString();
            }
        }

        private static object Get(System.Reflection.PropertyInfo property, object owner)
        {
            try
            {
                return property.GetValue(owner);
            }
            catch (Exception ex)
            {
                return $"(throws {ex.GetBaseException().GetType().Name})";
            }
        }

        private static string Text(object value)
        {
            var text = value switch
            {
                null => "null",
                string s => "\"" + s + "\"",
                IEnumerable items => $"[{items.Cast<object>().Count()} items]",
                _ => value.ToString() ?? value.GetType().Name
            };
            return text.Length > 100 ? text.Substring(0, 100) + "..." : text;
        }

        /// <summary>A value typed in: `null`, `Items[2]` (an item of a list the view model shows), y/n for a flag, text, a number or date, else JSON.</summary>
        private static object Parse(string text, Type type, object viewModel = null)
        {
            var plain = Nullable.GetUnderlyingType(type) ?? type;
            var item = Regex.Match(text, @"^(\w+)\[(\d+)\]$");
            if (text == "null")
            {
                return null;
            }
            if (item.Success && viewModel?.GetType().GetProperty(item.Groups[1].Value)?.GetValue(viewModel) is IEnumerable items)
            {
                return items.Cast<object>().ElementAt(int.Parse(item.Groups[2].Value));
            }
            if (plain == typeof(bool))
            {
                return text is "y" or "yes" or "true";
            }
            var converter = TypeDescriptor.GetConverter(plain);
            return plain == typeof(string) || plain == typeof(object) ? text : converter.CanConvertFrom(typeof(string)) ? converter.ConvertFromInvariantString(text) : JsonConvert.DeserializeObject(text, type);
        }

        /// <summary>
        /// The browser's part of a web sign-in: opens the sign-in page as the given e-mail and
        /// returns what its redirect to the callback carries (fragment and query).
        /// </summary>
        public static Xamarin.Essentials.WebAuthenticatorResult Browse(Uri url, string email)
        {
            using var http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { AllowAutoRedirect = false });
            var callback = http.GetAsync(url + "&email=" + Uri.EscapeDataString(email)).Result.Headers.Location;
            var parts = (callback?.Fragment.TrimStart('#') + "&" + callback?.Query.TrimStart('?')).Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2));
            return callback == null ? null : new Xamarin.Essentials.WebAuthenticatorResult(parts.GroupBy(p => p[0]).ToDictionary(g => g.Key, g => Uri.UnescapeDataString(g.First().ElementAtOrDefault(1) ?? "")));
        }

        /// <summary>Asks on the console and waits for the next line; an empty line gives null.</summary>
        private static string Ask(string question)
        {
            var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            _Questions.Enqueue(answer);
            Console.WriteLine(question);
            return answer.Task.Result is { Length: > 0 } text ? text : null;
        }

        private static object AnswerDialog(object config)
        {
            switch (config)
            {
                case ConfirmConfig confirm:
                    return Ask($"[confirm] {confirm.Title}: {confirm.Message} (y = {confirm.OkText}, n = {confirm.CancelText})") is "y" or "yes";
                case PromptConfig prompt:
                    return Ask($"[prompt] {prompt.Title}: {prompt.Message} (empty cancels)");
                case DatePromptConfig date:
                    return DateTime.TryParse(Ask($"[date] {date.Title} (yyyy-mm-dd; empty cancels)"), out var day) ? day : null;
                case TimePromptConfig time:
                    return TimeSpan.TryParse(Ask($"[time] {time.Title} (hh:mm; empty cancels)"), out var span) ? span : null;
                case ActionSheetConfig sheet:
                    var answer = Ask($"[choose] {sheet.Title}: " + string.Join(" | ", sheet.Options.Select((o, i) => $"{i + 1}. {o.Text}")) + " (empty cancels)");
                    return int.TryParse(answer, out var number) && number >= 1 && number <= sheet.Options.Count ? sheet.Options[number - 1].Text : answer;
                default:
                    return null;
            }
        }

        private static void AnswerPopup(BasePopup popup)
        {
            var resultType = popup.GetType();
            while (!(resultType.IsGenericType && resultType.GetGenericTypeDefinition() == typeof(Popup<>)))
            {
                resultType = resultType.BaseType;
            }
            var type = resultType.GetGenericArguments()[0];
            var answer = Ask($"[popup] {popup.GetType().Name}: a {type.Name} (y/n, text or JSON; empty dismisses)");
            if (answer == null)
            {
                popup.LightDismiss();
            }
            else
            {
                resultType.GetMethod("Dismiss").Invoke(popup, new[] { Parse(answer, type) });
            }
        }

        private static void PrintDialogs()
        {
            lock (AbstractUserDialogs.Alerts)
            {
                AbstractUserDialogs.Alerts.Skip(_Alerts).ToList().ForEach(a => Console.WriteLine("[alert] " + a));
                _Alerts = AbstractUserDialogs.Alerts.Count;
            }
            lock (AbstractUserDialogs.Toasts)
            {
                AbstractUserDialogs.Toasts.Skip(_Toasts).ToList().ForEach(t => Console.WriteLine("[toast] " + t));
                _Toasts = AbstractUserDialogs.Toasts.Count;
            }
            var share = (Plugin.Share.ShareStandIn)Plugin.Share.CrossShare.Current;
            lock (share.OpenedUrls)
            {
                share.OpenedUrls.Skip(_Browsed).ToList().ForEach(u => Console.WriteLine("[browser] " + u));
                _Browsed = share.OpenedUrls.Count;
            }
            lock (share.Shared)
            {
                share.Shared.Skip(_Shared).ToList().ForEach(m => Console.WriteLine($"[share] {m.Title}: {m.Text} {m.Url}"));
                _Shared = share.Shared.Count;
            }
            lock (Xamarin.Essentials.Launcher.OpenedUris)
            {
                Xamarin.Essentials.Launcher.OpenedUris.Skip(_Launched).ToList().ForEach(u => Console.WriteLine("[browser] " + u));
                _Launched = Xamarin.Essentials.Launcher.OpenedUris.Count;
            }
            if (Mvx.IoCProvider?.CanResolve<MvvmCross.Plugin.Email.IMvxComposeEmailTask>() == true && Mvx.IoCProvider.Resolve<MvvmCross.Plugin.Email.IMvxComposeEmailTask>() is MvvmCross.Plugin.Email.MvxComposeEmailTask email && !ReferenceEquals(email.Body, _Mailed))
            {
                _Mailed = email.Body;
                Console.WriteLine($"[e-mail] to {email.To}: {email.Subject}\n  {email.Body}");
            }
            lock (AndroidX.Core.App.NotificationManagerCompat.Posted)
            {
                AndroidX.Core.App.NotificationManagerCompat.Posted.Skip(_Notifications).ToList().ForEach(n => Console.WriteLine($"[notification] {n.Extras.GetString("android.title")}: {n.Extras.GetString("android.text")} (`tap` opens it)"));
                _Notifications = AndroidX.Core.App.NotificationManagerCompat.Posted.Count;
            }
            lock (Android.Widget.Toast.Shown)
            {
                Android.Widget.Toast.Shown.Skip(_AndroidToasts).ToList().ForEach(t => Console.WriteLine("[toast] " + t));
                _AndroidToasts = Android.Widget.Toast.Shown.Count;
            }
        }
    }
}
