// Stands in for MvvmCross (not served here): main-thread dispatchers (run on the calling thread) and namespaces the callers only import.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
    }

    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }

    /// <summary>There is no UI thread here: the action runs at once on the calling thread; maskExceptions swallows its exceptions.</summary>
    public class MvxMainThreadDispatcher : IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
    {
        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            try
            {
                action();
            }
            catch (Exception) when (maskExceptions)
            {
            }
            return true;
        }

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            try
            {
                RequestMainThreadAction(action, maskExceptions);
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                return Task.FromException(ex);
            }
        }

        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            try
            {
                await action();
            }
            catch (Exception) when (maskExceptions)
            {
            }
        }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>Named only by the Android head's linker hints.</summary>
    public class MvxTaskBasedBindingContext : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}

// Imported by the callers with nothing used from them.
namespace MvvmCross.Logging { internal static class Placeholder { } }
namespace MvvmCross.Forms.Presenters.Attributes { internal static class Placeholder { } }
namespace MvvmCross.Binding { internal static class Placeholder { } }
namespace MvvmCross.Core.Parse { internal static class Placeholder { } }
namespace MvvmCross.Localization { internal static class Placeholder { } }
