/*
 * Moves keyboard focus to FocusElement whenever a mouse button is pressed on or inside the
 * attached element. It listens to the tunneling PreviewMouseDown event, so the handler runs before
 * the element's children handle the press. When FocusElement is null, nothing happens.
 */
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.UIKit.Behaviors
{
    public class GetKeyboardFocusOnMouseDownBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            // Remove-then-add prevents a double subscription if OnAttached runs twice.
            AssociatedObject.PreviewMouseDown -= AssociatedObjectPreviewMouseDownHandler;
            AssociatedObject.PreviewMouseDown += AssociatedObjectPreviewMouseDownHandler;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseDown -= AssociatedObjectPreviewMouseDownHandler;
        }

        #region DependencyProperty

        //设置焦点

        public static readonly DependencyProperty FocusElementProperty =
            DependencyProperty.Register("FocusElement", typeof(UIElement), typeof(GetKeyboardFocusOnMouseDownBehavior),
                new PropertyMetadata(null));

        public UIElement FocusElement
        {
            get { return (UIElement)GetValue(FocusElementProperty); }
            set { SetValue(FocusElementProperty, value); }
        }

        #endregion

        /// <summary>
        /// 鼠标按下时，设置焦点
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void AssociatedObjectPreviewMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            //是否设置了焦点元素
            if (FocusElement != null)
            {
                // e.Handled is left false, so the press still reaches the clicked control, which
                // may then take focus for itself.
                Keyboard.Focus(FocusElement);
            }
        }
    }
}
