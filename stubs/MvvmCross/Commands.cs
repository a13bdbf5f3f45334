// Stands in for MvvmCross (not served here): the commands view models expose (always executable).
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        /// <summary>Runs the command's work and completes when it is done.</summary>
        Task ExecuteAsync(object parameter = null);
    }

    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Always true, and CanExecuteChanged is never raised; MvvmCross commands can take a
        /// canExecute function, which these constructors lack.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        internal static T Cast<T>(object parameter)
        {
            return parameter == null ? default : (T)parameter;
        }
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _Execute;

        public MvxCommand(Action execute)
        {
            _Execute = execute;
        }

        public void Execute(object parameter = null)
        {
            _Execute();
        }
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand
    {
        private readonly Action<T> _Execute;

        public MvxCommand(Action<T> execute)
        {
            _Execute = execute;
        }

        public void Execute(T parameter)
        {
            _Execute(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            _Execute(Cast<T>(parameter));
        }
    }

    public class MvxAsyncCommand : MvxCommandBase, IMvxAsyncCommand
    {
        private readonly Func<CancellationToken, Task> _Execute;

        public MvxAsyncCommand(Func<Task> execute)
        {
            _Execute = token => execute();
        }

        public MvxAsyncCommand(Func<CancellationToken, Task> execute)
        {
            _Execute = execute;
        }

        public void Execute(object parameter = null)
        {
            _ = ExecuteAsync(parameter);
        }

        /// <summary>
        /// Each call starts the work even while an earlier run is pending, and no cancellation can
        /// reach it; MvvmCross's async command by default refuses concurrent runs and supports
        /// Cancel.
        /// </summary>
        public Task ExecuteAsync(object parameter = null)
        {
            return _Execute(CancellationToken.None);
        }
    }

    public class MvxAsyncCommand<T> : MvxCommandBase, IMvxAsyncCommand
    {
        private readonly Func<T, Task> _Execute;

        public MvxAsyncCommand(Func<T, Task> execute)
        {
            _Execute = execute;
        }

        public void Execute(object parameter)
        {
            _ = ExecuteAsync(parameter);
        }

        public Task ExecuteAsync(object parameter = null)
        {
            return _Execute(Cast<T>(parameter));
        }
    }
}
