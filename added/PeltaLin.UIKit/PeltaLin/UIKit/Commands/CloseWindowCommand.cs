using System;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Commands
{
    /// <summary>
    /// Closes the window of a page (a keyboard's cancel key: new CloseWindowCommand(this) in the payment
    /// module's pages). Held in no part: written from its callers.
    /// </summary>
    public class CloseWindowCommand : ICommand
    {
        private readonly WindowPage _page;

        public CloseWindowCommand(WindowPage page)
        {
            _page = page ?? throw new ArgumentNullException(nameof(page));
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _page.CloseWindow();
        }
    }
}
