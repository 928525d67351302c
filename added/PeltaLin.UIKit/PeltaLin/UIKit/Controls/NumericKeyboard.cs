/*
 * On-screen numeric keypad whose template keys run InputKeyCommand with the key as parameter.
 * InputKeyExecuted finds the target TextBox and skips read-only or disabled ones. InputKey then
 * edits the Text directly around the current selection and puts the caret back after the edit.
 * ConfirmCommand, CancelCommand, FocusElement and Placeholder are plain properties that the
 * template uses.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// On-screen numeric keypad. Its keys (in the template) run <see cref="InputKeyCommand"/> with the
    /// key as parameter: a digit or "." is typed into the target text box, "Back" deletes before the
    /// caret, "Clear" empties it. The target is FocusElement, or the focused text box when it is
    /// not set. The confirm and cancel keys run ConfirmCommand and CancelCommand.
    /// </summary>
    public class NumericKeyboard : Control
    {
        public const string BackKey = "Back";
        public const string ClearKey = "Clear";

        public static readonly RoutedCommand InputKeyCommand = new RoutedCommand("InputKey", typeof(NumericKeyboard));

        public NumericKeyboard()
        {
            // The keypad itself is not focusable, so pressing it does not take keyboard focus from
            // the text box it types into.
            Focusable = false;
            CommandBindings.Add(new CommandBinding(InputKeyCommand, InputKeyExecuted));
        }

        public static readonly DependencyProperty ConfirmCommandProperty =
            DependencyProperty.Register("ConfirmCommand", typeof(ICommand), typeof(NumericKeyboard), new PropertyMetadata(null));

        public ICommand ConfirmCommand
        {
            get { return (ICommand)GetValue(ConfirmCommandProperty); }
            set { SetValue(ConfirmCommandProperty, value); }
        }

        public static readonly DependencyProperty CancelCommandProperty =
            DependencyProperty.Register("CancelCommand", typeof(ICommand), typeof(NumericKeyboard), new PropertyMetadata(null));

        public ICommand CancelCommand
        {
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public static readonly DependencyProperty FocusElementProperty =
            DependencyProperty.Register("FocusElement", typeof(UIElement), typeof(NumericKeyboard), new PropertyMetadata(null));

        /// <summary>
        /// The element the keys type into; null means the element holding keyboard focus.
        /// </summary>
        public UIElement FocusElement
        {
            get { return (UIElement)GetValue(FocusElementProperty); }
            set { SetValue(FocusElementProperty, value); }
        }

        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.Register("Placeholder", typeof(FrameworkElement), typeof(NumericKeyboard), new PropertyMetadata(null));

        /// <summary>
        /// Extra element the template shows in the keypad's free cell.
        /// </summary>
        public FrameworkElement Placeholder
        {
            get { return (FrameworkElement)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public static readonly DependencyProperty ConfirmButtonFocusableProperty =
            DependencyProperty.Register("ConfirmButtonFocusable", typeof(bool), typeof(NumericKeyboard), new PropertyMetadata(true));

        public bool ConfirmButtonFocusable
        {
            get { return (bool)GetValue(ConfirmButtonFocusableProperty); }
            set { SetValue(ConfirmButtonFocusableProperty, value); }
        }

        private void InputKeyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // If FocusElement is set but is not a TextBox, nothing is typed; the code does not
            // fall back to the focused element.
            var textBox = (FocusElement ?? Keyboard.FocusedElement as UIElement) as TextBox;
            if (textBox == null || textBox.IsReadOnly || !textBox.IsEnabled)
            {
                return;
            }
            InputKey(textBox, e.Parameter as string);
            // The command is marked handled only when a key was applied to a text box.
            e.Handled = true;
        }

        private static void InputKey(TextBox textBox, string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            var text = textBox.Text ?? string.Empty;
            // The selection is read before the text changes, because setting Text resets the
            // caret.
            var start = textBox.SelectionStart;
            var length = textBox.SelectionLength;
            // Clear and Back are handled before the MaxLength check, so they work on a full box.
            if (key == ClearKey)
            {
                textBox.Text = string.Empty;
                return;
            }
            if (key == BackKey)
            {
                if (length > 0)
                {
                    // A selection is deleted as a whole. For example, "12345" with start 1 and
                    // length 2 becomes "145", with the caret at 1.
                    textBox.Text = text.Remove(start, length);
                    textBox.SelectionStart = start;
                }
                else if (start > 0)
                {
                    // With no selection, the character before the caret goes. For example, "123"
                    // with the caret at 3 becomes "12", with the caret at 2; at position 0 nothing
                    // happens.
                    textBox.Text = text.Remove(start - 1, 1);
                    textBox.SelectionStart = start - 1;
                }
                return;
            }
            // The length after the edit counts the selected text as removed. For example, with
            // MaxLength 4, text "123" and no selection, key "45" gives 3 - 0 + 2 = 5 > 4 and is
            // ignored. With "12" selected, the same key gives 3 - 2 + 2 = 3 and is allowed.
            if (textBox.MaxLength > 0 && text.Length - length + key.Length > textBox.MaxLength)
            {
                return;
            }
            // Any selection is replaced by the key. For example, "123" with the caret at 1 and key
            // "9" becomes "1923", with the caret at 2.
            textBox.Text = text.Remove(start, length).Insert(start, key);
            textBox.SelectionStart = start + key.Length;
        }
    }
}
