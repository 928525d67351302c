namespace PosTouch.Views
{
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
