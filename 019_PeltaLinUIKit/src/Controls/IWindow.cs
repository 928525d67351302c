/*
 * Window contract exposing its Toast and LoadingView hosts, native Handle, a switchable mask with
 * its brush, title bar height, closed state and WindowId.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public interface IWindow
    {
        Toast Toast { get; }
        LoadingView LoadingView { get; }

        IntPtr Handle { get; }

        bool IsMaskEnabled { get; set; }

        Brush MaskBrush { get; set; }

        double TitleBarHeight { get; set; }

        bool IsClosed { get; }

        string WindowId { get; }
    }
}
