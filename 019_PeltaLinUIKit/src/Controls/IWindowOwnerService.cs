/*
 * Pairs an owner's native handle with its WPF Window, both settable.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public interface IWindowOwnerService
    {
        IntPtr OwnerHandle { get; set; }

        Window OwnerWindow { get; set; }
    }
}
