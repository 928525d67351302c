using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Text box that raises PressEnter when Enter (or the keypad Enter) is pressed in it.
    /// </summary>
    public class TextBoxEx : TextBox
    {
        /// <summary>
        /// Raised when Enter is pressed while the box has focus.
        /// </summary>
        public event EventHandler PressEnter;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter && !AcceptsReturn)
            {
                OnPressEnter();
            }
        }

        protected virtual void OnPressEnter()
        {
            PressEnter?.Invoke(this, EventArgs.Empty);
        }
    }
}
