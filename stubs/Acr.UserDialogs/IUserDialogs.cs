// Stands in for Acr.UserDialogs (not served here): the dialog service interface the app's ICustomUserDialogs extends.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true);

        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);

        Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null);

        Task<TimePromptResult> TimePromptAsync(TimePromptConfig config, CancellationToken? cancelToken = null);

        IDisposable ActionSheet(ActionSheetConfig config);

        IDisposable Toast(ToastConfig cfg);

        IDisposable Toast(string title, TimeSpan? dismissTimer = null);

        IDisposable Alert(string message, string title = null, string okText = null);

        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
    }

    /// <summary>
    /// What Loading returns; disposing it hides the indicator.
    /// </summary>
    public interface IProgressDialog : IDisposable
    {
    }

    /// <summary>
    /// Runs its action once, on the first Dispose.
    /// </summary>
    public class DisposableAction : IDisposable
    {
        private Action _Action;

        public DisposableAction(Action action)
        {
            _Action = action;
        }

        public void Dispose()
        {
            System.Threading.Interlocked.Exchange(ref _Action, null)?.Invoke();
        }
    }
}
