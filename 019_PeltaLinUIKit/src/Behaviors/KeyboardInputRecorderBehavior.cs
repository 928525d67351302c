/*
 * Records every key that reaches a TextBoxBase as a pipe-terminated string, such as "A|B|D1|",
 * exposed through PressedKeysInfo. The record is emptied on attach and again each time the control
 * loads.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using PeltaLin.UIKit.Behaviors;

namespace PeltaLin.UIKit.Behaviors
{
    public class KeyboardInputRecorderBehavior : FrameworkElementBehavior<TextBoxBase>
    {
        /// <summary>
        /// Grows while the control stays loaded. Only OnAttached and the Loaded handler clear it.
        /// </summary>
        private StringBuilder _pressedKeysInfo = new StringBuilder();

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown -= AssociatedObjectPreviewKeyDownHandler;
            AssociatedObject.PreviewKeyDown += AssociatedObjectPreviewKeyDownHandler;
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
            AssociatedObject.Loaded += AssociatedObjectLoadedHandler;
            _pressedKeysInfo.Clear();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewKeyDown -= AssociatedObjectPreviewKeyDownHandler;
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
        }

        private void AssociatedObjectLoadedHandler(object sender, RoutedEventArgs e)
        {
            _pressedKeysInfo.Clear();
        }

        private void AssociatedObjectPreviewKeyDownHandler(object sender, KeyEventArgs e)
        {
            //记录输入法使用的键盘按键
            _pressedKeysInfo.Append(GetRealKey(e).ToString());
            _pressedKeysInfo.Append("|");
        }

        private static Key GetRealKey(KeyEventArgs e)
        {
            // When an IME, a dead key or a system key handles the press, e.Key holds a placeholder
            // and the real key sits in one of these three properties. For an ordinary press all
            // three are None (value 0), so the OR is None and e.Key is used.
            var key = (e.SystemKey | e.DeadCharProcessedKey | e.ImeProcessedKey);
            if (key == Key.None)
            {
                key = e.Key;
            }
            return key;
        }

        public string PressedKeysInfo
        {
            get { return _pressedKeysInfo.ToString(); }
        }
    }
}
