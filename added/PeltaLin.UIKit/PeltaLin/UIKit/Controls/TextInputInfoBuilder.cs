/*
 * Wraps an input element in a private adapter implementing ITextInputInfo, so a screen keyboard
 * can read and write its text, find where it sits on screen and which window owns it. Build
 * rejects a null element and creates the adapter. The adapter's Text checks the element's type: a
 * TextBox uses Text, a PasswordBox uses Password, and any other element reads as null and ignores
 * writes. Bounds and window handle come back null until the element is shown. The other properties
 * are plain settable values, with only InputScope and the password layout seeded at construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Builds the <see cref="ITextInputInfo"/> the screen keyboard types into from an input element
    /// (a TextBox or PasswordBox; other elements give info without text).
    /// </summary>
    public static class TextInputInfoBuilder
    {
        public static ITextInputInfo Build(FrameworkElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            return new ElementTextInputInfo(element);
        }

        private class ElementTextInputInfo : ITextInputInfo
        {
            private readonly FrameworkElement _element;

            public ElementTextInputInfo(FrameworkElement element)
            {
                _element = element;
                // Read once here: a later change to the element's own InputScope does not reach
                // this info object.
                InputScope = element.InputScope;
                if (element is PasswordBox)
                {
                    // A password box asks for the full keyboard; other elements leave this null,
                    // meaning no preference.
                    PreferredKeyboardLayoutType = KeyboardLayoutTypes.FullKeyboard;
                }
            }

            public string Text
            {
                get
                {
                    if (_element is TextBox textBox) return textBox.Text;
                    if (_element is PasswordBox passwordBox) return passwordBox.Password;
                    return null;
                }
                set
                {
                    if (_element is TextBox textBox)
                    {
                        textBox.Text = value;
                        // Moves the caret to the end of the new text so further keys append. For
                        // example, writing "abc" puts the caret at 3. A null Text gives 0.
                        textBox.CaretIndex = textBox.Text?.Length ?? 0;
                    }
                    else if (_element is PasswordBox passwordBox)
                    {
                        passwordBox.Password = value;
                    }
                }
            }

            public Rect? TextHostBounds
            {
                get
                {
                    // PointToScreen throws for a visual that has no presentation source, so an
                    // element that is not loaded or not connected reports no bounds.
                    if (!_element.IsLoaded || PresentationSource.FromVisual(_element) == null)
                    {
                        return null;
                    }
                    // Both corners are mapped to screen coordinates, and the Rect spans them.
                    var topLeft = _element.PointToScreen(new Point(0, 0));
                    var bottomRight = _element.PointToScreen(new Point(_element.ActualWidth, _element.ActualHeight));
                    return new Rect(topLeft, bottomRight);
                }
            }

            public IntPtr? WindowHandle
            {
                get
                {
                    var window = Window.GetWindow(_element);
                    if (window == null)
                    {
                        return null;
                    }
                    var handle = new WindowInteropHelper(window).Handle;
                    // The handle stays zero until the window's native source exists, and that case
                    // is reported as null rather than zero.
                    return handle == IntPtr.Zero ? (IntPtr?)null : handle;
                }
            }

            public InputScope InputScope { get; set; }

            public KeyboardLayoutTypes? PreferredKeyboardLayoutType { get; set; }

            public string Description { get; set; }

            public string Hint { get; set; }

            public double? ScreenKeyboardWindowHorizontalOffset { get; set; }

            public double? ScreenKeyboardWindowVerticalOffset { get; set; }

            public string PreferredScreenKeyboardStyle { get; set; }
        }
    }
}
