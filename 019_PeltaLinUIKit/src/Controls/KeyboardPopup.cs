/*
 * Hosts a numeric keyboard in a popup that opens when the left mouse button is released over an
 * editable text box inside an attached element. The popup closes when that element loses keyboard
 * focus or when the keyboard's confirm command runs. Setting KeyboardAssociatedObject hooks static
 * handlers onto the element and stores the popup on it through a private attached property, so
 * each handler can find its popup from the sender alone. Placeholder is bound two-way to the
 * keyboard's own placeholder, and KeyboardStyle is passed on as the keyboard's Style.
 */
using PeltaLin.UIKit.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PeltaLin.Core;
using System.Windows.Data;

using System;

namespace PeltaLin.UIKit.Controls
{
    public class KeyboardPopup : PopupEx
    {
        /// <summary>
        /// Remembers the element that is currently hooked, so the change callback can unhook
        /// exactly that element when a new one is assigned.
        /// </summary>
        private UIElement _keyboardAssociatedObject;

        private ContentControl _contentControl;

        private NumericKeyboard _numericKeyboard;

        public KeyboardPopup()
            : base()
        {
            // The keyboard and its confirm button cannot take focus, so pressing keys leaves focus
            // on the text box instead of firing its LostKeyboardFocus handler, which would close
            // the popup.
            _numericKeyboard = new NumericKeyboard { Focusable = false, ConfirmButtonFocusable = false };
            _numericKeyboard.ConfirmCommand = new ActionCommand(() =>
                {
                    // Confirming first moves focus on in tab order and then closes the popup.
                    MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    IsOpen = false;
                });

            _contentControl = new ContentControl { Focusable = false };
            _contentControl.Content = _numericKeyboard;
            Child = _contentControl;

            // Outside clicks do not close the popup. It is closed by the lost-focus handler, the
            // confirm command, or a click while the popup is disabled.
            StaysOpen = true;
            AllowsTransparency = true;

            _contentControl.SetResourceReference(StyleProperty, DefaultStyle.PopupShadow);

            // Because the binding is two-way, a placeholder set on either the popup or the
            // keyboard shows up on the other.
            Binding bd = new Binding();
            bd.Source = _numericKeyboard;
            bd.Path = new PropertyPath(NumericKeyboard.PlaceholderProperty);
            bd.Mode = BindingMode.TwoWay;
            this.SetBinding(KeyboardPopup.PlaceholderProperty, bd);
        }

        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.Register("PlaceHolder", typeof(FrameworkElement), typeof(KeyboardPopup), new PropertyMetadata(null));

        public FrameworkElement Placeholder
        {
            get { return (FrameworkElement)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public static readonly DependencyProperty KeyboardStyleProperty =
            DependencyProperty.Register("KeyboardStyle", typeof(Style), typeof(KeyboardPopup), new PropertyMetadata(null, KeyboardStylePropertyChangedCallback));

        public Style KeyboardStyle
        {
            get { return (Style)GetValue(KeyboardStyleProperty); }
            set { SetValue(KeyboardStyleProperty, value); }
        }

        /// <summary>
        /// A new value that is not a Style, including null, clears the keyboard's style.
        /// </summary>
        private static void KeyboardStylePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is KeyboardPopup popup))
            {
                return;
            }

            if (popup._numericKeyboard != null)
            {
                popup._numericKeyboard.Style = e.NewValue as Style;
            }
        }

        public static readonly DependencyProperty KeyboardAssociatedObjectProperty =
            DependencyProperty.Register("KeyboardAssociatedObject", typeof(UIElement), typeof(KeyboardPopup), new PropertyMetadata(null, KeyboardAssociatedObjectPropertyChangedCallback));

        public UIElement KeyboardAssociatedObject
        {
            get { return (UIElement)GetValue(KeyboardAssociatedObjectProperty); }
            set { SetValue(KeyboardAssociatedObjectProperty, value); }
        }

        private static void KeyboardAssociatedObjectPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is KeyboardPopup popup))
            {
                return;
            }

            // Unhooks the previous element and clears its back-reference before the new one is
            // hooked, so the old element can no longer open or close this popup.
            if (popup._keyboardAssociatedObject != null)
            {
                popup._keyboardAssociatedObject.SetValue(AssociatedKeyboardPopupProperty, null);
                popup._keyboardAssociatedObject.MouseLeftButtonUp -= KeyboardAssociatedObjectMouseLeftButtonUpHandler;
                popup._keyboardAssociatedObject.PreviewMouseLeftButtonUp -= KeyboardAssociatedObjectMouseLeftButtonUpHandler;
                popup._keyboardAssociatedObject.LostKeyboardFocus -= KeyboardAssociatedObjectLostKeyboardFocusHandler;
                popup._keyboardAssociatedObject = null;
            }

            if (e.NewValue is UIElement associatedObject)
            {
                associatedObject.SetValue(AssociatedKeyboardPopupProperty, popup);
                // Each handler is removed before it is added, so one element never gets the same
                // handler twice.
                associatedObject.MouseLeftButtonUp -= KeyboardAssociatedObjectMouseLeftButtonUpHandler;
                associatedObject.MouseLeftButtonUp += KeyboardAssociatedObjectMouseLeftButtonUpHandler;
                // The same handler runs for both the preview and the bubbling mouse-up, so one
                // click can call it twice. The IsOpen check at the end makes the second call
                // return early.
                associatedObject.PreviewMouseLeftButtonUp -= KeyboardAssociatedObjectMouseLeftButtonUpHandler;
                associatedObject.PreviewMouseLeftButtonUp += KeyboardAssociatedObjectMouseLeftButtonUpHandler;
                associatedObject.LostKeyboardFocus -= KeyboardAssociatedObjectLostKeyboardFocusHandler;
                associatedObject.LostKeyboardFocus += KeyboardAssociatedObjectLostKeyboardFocusHandler;
                popup._keyboardAssociatedObject = associatedObject;
            }
        }

        /// <summary>
        /// Closes the popup linked to whichever element lost focus.
        /// </summary>
        private static void KeyboardAssociatedObjectLostKeyboardFocusHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is UIElement uiElement)
            {
                if (uiElement.GetValue(AssociatedKeyboardPopupProperty) is KeyboardPopup popup)
                {
                    popup.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Back-reference from a hooked element to its popup, which the static handlers read from
        /// their sender.
        /// </summary>
        private static readonly DependencyProperty AssociatedKeyboardPopupProperty =
            DependencyProperty.RegisterAttached("AssociatedKeyboardPopup", typeof(KeyboardPopup), typeof(KeyboardPopup), new PropertyMetadata(null));

        private static void KeyboardAssociatedObjectMouseLeftButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            if (sender is UIElement uiElement)
            {
                // Looks for the text box in order: the sender itself, then the original source,
                // then the TextBoxBase parent of a source whose type name contains TextBoxView.
                TextBoxBase txb = uiElement as TextBoxBase;
                if (txb == null)
                {
                    txb = e.OriginalSource as TextBoxBase;


                    if (txb == null)
                    {
                        if (e.OriginalSource != null && e.OriginalSource.GetType().Name.Contains("TextBoxView"))
                        {
                            txb = (e.OriginalSource as UIElement)?.FindParent<TextBoxBase>();
                        }
                    }
                }

                // An element implementing IKeyboardFocusableElement names its own focus target.
                // That target replaces the text box found above, even when the target is not a
                // TextBoxBase.
                IKeyboardFocusableElement focusable = uiElement as IKeyboardFocusableElement;
                if (focusable == null) { focusable = (e.OriginalSource as IKeyboardFocusableElement); }
                if (focusable != null)
                {
                    UIElement focusElement = focusable.GetNeedFocusElement();
                    if (focusElement != null)
                    {

                        // For NumericUpDown the target is used only when the click lands inside
                        // its render bounds. For example, with a 100×24 target, a click at (110,
                        // 5) relative to it keeps the earlier result.
                        if (focusable is NumericUpDown)
                        {
                            var point = e.GetPosition(focusElement);
                            Rect textRect = new Rect(0, 0, focusElement.RenderSize.Width, focusElement.RenderSize.Height);
                            if (textRect.Contains(point))
                                txb = (UIElement)focusElement as TextBoxBase;
                    }
                        else
                        {
                            txb = (UIElement)focusElement as TextBoxBase;
                        }
                    }

                    
                }

                // When no text box is found, or it is read-only, the popup is left as it is.
                if (txb != null)
                {
                    if (txb.IsReadOnly)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }

                if (uiElement.GetValue(AssociatedKeyboardPopupProperty) is KeyboardPopup popup)
                {
                    {
                        // A disabled popup never opens, and a click closes it if it is still open.
                        if (!popup.IsEnabled)
                        {
                            if (popup.IsOpen)
                            {
                                popup.IsOpen = false;
                            }

                            return;
                        }

                        // Returning here keeps a second call for the same click from setting
                        // IsOpen again.
                        if (popup.IsOpen)
                        {
                            return;
                        }

                        popup.IsOpen = true;
                    }
                }
            }
        }
    }
}
