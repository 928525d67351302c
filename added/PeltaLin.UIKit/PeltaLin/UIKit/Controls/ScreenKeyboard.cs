using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// On-screen keyboard. As a control it types into the text of its TextInputInfo: its keys (in
    /// the template) run <see cref="InputKeyCommand"/> with the key text, "Back" or "Clear", and
    /// <see cref="CloseCommand"/> closes it. The static members run one shared keyboard in a
    /// floating <see cref="ScreenKeyboardWindow"/> for the focused input element.
    /// </summary>
    public class ScreenKeyboard : Control
    {
        public const string BackKey = "Back";
        public const string ClearKey = "Clear";

        public static readonly RoutedCommand InputKeyCommand = new RoutedCommand("InputKey", typeof(ScreenKeyboard));
        public static readonly RoutedCommand CloseCommand = new RoutedCommand("Close", typeof(ScreenKeyboard));

        private static ScreenKeyboardWindow _window;
        private static WeakReference _suppressNextShowElement;

        public ScreenKeyboard()
        {
            Focusable = false;
            CommandBindings.Add(new CommandBinding(InputKeyCommand, InputKeyExecuted));
            CommandBindings.Add(new CommandBinding(CloseCommand, (s, e) => CloseKeyboard()));
        }

        #region static keyboard

        /// <summary>
        /// True while the shared keyboard window is open.
        /// </summary>
        public static bool IsRunning => _window != null;

        /// <summary>
        /// The inputable element holding keyboard focus, set by the input behaviors.
        /// </summary>
        public static FrameworkElement FocusedElement { get; set; }

        /// <summary>
        /// Shows the shared keyboard for the focused element.
        /// </summary>
        public static void Show()
        {
            Show(FocusedElement ?? Keyboard.FocusedElement as FrameworkElement);
        }

        /// <summary>
        /// Shows the shared keyboard typing into element; nothing happens for an element whose
        /// Enable is false or which is read-only.
        /// </summary>
        public static void Show(FrameworkElement element)
        {
            if (element != null)
            {
                if (!GetEnable(element) || element is System.Windows.Controls.Primitives.TextBoxBase textBox && textBox.IsReadOnly)
                {
                    return;
                }
            }
            if (_window == null)
            {
                var window = new ScreenKeyboardWindow();
                window.Closed += (s, e) =>
                {
                    if (_window == window)
                    {
                        _window = null;
                    }
                };
                _window = window;
            }
            var info = element == null ? null : TextInputInfoBuilder.Build(element);
            _window.ScreenKeyboard.TextInputInfo = info;
            if (info?.PreferredKeyboardLayoutType != null)
            {
                _window.ScreenKeyboard.KeyboardLayoutType = info.PreferredKeyboardLayoutType.Value;
            }
            _window.ActivateWindowHandle = info?.WindowHandle;
            if (!_window.IsVisible)
            {
                _window.Show();
            }
        }

        /// <summary>
        /// Closes the shared keyboard if it is open.
        /// </summary>
        public static void Close()
        {
            var window = _window;
            _window = null;
            window?.Close();
        }

        /// <summary>
        /// The next show for element (from focus or click) is skipped once.
        /// </summary>
        public static void SuppressNextShow(FrameworkElement element)
        {
            _suppressNextShowElement = element == null ? null : new WeakReference(element);
        }

        /// <summary>
        /// True (and the suppression used up) when a show for element was to be skipped.
        /// </summary>
        public static bool ConsumeSuppressNextShow(FrameworkElement element)
        {
            if (element != null && _suppressNextShowElement?.Target == element)
            {
                _suppressNextShowElement = null;
                return true;
            }
            return false;
        }

        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(ScreenKeyboard), new PropertyMetadata(true));

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        /// <summary>
        /// A keyboard placed on the screen that an inputable element types into instead of the
        /// shared one.
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.RegisterAttached("Target", typeof(ScreenKeyboard), typeof(ScreenKeyboard), new PropertyMetadata(null));

        public static ScreenKeyboard GetTarget(DependencyObject obj)
        {
            return (ScreenKeyboard)obj.GetValue(TargetProperty);
        }

        public static void SetTarget(DependencyObject obj, ScreenKeyboard value)
        {
            obj.SetValue(TargetProperty, value);
        }

        #endregion

        public static readonly DependencyProperty KeyboardLayoutTypeProperty =
            DependencyProperty.Register("KeyboardLayoutType", typeof(KeyboardLayoutTypes), typeof(ScreenKeyboard),
                new PropertyMetadata(KeyboardLayoutTypes.FullKeyboard));

        public KeyboardLayoutTypes KeyboardLayoutType
        {
            get { return (KeyboardLayoutTypes)GetValue(KeyboardLayoutTypeProperty); }
            set { SetValue(KeyboardLayoutTypeProperty, value); }
        }

        public static readonly DependencyProperty TextInputInfoProperty =
            DependencyProperty.Register("TextInputInfo", typeof(ITextInputInfo), typeof(ScreenKeyboard),
                new PropertyMetadata(null, TextInputInfoPropertyChangedCallback));

        /// <summary>
        /// The text the keys type into.
        /// </summary>
        public ITextInputInfo TextInputInfo
        {
            get { return (ITextInputInfo)GetValue(TextInputInfoProperty); }
            set { SetValue(TextInputInfoProperty, value); }
        }

        public event EventHandler TextInputInfoChanged;

        private static void TextInputInfoPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var keyboard = (ScreenKeyboard)d;
            keyboard.TextInputInfoChanged?.Invoke(keyboard, EventArgs.Empty);
        }

        /// <summary>
        /// Run by the close key; without it the keyboard only hides itself.
        /// </summary>
        public Action CloseCallback { get; set; }

        private void CloseKeyboard()
        {
            if (CloseCallback != null)
            {
                CloseCallback();
            }
            else
            {
                Visibility = Visibility.Collapsed;
            }
        }

        private void InputKeyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var info = TextInputInfo;
            var key = e.Parameter as string;
            if (info == null || string.IsNullOrEmpty(key))
            {
                return;
            }
            info.Text = ApplyKey(info.Text, key);
            e.Handled = true;
        }

        /// <summary>
        /// The text after one key: "Back" drops the last character, "Clear" empties, anything
        /// else is appended.
        /// </summary>
        internal static string ApplyKey(string text, string key)
        {
            text = text ?? string.Empty;
            switch (key)
            {
                case BackKey:
                    return text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                case ClearKey:
                    return string.Empty;
                default:
                    return text + key;
            }
        }
    }
}
