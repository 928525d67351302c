using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Minimize / maximize / restore / close buttons of a window's title bar (template parts
    /// PART_MinimizeButton, PART_MaximizeButton, PART_RestoreButton, PART_CloseButton). The close
    /// button first raises CloseButtonClickEvent; unless a handler marks it handled, the window closes.
    /// </summary>
    [TemplatePart(Name = PART_MINIMIZEBUTTON, Type = typeof(ButtonBase))]
    [TemplatePart(Name = PART_MAXIMIZEBUTTON, Type = typeof(ButtonBase))]
    [TemplatePart(Name = PART_RESTOREBUTTON, Type = typeof(ButtonBase))]
    [TemplatePart(Name = PART_CLOSEBUTTON, Type = typeof(ButtonBase))]
    public class WindowStateButtonBar : Control
    {
        private const string PART_MINIMIZEBUTTON = "PART_MinimizeButton";
        private const string PART_MAXIMIZEBUTTON = "PART_MaximizeButton";
        private const string PART_RESTOREBUTTON = "PART_RestoreButton";
        private const string PART_CLOSEBUTTON = "PART_CloseButton";

        public static readonly RoutedEvent CloseButtonClickEvent =
            EventManager.RegisterRoutedEvent("CloseButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowStateButtonBar));

        public event RoutedEventHandler CloseButtonClick
        {
            add { AddHandler(CloseButtonClickEvent, value); }
            remove { RemoveHandler(CloseButtonClickEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Hook(PART_MINIMIZEBUTTON, (s, e) => SetWindowState(WindowState.Minimized));
            Hook(PART_MAXIMIZEBUTTON, (s, e) => SetWindowState(WindowState.Maximized));
            Hook(PART_RESTOREBUTTON, (s, e) => SetWindowState(WindowState.Normal));
            Hook(PART_CLOSEBUTTON, CloseButtonClickHandler);
        }

        private void Hook(string partName, RoutedEventHandler handler)
        {
            if (GetTemplateChild(partName) is ButtonBase button)
            {
                button.Click += handler;
            }
        }

        private void SetWindowState(WindowState state)
        {
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.WindowState = state;
            }
        }

        private void CloseButtonClickHandler(object sender, RoutedEventArgs e)
        {
            var args = new RoutedEventArgs(CloseButtonClickEvent, this);
            RaiseEvent(args);
            if (!args.Handled)
            {
                Window.GetWindow(this)?.Close();
            }
        }
    }
}
