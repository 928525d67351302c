/*
 * Keeps a current page number between 1 and the page count and reports each change as a bubbling
 * PageJump event. Every write to CurrentPageNumber passes through the coerce callback, whether it
 * comes from a direct set, a two-way binding or the previous/next commands. Changing PageCount
 * re-runs that coercion, so a smaller count pulls the current page down and raises PageJump too.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Page turner: CurrentPageNumber runs from 1 to PageCount; the previous/next commands move it
    /// one page and every change raises PageJump with the new number.
    /// </summary>
    public class PageNumberControl : Control
    {
        public PageNumberControl()
        {
            // Both commands change the page through the property setter, so coercion and PageJump
            // still apply to them.
            GotoPreviousPageCommand = new ActionCommand(() => CurrentPageNumber > 1, () => CurrentPageNumber--);
            GotoNextPageCommand = new ActionCommand(() => CurrentPageNumber < PageCount, () => CurrentPageNumber++);
        }

        /// <summary>
        /// Changing the count re-coerces the current page: with 5 pages on page 5, setting
        /// PageCount to 3 moves the page to 3.
        /// </summary>
        public static readonly DependencyProperty PageCountProperty =
            DependencyProperty.Register("PageCount", typeof(int), typeof(PageNumberControl),
                new PropertyMetadata(1, (d, e) => d.CoerceValue(CurrentPageNumberProperty)));

        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            set { SetValue(PageCountProperty, value); }
        }

        public static readonly DependencyProperty CurrentPageNumberProperty =
            DependencyProperty.Register("CurrentPageNumber", typeof(int), typeof(PageNumberControl),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    CurrentPageNumberPropertyChangedCallback, CurrentPageNumberCoerceValueCallback));

        public int CurrentPageNumber
        {
            get { return (int)GetValue(CurrentPageNumberProperty); }
            set { SetValue(CurrentPageNumberProperty, value); }
        }

        /// <summary>
        /// A count of zero or less counts as 1. For example, with 4 pages a value of 7 becomes 4
        /// and -2 becomes 1.
        /// </summary>
        private static object CurrentPageNumberCoerceValueCallback(DependencyObject d, object baseValue)
        {
            var pageCount = Math.Max(1, ((PageNumberControl)d).PageCount);
            return Math.Min(Math.Max(1, (int)baseValue), pageCount);
        }

        /// <summary>
        /// WPF calls this only when the coerced value actually changes, so setting the same page
        /// number again raises no PageJump.
        /// </summary>
        private static void CurrentPageNumberPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (PageNumberControl)d;
            control.RaiseEvent(new PageJumpEventArgs((int)e.NewValue, PageJumpEvent));
            // Makes WPF re-ask each command whether it can run, so the previous/next buttons
            // follow the new page.
            CommandManager.InvalidateRequerySuggested();
        }

        public static readonly RoutedEvent PageJumpEvent =
            EventManager.RegisterRoutedEvent("PageJump", RoutingStrategy.Bubble, typeof(EventHandler<PageJumpEventArgs>), typeof(PageNumberControl));

        public event EventHandler<PageJumpEventArgs> PageJump
        {
            add { AddHandler(PageJumpEvent, value); }
            remove { RemoveHandler(PageJumpEvent, value); }
        }

        public ICommand GotoPreviousPageCommand { get; }

        public ICommand GotoNextPageCommand { get; }
    }
}
