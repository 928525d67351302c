/*
 * Runs an ICommand only when it is non-null and its CanExecute accepts the same parameter, so
 * callers can pass a possibly missing command without checks.
 */
using System;
using System.Windows.Input;

namespace PeltaLin.UIKit.Util
{
    /// <summary>
    /// 命令执行器
    /// </summary>
    [Serializable]
    public partial class CommandExecutor
    {
        /// <summary>
        /// 执行命令
        /// </summary>
        public static void RunCommand(ICommand command, object parameter)
        {
            if (command == null)
                return;
            if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

    }
}
