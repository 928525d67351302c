using System.Windows;
using System.Windows.Input;

namespace PeltaLin.ProductModule.Views
{
    /// <summary>
    /// Runs a control's command the way WPF's command sources do (held in no part): a routed
    /// command on its target, any other command with its parameter; neither when it cannot execute.
    /// </summary>
    internal static class CommandHelpers
    {
        internal static void ExecuteCommand(ICommand command, object parameter, System.Windows.IInputElement target)
        {
            if (command == null)
                return;
            var routed = command as RoutedCommand;
            if (routed != null)
            {
                if (routed.CanExecute(parameter, target))
                    routed.Execute(parameter, target);
            }
            else if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
