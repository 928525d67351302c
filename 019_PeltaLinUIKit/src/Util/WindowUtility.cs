/*
 * Bridges WPF and WinForms windowing. It maps a window handle to the WPF Window or WinForms Form
 * behind it, and it finds the handle or parent window of a control even when the control sits
 * inside an interop host. It also reports whether a window is enabled or modal. Crossing a host
 * boundary relies on reading private fields of the interop adapter types and of Window through
 * reflection. When such a field is missing or has an unexpected type, the lookup logs through
 * Logger and returns null or false. Handle lookups for WPF elements run on the element's
 * dispatcher.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Forms.Integration;
using PeltaLin.UIKit.Common;

namespace PeltaLin.UIKit.Util
{
    /// <summary>
    /// 获取或配置对于WPF及WinForm都通用的窗口信息
    /// </summary>
    public static class WindowUtility
    {
        /// <summary>
        /// 获取WPF窗口对象，如果不存在或发生异常，则返回null
        /// </summary>
        public static Window GetWindowBy(IntPtr windowHandle)
        {
            if (windowHandle == IntPtr.Zero)
            {
                return null;
            }
            // FromHwnd yields null for a handle not owned by a WPF HwndSource, and a root visual
            // that is not a Window also gives null.
            var source = HwndSource.FromHwnd(windowHandle);
            return (source != null) ? source.RootVisual as Window : null;
        }

        /// <summary>
        /// 获取WinForm窗口对象，如果不存在或发生异常，则返回null
        /// </summary>
        public static Form GetFormBy(IntPtr windowHandle)
        {
            if (windowHandle == IntPtr.Zero)
            {
                return null;
            }
            // FromHandle finds only WinForms controls; the handle of a child control rather than a
            // form gives null through the cast.
            return Control.FromHandle(windowHandle) as Form;
        }

        /// <summary>
        /// 判断右键菜单是否可用（只有当窗口未显示Modal窗口时，右键菜单是可用的）
        /// </summary>
        public static bool WindowIsEnabled(IntPtr hwnd)
        {
            // Without a running WPF Application the dispatcher is null and the result is false.
            return WindowIsEnabled(System.Windows.Application.Current?.Dispatcher, hwnd);
        }

        /// <summary>
        /// 判断右键菜单是否可用（只有当窗口未显示Modal窗口时，右键菜单是可用的）
        /// </summary>
        public static bool WindowIsEnabled(System.Windows.Threading.Dispatcher dispatcher, IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero)
                return false;
            if (dispatcher == null)
                return false;
            // The native check runs on the dispatcher's thread. From any other thread it is
            // marshalled with the blocking Invoke, and the captured local carries the result back.
            if (dispatcher.CheckAccess())
            {
                return NativeMethods.IsWindowEnabled(hwnd);
            }
            else
            {
                bool isWindowEnable = false;
                dispatcher.Invoke(new Action(() =>
                {
                    isWindowEnable = NativeMethods.IsWindowEnabled(hwnd);
                }));
                return isWindowEnable;
            }
        }

        /// <summary>
        /// 获取指定控件所在窗口的句柄，适用于WPF或WinForm
        /// </summary>
        public static IntPtr? GetWindowHandle(this UIElement control)
        {
            IntPtr? hwnd = null;
            // The lookup runs through the element's dispatcher because reading its trees and
            // dependency properties requires the owning thread; Invoke blocks until it finishes.
            var dispatcher = control.Dispatcher;
            if (dispatcher == null)
                return hwnd;
            dispatcher.Invoke(new Action(() =>
            {
                hwnd = InternalGetWindowHandle(control);
            }));
            return hwnd;
        }

        internal static IntPtr? InternalGetWindowHandle(UIElement control)
        {
            if (control == null)
            {
                return null;
            }
            // Lookup order: the WPF Window containing the element, then the root of its
            // HwndSource, then a Popup owning that root, then a WinForms control owning the
            // source's window, and finally an ElementHost found by walking up the visual tree.
            Window window = Window.GetWindow(control);
            if (window != null)
            {
                return window.GetHandle();
            }
            HwndSource source = PresentationSource.FromVisual(control) as HwndSource;
            if (source != null)
            {
                window = source.RootVisual as Window;
                if (window != null)
                    return window.GetHandle();
                // Popup content lives in its own HwndSource whose root has the Popup as its
                // logical parent, so the result is the handle of the window holding the Popup
                // element.
                Popup popup = LogicalTreeHelper.GetParent(source.RootVisual) as Popup;
                if (popup != null)
                {
                    return GetWindowHandle(popup);
                }
                // FromChildHandle finds the WinForms control whose window contains the source's
                // HWND, as when the content is hosted directly inside a WinForms window.
                Control wfControl = Control.FromChildHandle(source.Handle);
                if (wfControl != null)
                {
                    Form form = wfControl.FindForm();
                    return form?.Handle;
                }
            }
            ElementHost host = FindElementHost(control);
            if (host != null)
            {
                Form form = host.FindForm();
                return form?.Handle;
            }
            return null;
        }

        /// <summary>
        /// 获取指定控件所在窗口的句柄，适用于WPF或WinForm
        /// </summary>
        public static IntPtr? GetWindowHandle(Control control)
        {
            if (control == null)
            {
                return null;
            }
            // A control inside a form resolves directly; only a control without a form is checked
            // for a WPF WindowsFormsHost above it.
            Form form = control.FindForm();
            if (form != null)
            {
                return form.Handle;
            }
            var host = FindWindowsFormsHost(control);
            if (host != null)
            {
                var window = Window.GetWindow(host);
                return window?.GetHandle();
            }
            return null;
        }

        /// <summary>
        /// 找到对应的ElementHost实例
        /// </summary>
        public static ElementHost FindElementHost(UIElement control)
        {
            if (control == null)
                return null;
            // An ancestor that is not a UIElement ends the walk as if the element were the root.
            UIElement parent = System.Windows.Media.VisualTreeHelper.GetParent(control) as UIElement;
            // The adapter is matched by its full type name string, and its private _hostControl
            // field, read by reflection, holds the owning ElementHost.
            string TypeName = "System.Windows.Forms.Integration.AvalonAdapter";
            if (parent != null)
            {
                if (parent.GetType().FullName == TypeName)
                {
                    Assembly assembly = parent.GetType().Assembly;
                    Type type = assembly.GetType(TypeName);
                    var field = type.GetField("_hostControl", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
                    if (field != null)
                    {
                        var host = field.GetValue(parent) as ElementHost;
                        if (host != null)
                        {
                            return host;
                        }
                        Logger.ErrorAsync("WindowUtility.FindElementHost:_hostControl字段不是ElementHost类型");
                        return null;
                    }
                    else
                    {
                        Logger.ErrorAsync("WindowUtility.FindElementHost:无法找到_hostControl字段");
                        return null;
                    }
                }
                else
                {
                    // Recursion climbs one visual parent per call until it reaches the adapter or
                    // the root of the tree.
                    return FindElementHost(parent);
                }
            }
            else
            {
                // At the root, the element itself may be the adapter.
                if (control.GetType().FullName == TypeName)
                {
                    Assembly assembly = control.GetType().Assembly;
                    Type type = assembly.GetType(TypeName);
                    var field = type.GetField("_hostControl", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
                    if (field != null)
                    {
                        var host = field.GetValue(control) as ElementHost;
                        if (host != null)
                        {
                            return host;
                        }
                        Logger.ErrorAsync("WindowUtility.FindElementHost:_hostControl字段不是ElementHost类型");
                        return null;
                    }
                    else
                    {
                        Logger.ErrorAsync("WindowUtility.FindElementHost:无法找到_hostControl字段");
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 找到对应的WinForm窗体
        /// </summary>
        public static Form FindParentForm(this UIElement control)
        {
            // Only elements hosted through an ElementHost yield a Form; others give null.
            var adapter = FindElementHost(control);
            if (adapter == null)
            {
                return null;
            }
            return adapter.FindForm();
        }

        /// <summary>
        /// 找到对应的WPF窗体
        /// </summary>
        public static Window FindParentWindow(this DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                return null;
            }
            // The null check is needed because Window.GetWindow throws on a null argument.
            return Window.GetWindow(dependencyObject);
        }

        /// <summary>
        /// 找到对应的WPF窗体
        /// </summary>
        public static Window FindParentWindow(Control control)
        {
            if (control == null)
            {
                return null;
            }
            // Only a control whose top-level ancestor is a WPF host adapter yields a Window; a
            // control in an ordinary form gives null.
            var windowsFormsHost = FindWindowsFormsHost(control);
            if (windowsFormsHost != null)
            {
                return Window.GetWindow(windowsFormsHost);
            }
            return null;
        }

        /// <summary>
        /// 找到对应的WindowsFormsHost实例
        /// </summary>
        private static WindowsFormsHost FindWindowsFormsHost(Control control)
        {
            if (control == null)
                return null;
            // The walk first climbs to the top-level Parent, so only that topmost control is
            // compared with the adapter type.
            if (control.Parent != null)
                return FindWindowsFormsHost(control.Parent);
            // WinFormsAdapter, matched by full name, keeps the owning WindowsFormsHost in its
            // private _host field.
            string TypeName = "System.Windows.Forms.Integration.WinFormsAdapter";
            if (control.GetType().FullName == TypeName)
            {
                Assembly assembly = control.GetType().Assembly;
                Type type = assembly.GetType(TypeName);
                var field = type.GetField("_host", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
                if (field != null)
                {
                    var host = field.GetValue(control) as WindowsFormsHost;
                    if (host != null)
                    {
                        return host;
                    }
                    Logger.ErrorAsync("WindowUtility.FindElementHost:_host字段不是WindowsFormsHost类型");
                    return null;
                }
                else
                {
                    Logger.ErrorAsync("WindowUtility.FindWindowsFormsHost:无法找到_host字段");
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 判定控件所在的窗口是否是模态窗口
        /// </summary>
        public static bool IsModalWindow(IntPtr windowHandle)
        {
            // A WPF handle is answered from Window's private _showingAsDialog flag and any other
            // handle from Form.Modal. An HwndSource without a root visual, or a handle that has no
            // HwndSource and is not a Form, throws ArgumentException.
            var source = HwndSource.FromHwnd(windowHandle);
            if (source != null)
            {
                var window = (Window)source.RootVisual;
                if (window != null)
                {
                    var fieldInfo = typeof(Window).GetField("_showingAsDialog", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
                    if (fieldInfo != null)
                    {
                        // A missing field or a non-bool value is logged and treated as not modal.
                        if (fieldInfo.GetValue(window) is bool)
                        {
                            return (bool)fieldInfo.GetValue(window);
                        }
                        Logger.ErrorAsync("WindowUtility.IsModalWindow:_showingAsDialog字段不是bool类型");
                    }
                    else
                    {
                        Logger.ErrorAsync("WindowUtility.IsModalWindow:无法找到_showingAsDialog字段");
                    }
                    return false;
                }
                throw new ArgumentException("句柄：" + windowHandle + "，不是一个窗体");
            }
            var form = Control.FromHandle(windowHandle) as Form;
            if (form != null)
            {
                return form.Modal;
            }
            throw new ArgumentException("句柄：" + windowHandle + "，不是一个窗体");
        }
    }
}
