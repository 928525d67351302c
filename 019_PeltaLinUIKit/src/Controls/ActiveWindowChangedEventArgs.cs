/*
 * Carries the window that lost activation and the window that gained it for one reported
 * active-window change.
 */
using System;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public class ActiveWindowChangedEventArgs : EventArgs
    {
        public Window OldWindow { get; private set; }

        public Window NewWindow { get; private set; }

        public ActiveWindowChangedEventArgs(Window oldWindow, Window newWindow)
        {
            OldWindow = oldWindow;
            NewWindow = newWindow;
        }
    }
}
