/*
 * Shows the screen keyboard when the element gets keyboard focus. The show is deferred to a
 * Background-priority dispatcher callback, which rechecks that the element is still
 * ScreenKeyboard.FocusedElement. Losing focus clears FocusedElement, which cancels a show still
 * queued. Attaching replays the got-focus path if the element is already focused.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// 获取键盘焦点后显示屏幕键盘。
    /// 注意：和InputableElementBehavior不同的是，通过本属性标记的元素获取键盘焦点后会显示屏幕键盘
    /// （对于普通的文本输入控件，仅当ScreenKeyboard.Target为空且屏幕键盘运行的情况下才会显示ScreenKeyboard，
    ///         否则要通过屏幕键盘的Target属性来引导屏幕键盘显示）。
    /// 1、如果需要同时标记为InputableElement和ShowScreenKeyboardOnFocus请直接使用SupportScreenKeyboard属性。
    /// 2、ShowScreenKeyboardOnFocus和ScreenKeyboard.Target不可重叠使用。
    /// 3、当IsReadOnly=True时将不会显示屏幕键盘。
    /// </summary>
    public class ShowScreenKeyboardOnFocusBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Unsubscribing before subscribing prevents duplicate handlers on a repeated attach.
            AssociatedObject.GotKeyboardFocus -= AssociatedObjectGotKeyboardFocusHandler;
            AssociatedObject.LostKeyboardFocus -= AssociatedObjectLostKeyboardFocusHandler;
            AssociatedObject.GotKeyboardFocus += AssociatedObjectGotKeyboardFocusHandler;
            AssociatedObject.LostKeyboardFocus += AssociatedObjectLostKeyboardFocusHandler;
            if (AssociatedObject.IsKeyboardFocused)
            {
                // The null args are never read by the handler.
                AssociatedObjectGotKeyboardFocusHandler(AssociatedObject, null);
            }
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.GotKeyboardFocus -= AssociatedObjectGotKeyboardFocusHandler;
            AssociatedObject.LostKeyboardFocus -= AssociatedObjectLostKeyboardFocusHandler;
        }
        /*
         * 当用户：
         * 1、点击到其他应用程序窗口时
         * 2、或通过Tab切换到不可输入文本框时
         * 屏幕键盘会隐藏，这时：
         * 1、用户再点击回来时不会产生GotFocusHandler
         * 2、Tab切换到可输入文本框时，会产生GotFocusHasndler
         */
        private void AssociatedObjectGotKeyboardFocusHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            // This handler never sets FocusedElement itself, so it acts only after another handler
            // has already set it to this element.
            if (ScreenKeyboard.FocusedElement == this.AssociatedObject)
            {
                // Deferring lets the focus change settle. If focus has moved on by the time the
                // callback runs, FocusedElement has been cleared and the recheck skips the show.
                // With no Dispatcher, nothing is queued.
                Dispatcher?.BeginInvoke(new Action(() =>
                {
                    if (ScreenKeyboard.FocusedElement == this.AssociatedObject)
                    {
                        // A true result means this focus change shows nothing.
                        if (ScreenKeyboard.ConsumeSuppressNextShow(AssociatedObject))
                        {
                            return;
                        }
                        ScreenKeyboard.Show(AssociatedObject);
                    }
                }), DispatcherPriority.Background);
            }
        }
        private void AssociatedObjectLostKeyboardFocusHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Clearing FocusedElement is what makes a still-queued show from the got-focus handler
            // do nothing.
            ScreenKeyboard.FocusedElement = null;
        }
    }
}
