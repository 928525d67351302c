/*
 * Two ICommand implementations that wrap delegates: one ignores the command parameter, the other
 * passes it on typed. CanExecuteChanged is routed to CommandManager.RequerySuggested, so WPF asks
 * CanExecute again during its own requery passes instead of on a call from the owner.
 */
using System;
using System.Windows.Input;

namespace PeltaLin.UIKit.Commands
{
    /// <summary>
    /// Command that runs a delegate; an optional predicate decides CanExecute.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            // The execute delegate is required; a null one throws at construction.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate, the command can always execute.
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }

    /// <summary>
    /// Command that runs a delegate with the command parameter cast to T.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // A parameter that is not a T, null included, reaches the delegate as default(T)
            // instead of causing a cast error; for example, an int command gets 0.
            return _canExecute == null || _canExecute(parameter is T t ? t : default(T));
        }

        public void Execute(object parameter)
        {
            // Same conversion as CanExecute, so both delegates see the same value.
            _execute(parameter is T t ? t : default(T));
        }
    }
}
