// Stands in for Acr.UserDialogs (not served here): the platform-neutral dialogs base; here it records and asks a hook.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs.Infrastructure;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Alerts, toasts and loading indicators are recorded in the static lists below. Confirm,
    /// prompts and action sheets ask Answer, which gets the config and returns:
    /// ConfirmConfig → bool; PromptConfig → string; DatePromptConfig → DateTime;
    /// TimePromptConfig → TimeSpan; ActionSheetConfig → the chosen option's text (its Action is
    /// run). No hook, null or any other value cancels.
    /// </summary>
    public abstract class AbstractUserDialogs : IUserDialogs
    {
        public static Func<object, object> Answer { get; set; }

        public static List<string> Alerts { get; } = new List<string>();
        public static List<string> Toasts { get; } = new List<string>();
        public static List<string> Loadings { get; } = new List<string>();

        /// <summary>
        /// Lets a caller tap the last toast's action (e.g. Undo).
        /// </summary>
        public static ToastConfig LastToast { get; private set; }

        public virtual IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true)
        {
            Record(Loadings, title ?? "Loading");
            return new ProgressDialog();
        }

        public virtual Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            return Task.FromResult(Ask(config) is bool ok && ok);
        }

        public virtual Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            return ConfirmAsync(new ConfirmConfig
            {
                Message = message,
                Title = title,
                OkText = okText ?? "Ok",
                CancelText = cancelText ?? "Cancel"
            }, cancelToken);
        }

        public virtual Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            var text = Ask(config) as string;
            return Task.FromResult(new PromptResult(text != null, text ?? config.Text));
        }

        public virtual Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null)
        {
            var answer = Ask(config);
            return Task.FromResult(answer is DateTime date
                ? new DatePromptResult(true, date)
                : new DatePromptResult(false, config.SelectedDate ?? DateTime.Today));
        }

        public virtual Task<TimePromptResult> TimePromptAsync(TimePromptConfig config, CancellationToken? cancelToken = null)
        {
            var answer = Ask(config);
            return Task.FromResult(answer is TimeSpan time
                ? new TimePromptResult(true, time)
                : new TimePromptResult(false, config.SelectedTime ?? TimeSpan.Zero));
        }

        public virtual IDisposable ActionSheet(ActionSheetConfig config)
        {
            var text = Ask(config) as string;
            var option = config.Options.FirstOrDefault(o => o.Text == text) ?? config.Cancel;
            option?.Action?.Invoke();
            return new DisposableAction(() => { });
        }

        public virtual IDisposable Toast(ToastConfig cfg)
        {
            LastToast = cfg;
            Record(Toasts, cfg.Message);
            return new DisposableAction(() => { });
        }

        public virtual IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            var cfg = new ToastConfig(title);
            if (dismissTimer.HasValue)
            {
                cfg.Duration = dismissTimer.Value;
            }
            return Toast(cfg);
        }

        public virtual IDisposable Alert(string message, string title = null, string okText = null)
        {
            Record(Alerts, title == null ? message : $"{title}: {message}");
            return new DisposableAction(() => { });
        }

        public virtual Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        private static object Ask(object config)
        {
            return Answer?.Invoke(config);
        }

        private static void Record(List<string> list, string text)
        {
            lock (list)
            {
                list.Add(text);
            }
        }
    }

    /// <summary>
    /// The plain dialogs for a console program or tests; all behaviour is in the base.
    /// </summary>
    public class UserDialogsStandIn : AbstractUserDialogs
    {
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogsStandIn();
    }
}

namespace Acr.UserDialogs.Infrastructure
{
    /// <summary>
    /// The indicator Loading returns; nothing to hide. It also gives the app's
    /// `using Acr.UserDialogs.Infrastructure;` a namespace to name.
    /// </summary>
    public class ProgressDialog : IProgressDialog
    {
        public void Dispose()
        {
        }
    }
}
