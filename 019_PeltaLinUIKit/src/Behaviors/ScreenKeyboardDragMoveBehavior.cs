/*
 * Places the screen keyboard window at the bottom of a screen, centred horizontally, and lets the
 * user drag it by its drag area. The target screen is the one holding the input's window handle
 * when known, else the primary screen, and the input's offsets shift the default spot. Dragging
 * goes in three steps: mouse down captures the mouse and records the cursor offset inside the
 * window, mouse move keeps that offset under the cursor, and mouse up releases capture.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Input;
namespace PeltaLin.UIKit.Behaviors
{
    internal class ScreenKeyboardDragMoveBehavior : FrameworkElementBehavior<ScreenKeyboardWindow>
    {
        /// <summary>
        /// Cursor position relative to the window at mouse down. It is subtracted while dragging so
        /// that the window does not jump to put its corner under the cursor.
        /// </summary>
        private Point _offsetOnMouseDown;
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DragKeyboardArea.MouseLeftButtonDown -= PlaceHolderMouseDownHandler;
            AssociatedObject.DragKeyboardArea.MouseLeftButtonDown += PlaceHolderMouseDownHandler;
            AssociatedObject.DragKeyboardArea.MouseMove -= PlaceHolderMouseMoveHandler;
            AssociatedObject.DragKeyboardArea.MouseMove += PlaceHolderMouseMoveHandler;
            AssociatedObject.DragKeyboardArea.MouseLeftButtonUp -= PlaceHolderMouseUpHandler;
            AssociatedObject.DragKeyboardArea.MouseLeftButtonUp += PlaceHolderMouseUpHandler;
            if (AssociatedObject.IsLoaded)
            {
                ComputeWindowLocation(AssociatedObject.ScreenKeyboard.TextInputInfo);
            }
            //If not loaded, we calculate the location on Loaded event.
            AssociatedObject.Loaded -= ScreenKeyboardWindowLoadedHandler;
            // The Loaded handler is subscribed whether or not the window is already loaded.
            AssociatedObject.Loaded += ScreenKeyboardWindowLoadedHandler;
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.DragKeyboardArea.MouseLeftButtonDown -= PlaceHolderMouseDownHandler;
            AssociatedObject.DragKeyboardArea.MouseMove -= PlaceHolderMouseMoveHandler;
            AssociatedObject.DragKeyboardArea.MouseLeftButtonUp -= PlaceHolderMouseUpHandler;
            AssociatedObject.Loaded -= ScreenKeyboardWindowLoadedHandler;
        }
        private void ScreenKeyboardWindowLoadedHandler(object sender, RoutedEventArgs e)
        {
            ComputeWindowLocation(AssociatedObject.ScreenKeyboard.TextInputInfo);
        }
        private void ComputeWindowLocation(ITextInputInfo info)
        {
            if (AssociatedObject.IsLoaded)
            {
                Screen targetScreen;
                if (info != null && info.WindowHandle.HasValue)
                {
                    targetScreen = Screen.FromHandle(info.WindowHandle.Value);
                }
                else
                {
                    targetScreen = Screen.PrimaryScreen;
                }
                // Left uses the full bounds while Top uses the working-area height offset by the
                // bounds' Y. For example, a width of 1920 at X 0 and a window width of 600 give
                // Left 660, and a working height of 1040 with a window height of 300 gives Top
                // 740.
                var logicalWorkBounds = targetScreen.LogicalBounds;
                var logicalWorkingArea = targetScreen.LogicalWorkingArea;
                //Bottom
                AssociatedObject.Left = (logicalWorkBounds.Width - AssociatedObject.ActualWidth) / 2 + logicalWorkBounds.X +
                    (info?.ScreenKeyboardWindowHorizontalOffset ?? 0);
                AssociatedObject.Top = (logicalWorkingArea.Height - AssociatedObject.ActualHeight) + logicalWorkBounds.Y +
                    (info?.ScreenKeyboardWindowVerticalOffset ?? 0);
            }
        }
        private void PlaceHolderMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Capture keeps move and up events coming to the drag area after the cursor leaves it,
            // and IsMouseCaptured is what gates moving.
            AssociatedObject.DragKeyboardArea.CaptureMouse();
            _offsetOnMouseDown = e.GetPosition(AssociatedObject);
        }
        private void PlaceHolderMouseMoveHandler(object sender, MouseEventArgs e)
        {
            if (AssociatedObject.DragKeyboardArea.IsMouseCaptured)
            {
                // PointToScreen yields device pixels, and TransformFromDevice converts them back
                // to the device-independent units that Left and Top use.
                var screenPoint = Mouse.GetPosition(AssociatedObject);
                Point referenctToScreenPoint = AssociatedObject.PointToScreen(screenPoint);
                referenctToScreenPoint = PresentationSource.FromVisual(AssociatedObject).CompositionTarget.TransformFromDevice.Transform(referenctToScreenPoint);
                Console.WriteLine(referenctToScreenPoint.X - _offsetOnMouseDown.X);
                // For example, a cursor at screen X 800 with a mouse-down offset of 120 sets Left
                // to 680.
                AssociatedObject.Left = referenctToScreenPoint.X - _offsetOnMouseDown.X;
                AssociatedObject.Top = referenctToScreenPoint.Y - _offsetOnMouseDown.Y;
            }
        }
        private void PlaceHolderMouseUpHandler(object sender, MouseButtonEventArgs e)
        {
            // Releasing capture makes IsMouseCaptured false, so later moves no longer reposition
            // the window.
            AssociatedObject.DragKeyboardArea.ReleaseMouseCapture();
        }
    }
}
