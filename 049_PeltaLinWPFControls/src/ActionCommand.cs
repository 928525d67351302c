/*
 * Wraps a delegate taking one typed argument as a WPF command: CanExecute checks the parameter's
 * type and nullness, and Execute casts the parameter and calls the delegate.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

namespace PeltaLin.WPFControls
{
    internal class ActionCommand<TResult> : ICommand
    {
        private Action<TResult> action;
        private bool allowNull;

        public ActionCommand(Action<TResult> _action, bool _allowNull = true)
        {
            action = _action;
            allowNull = _allowNull;
        }

        /// <summary>
        /// Forwards to CommandManager.RequerySuggested, so WPF re-queries CanExecute when it
        /// suggests a requery; no explicit raise is needed.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return action != null && (parameter is TResult || allowNull && parameter == null);
        }

        public void Execute(object parameter)
        {
            if (parameter == null)
            {
                action( default (TResult));
            }
            else
            {
                action((TResult)parameter);
            }
        }
    }
}
