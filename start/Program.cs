using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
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
    /// command, `Items` lists a list's items, `open XViewModel` opens a tab or menu view model
    /// through the app's navigation, `back` closes the shown view model, an empty line shows it
    /// again, `quit` ends. Dialogs, popups and pickers ask their answer here.
    /// </summary>
    public static class Program
    {
        private static readonly ConcurrentQueue<TaskCompletionSource<string>> _Questions = new ConcurrentQueue<TaskCompletionSource<string>>();
        private static readonly Host _Host = new Host();
        private static int _Alerts;
        private static int _Toasts;
        private static int _AndroidToasts;

        public static void Main()
        {
            AbstractUserDialogs.Answer = AnswerDialog;
            NavigationExtensions.PopupShown += AnswerPopup;
            Plugin.Media.CrossMedia.PhotoPath = () => Ask("[photo] path of an image file (empty cancels)");
            Plugin.FilePicker.CrossFilePicker.PickedPath = () => Ask("[file] path of a file (empty cancels)");
            Plugin.AudioRecorder.AudioRecorderService.RecordedFilePath = () => Ask("[recording] path of an audio file (empty cancels)");
            Plugin.FacebookClient.CrossFacebookClient.SignIn = permissions => Ask("[facebook] access token (empty cancels)");
            Xamarin.Essentials.WebAuthenticator.AuthenticateHook = (url, callback) =>
                Ask($"[web sign-in] {url}: access token (empty cancels)") is string token ? new Xamarin.Essentials.WebAuthenticatorResult(new Dictionary<string, string> { ["access_token"] = token }) : null;
            _Host.Shown += Print;

            Run(() => _Host.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (_Questions.TryDequeue(out var question))
                {
                    question.SetResult(line.Trim());
                }
                else
                {
                    var command = line.Trim();
                    Run(() => Do(command));
                }
            }
        }

        private static void Run(Func<Task> action)
        {
            Task.Run(async () =>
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
            if (line == "back")
            {
                if (!await navigation.Close(viewModel))
                {
                    Console.WriteLine("  (not closed)");
                }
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
                var value = viewModel.GetType().GetProperty(parts[0])?.GetValue(viewModel) ?? throw new InvalidOperationException("nothing named " + parts[0]);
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
                _ => value.ToString()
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
            lock (Android.Widget.Toast.Shown)
            {
                Android.Widget.Toast.Shown.Skip(_AndroidToasts).ToList().ForEach(t => Console.WriteLine("[toast] " + t));
                _AndroidToasts = Android.Widget.Toast.Shown.Count;
            }
        }
    }
}
