using System.Windows.Input;

namespace PeltaLin.UIKit.Util
{
    public partial class CommandExecutor
    {
        /// <summary>
        /// Runs a command that takes no parameter (the cart header's guider shortcut).
        /// </summary>
        public static void RunCommand(ICommand command)
        {
            RunCommand(command, null);
        }
    }
}
