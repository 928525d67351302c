using System.Windows.Input;

namespace PeltaLin.UIKit.Util
{
    /// <summary>
    /// Runs a command through CommandExecutor in extension form.
    /// </summary>
    public static class CommandExtensions
    {
        public static void RunCommand(this ICommand command, object parameter = null)
        {
            CommandExecutor.RunCommand(command, parameter);
        }
    }
}
