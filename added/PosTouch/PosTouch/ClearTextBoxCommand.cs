using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch
{
    /// <summary>
    /// The clear button of a search box (CustomerSearchView): empties its text box and gives it the focus again.
    /// </summary>
    public class ClearTextBoxCommand : ICommand
    {
        private readonly TextBox textBox;

        public ClearTextBoxCommand(TextBox textBox)
        {
            this.textBox = textBox;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return textBox != null;
        }

        public void Execute(object parameter)
        {
            if (textBox == null)
            {
                return;
            }
            textBox.Clear();
            textBox.Focus();
        }
    }
}
