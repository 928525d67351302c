/*
 * Application base class that sets up shared services in its constructor: taskbar relaunch
 * registration, the IMessageController factory mapping, a check for the ctfmon input process, and
 * an AppTaskbar bound to this application. It also notifies NotificationService on exit.
 * OnDeactivated remembers the last active WinForms form and WPF window, and OnActivated
 * re-activates them, making each topmost briefly and clearing that at ApplicationIdle priority.
 * RaiseMainWindow finds a usable main window and forces it to the foreground by temporarily
 * attaching thread input. The static Invoke and BeginInvoke members route work to
 * Application.Current's dispatcher and return null when no application exists.
 */
using System;
using System.IO;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.UIKit.Common;
using PeltaLin.UIKit.Controls;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;

namespace PeltaLin.UIKit
{
    /// <summary>
    /// WPF Application基类
    /// </summary>
    public class PeltalinApplication : System.Windows.Application
    {
        /// <summary>
        /// Title is set last in the base constructor, so a value assigned in a derived class's
        /// constructor, which runs afterwards, overrides the default. appTaskbar is created here,
        /// so the taskbar helpers below never see it null.
        /// </summary>
        public PeltalinApplication()
        {
            TaskbarRelaunchRegistrar.Initialize();
            InstanceFactory.Current.MapDelegate<IMessageController>(() => new MessageController());
            CheckWPFEnvironment();
            appTaskbar = new AppTaskbar(this);
            Title = "Peltalin Application";
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // base.OnExit runs first, so Exit event handlers run before NotificationService is
            // told the application is ending.
            base.OnExit(e);
            NotificationService.ApplicationExit();
        }

        public bool ShowInTaskbar { get; set; }
        private AppTaskbar appTaskbar;

        public string Title { get; set; }

        /// <summary>
        /// Kept across deactivation so OnActivated can bring back the form or window the user last
        /// had.
        /// </summary>
        private System.Windows.Forms.Form LastActiveForm { get; set; }

        private Window LastActiveWindow { get; set; }

        public void ShowMessageInTaskbar(string msg)
        {
            // These taskbar helpers forward straight to appTaskbar, which the constructor always
            // sets.
            appTaskbar.ShowMessage(msg);
        }

        public void AddMenuItemInTaskbar(string itemCaption, EventHandler handler)
        {
            appTaskbar.MenuItem(itemCaption, handler);
        }

        public void AddEventInTaskbar(NotifyIconEventEnum eventEnum, EventHandler handler)
        {
            appTaskbar.AddEventHandler(eventEnum, handler);
        }

        protected override void OnDeactivated(EventArgs e)
        {
            // Each value is recorded only when non-null, so an earlier form or window stays
            // remembered if nothing of that kind is active at deactivation.
            var activeForm = System.Windows.Forms.Form.ActiveForm;
            if (activeForm != null)
            {
                LastActiveForm = activeForm;
            }

            var activeWindow = this.GetActiveWindow();

            if (activeWindow != null)
            {
                LastActiveWindow = activeWindow;
            }

            base.OnDeactivated(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            TaskbarRelaunchRegistrar.RegisterOpenWindows();

            // InvokeRequired being false means the form's handle belongs to this thread, so
            // Activate and TopMost can be set directly.
            if (LastActiveForm != null && LastActiveForm.InvokeRequired == false)
            {
                LastActiveForm.Activate();
                // Setting TopMost and clearing it at ApplicationIdle priority brings the form to
                // the front once without leaving it permanently topmost.
                LastActiveForm.TopMost = true;
                this.Dispatcher.BeginInvoke(() => { LastActiveForm.TopMost = false; }, DispatcherPriority.ApplicationIdle);
            }

            if (LastActiveWindow != null)
            {
                var dispatcher = LastActiveWindow.Dispatcher;
                // The window is touched only when its dispatcher belongs to the current thread; a
                // window owned by another UI thread is left alone.
                if (dispatcher.CheckAccess())
                {
                    LastActiveWindow.Activate();
                    LastActiveWindow.Topmost = true;
                    this.Dispatcher.BeginInvoke(() => { LastActiveWindow.Topmost = false; }, DispatcherPriority.ApplicationIdle);
                }
            }
        }

        /// <summary>
        /// 确保系统输入法进程（ctfmon）在运行，未运行时启动它
        /// </summary>
        private void CheckWPFEnvironment()
        {
            // Starts the process only when the file exists and no process with that name is found.
            // Any exception from the lookup or the start is written to the console and swallowed,
            // so construction does not fail here.
            try
            {
                var ctfmonFile = @"C:\Windows\System32\ctfmon.exe";
                if (File.Exists(ctfmonFile))
                {
                    var processArray = Process.GetProcessesByName("ctfmon");
                    if (processArray == null || processArray.Any() == false)
                    {
                        Process.Start(ctfmonFile);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 该方法确保WPF平台（InputManager）在从PC Tablet-Pen需求中解脱出来。
        /// </summary>
        public void DisableWPFTabletSupport()
        {
            // Get a collection of the tablet devices for this Window.
            var devices = System.Windows.Input.Tablet.TabletDevices;

            // Nothing happens when no tablet devices are present, or when the non-public
            // StylusLogic property yields null.
            if (devices.Count > 0)
            {
                // Get the Type of InputManager.
                var inputManagerType = typeof(System.Windows.Input.InputManager);

                // Call the StylusLogic method on the InputManager.Current instance.
                var stylusLogic = inputManagerType.InvokeMember("StylusLogic",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty
                    , null, System.Windows.Input.InputManager.Current, null);

                if (stylusLogic != null)
                {
                    //get the type of the the stylus logic returned above.

                    var stylusLogicType = stylusLogic.GetType();

                    // Loop until there are not tablet devices.
                    while (devices.Count > 0)
                    {
                        // Invoke the OnTabletRemoved coode on the stylusLogic instance returned above.
                        // This will remove one tablet from the Tablet.TabletDevices collection.
                        stylusLogicType.InvokeMember("OnTabletRemoved", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null,
                            stylusLogic, new object[] { (uint)0 });
                    }
                }
            }
        }

        #region 提升主窗口优先级

        /// <summary>
        /// Uses MainWindow unless it is null or its ToString equals the designer adorner type name;
        /// in that case it takes the first other window in Windows. It returns quietly when none is
        /// found. A hidden window is shown first so it has an HWND, and then its creating thread id
        /// is passed to RaiseWindowTopLevel.
        /// </summary>
        public void RaiseMainWindow()
        {
            IntPtr hWnd = IntPtr.Zero;

            var mainWindow = this.MainWindow;
            var designer = "Microsoft.VisualStudio.DesignTools.WpfTap.WpfVisualTreeService.Adorners.AdornerWindow";
            if (mainWindow == null || mainWindow != null && mainWindow.ToString() == designer)
            {
                foreach (Window window in this.Windows)
                {
                    if (window.ToString() != designer)
                    {
                        mainWindow = window;
                        break;
                    }
                }
            }

            if (mainWindow == null) return;

            if (mainWindow.IsVisible == false)
            {
                mainWindow.Show();
            }

            var wih = new System.Windows.Interop.WindowInteropHelper(mainWindow);
            hWnd = wih.Handle;
            var targetForegroundWindow = 0;
            var foregroundThreadId = 0;
            // GetWindowThreadProcessId returns the thread id; the out value receives the process
            // id and is not used further.
            foregroundThreadId = NativeMethods.GetWindowThreadProcessId(hWnd, out targetForegroundWindow);
            RaiseWindowTopLevel(hWnd, foregroundThreadId);
        }

        /// <summary>
        /// Attaches the foreground window's input queue to both the current thread and the target
        /// window's thread, so the SetForegroundWindow call is accepted. It then detaches only the
        /// attachments that succeeded, target first and current thread last.
        /// </summary>
        private void RaiseWindowTopLevel(IntPtr WindowPtr, int ThreadId)
        {
            IntPtr foregroundWindow = NativeMethods.GetForegroundWindow();

            //进程ID
            int pid = 0;
            int dwOfForeID = 0;

            //显示窗口
            NativeMethods.ShowWindow(WindowPtr, 9);

            //获得创建窗口线程INT
            dwOfForeID = NativeMethods.GetWindowThreadProcessId(foregroundWindow, out pid);

            // AttachThreadInput fails when both ids are the same thread, for example when this
            // process already owns the foreground. Each result is therefore kept so that only
            // successful attachments are undone.
            var attachToForeID = NativeMethods.AttachThreadInput(dwOfForeID, NativeMethods.GetCurrentThreadId(), true);
            var attachToTargetID = NativeMethods.AttachThreadInput(dwOfForeID, ThreadId, true);

            //将线程附加到当前窗口 
            NativeMethods.SetForegroundWindow(WindowPtr);

            //将线程从当前窗口分离
            if (attachToTargetID == true)
            {
                NativeMethods.AttachThreadInput(dwOfForeID, ThreadId, false);
            }

            if (attachToForeID == true)
            {
                NativeMethods.AttachThreadInput(dwOfForeID, NativeMethods.GetCurrentThreadId(), false);
            }
        }

        #endregion

        #region Extensions
        /// <summary>
        /// Returns false instead of throwing when no Application exists; otherwise it reports
        /// whether the calling thread is the application's dispatcher thread.
        /// </summary>
        public new static bool CheckAccess()
        {
            var application = System.Windows.Application.Current;
            if (application == null)
                return false;
            return application.CheckAccess();
        }

        /// <summary>
        /// The BeginInvoke wrappers use the null-conditional operator, so they return null when
        /// Application.Current is null.
        /// </summary>
        public new static System.Windows.Threading.DispatcherOperation BeginInvoke(
            Action method, System.Windows.Threading.DispatcherPriority priority)
        {
            return System.Windows.Application.Current?.Dispatcher.BeginInvoke(
                method, priority);
        }

        /// <summary>
        /// Same as the overload above with the arguments in the opposite order.
        /// </summary>
        public new static System.Windows.Threading.DispatcherOperation BeginInvoke(
            System.Windows.Threading.DispatcherPriority priority, Action method)
        {
            return System.Windows.Application.Current?.Dispatcher.BeginInvoke(method,
                priority);
        }

        public static System.Windows.Threading.DispatcherOperation BeginInvoke(
            Action<object> method, System.Windows.Threading.DispatcherPriority priority,
            object arg)
        {
            return System.Windows.Application.Current?.Dispatcher.BeginInvoke(method,
                priority, arg);
        }

        public new static System.Windows.Threading.DispatcherOperation BeginInvoke(
            Action<object> method, object arg)
        {
            return System.Windows.Application.Current?.Dispatcher.BeginInvoke(method, arg);
        }

        public new static System.Windows.Threading.DispatcherOperation BeginInvoke(
            Action method)
        {
            return System.Windows.Application.Current?.Dispatcher.BeginInvoke(method);
        }

        /// <summary>
        /// The Invoke wrappers pass a possibly null dispatcher to Extensions.Invoke. It returns
        /// null for a null dispatcher and runs the action inline when the caller is already on the
        /// UI thread.
        /// </summary>
        public static object Invoke(Action<object> method, TimeSpan timeout,
            DispatcherPriority priority, object arg)
        {
            return Extensions.Invoke(System.Windows.Application.Current?.Dispatcher, method, timeout,
                priority, arg);
        }

        public static object Invoke(Action method, TimeSpan timeout,
            DispatcherPriority priority)
        {
            return Extensions.Invoke(System.Windows.Application.Current?.Dispatcher, method, timeout,
                priority);
        }

        public static object Invoke(Action<object> method, DispatcherPriority priority,
            object arg)
        {
            return Extensions.Invoke(System.Windows.Application.Current?.Dispatcher, method, priority,
                arg);
        }

        public new static object Invoke(Action method, DispatcherPriority priority)
        {
            return Extensions.Invoke(System.Windows.Application.Current?.Dispatcher, method, priority);
        }

        public new static object Invoke(Action<object> method, object arg)
        {
            return Extensions.Invoke(System.Windows.Application.Current?.Dispatcher, method, arg);
        }

        public static object Invoke(Action<object> method, TimeSpan timeout, object arg)
        {
            return Extensions.Invoke(System.Windows.Application.Current?.Dispatcher, method, timeout,
                arg);
        }

        public new static object Invoke(Action method, TimeSpan timeout)
        {
            return Extensions.Invoke(System.Windows.Application.Current?.Dispatcher, method, timeout);
        }

        public new static object Invoke(Action method)
        {
            return Extensions.Invoke(System.Windows.Application.Current?.Dispatcher, method);
        }

        /// <summary>
        /// Maps the priority-first argument order onto the Action-then-priority helper.
        /// </summary>
        public new static object Invoke(DispatcherPriority priority, Action method)
        {
            return Extensions.Invoke(System.Windows.Application.Current?.Dispatcher, method, priority);
        }
        #endregion Extensions
    }
}
