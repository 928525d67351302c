/*
 * Closes the window containing the attached button when the button is clicked. It tries a WPF
 * Window first, then a form found by FindParentForm, and logs a warning when neither exists. The
 * Click handler is removed before being added, so attaching again leaves one subscription.
 */
using PeltaLin.UIKit.Util;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace PeltaLin.UIKit.Behaviors
{
    public class CloseWindowOnButtonClickBehavior : FrameworkElementBehavior<ButtonBase>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Click -= AssociatedObjectClick;
            AssociatedObject.Click += AssociatedObjectClick;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Click -= AssociatedObjectClick;
        }

        private void AssociatedObjectClick(object sender, RoutedEventArgs e)
        {
            // A sender that is not a ButtonBase is logged with its type name, or "null", and then
            // ignored.
            if (!(sender is ButtonBase button))
            {
                Logger.WarnAsync($"{nameof(CloseWindowOnButtonClickBehavior)}.{nameof(AssociatedObjectClick)}:{sender?.GetType().FullName ?? "null"}不是{nameof(ButtonBase)}类型");
                return;
            }

            var window = button.FindParentWindow();
            if (window != null)
            {
                window.Close();
                return;
            }
            
            // The form lookup runs only when no parent Window was found.
            var form = button.FindParentForm();
            if (form != null)
            {
                form.Close();
                return;
            }

            Logger.WarnAsync($"{nameof(CloseWindowOnButtonClickBehavior)}.{nameof(AssociatedObjectClick)}：未找到父窗体！（Button Content:{button.Content}）");
        }
    }
}
