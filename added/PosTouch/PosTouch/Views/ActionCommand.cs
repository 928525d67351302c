using System;

namespace PosTouch.Views
{
    /// <summary>
    /// The command type PosTouch's view models expose to their views; the same command as PeltaLin.Core's.
    /// </summary>
    public interface IViewCommand : PeltaLin.Core.IViewCommand
    {
    }

    /// <summary>
    /// PosTouch's action command: PeltaLin.Core's ActionCommand typed as PosTouch's IViewCommand.
    /// </summary>
    [Serializable]
    public class ActionCommand : PeltaLin.Core.ActionCommand, IViewCommand
    {
        public ActionCommand(Action<object> action) : base(action)
        {
        }

        public ActionCommand(Action action) : base(action)
        {
        }

        public ActionCommand(Func<bool> canExecute, Action action) : base(canExecute, action)
        {
        }

        public ActionCommand(Predicate<object> canExecute, Action<object> action) : base(canExecute, action)
        {
        }
    }

    [Serializable]
    public class ActionCommand<T> : PeltaLin.Core.ActionCommand<T>, IViewCommand
    {
        public ActionCommand(Predicate<T> canExecutePredicate, Action<T> executeAction) : base(canExecutePredicate, executeAction)
        {
        }

        public ActionCommand(Action<T> executeAction) : base(executeAction)
        {
        }

        /// <summary>
        /// allowWhileRunning: the command may run again before its last run has finished (keyboard keys
        /// pressed in quick succession).
        /// </summary>
        public ActionCommand(Action<T> executeAction, bool allowWhileRunning) : base(executeAction)
        {
            AllowWhileRunning = allowWhileRunning;
        }

        public bool AllowWhileRunning { get; private set; }

        public override bool CanExecute(object parameter)
        {
            if (AllowWhileRunning && System.Threading.Interlocked.CompareExchange(ref _isProcessing, 0, 0) == 1)
            {
                return parameter == null || parameter is T;
            }
            return base.CanExecute(parameter);
        }
    }

    /// <summary>
    /// Runs a view model's command from code, as a bound control would: only when it can execute.
    /// </summary>
    public static class ViewCommandExecutor
    {
        public static bool RunCommand(System.Windows.Input.ICommand command, object parameter = null)
        {
            if (command == null || !command.CanExecute(parameter))
            {
                return false;
            }
            command.Execute(parameter);
            return true;
        }
    }
}
