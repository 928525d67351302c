/*
 * Holds the optional settings for a browser window: owner handle, content size, position, outer
 * size, startup location, window state and title. Every value-type setting is nullable, so each
 * one can be left unset.
 */
using PeltaLin.UIKit.Converters;
using System;
using System.Windows;
using System.Windows.Controls;
using Xilium.CefGlue;

namespace PeltaLin.UIKit.Controls
{
    public class BrowserWindowSettings
    {
        public IntPtr? OwnerHandle { get; set; }
        public double? ContentWidth { get; set; }
        public double? ContentHeight { get; set; }
        public double? X { get; set; }
        public double? Y { get; set; }
        public double? Width { get; set; }
        public double? Height { get; set; }
        public PeltaLinWindowStartupLocation? WindowStartupLocation { get; set; }
        public WindowState? WindowState { get; set; }
        public string Title { get; set; }
    }
}
