/*
 * Modal windows are shown through one shared DialogStack, so the topmost open dialog can later be
 * found, shown or reactivated, and each dialog is kept on a visible screen. ShowDialogEx pushes
 * the window and places it. It then queues two dispatcher callbacks: activation at Render
 * priority, and an off-screen check at Background priority. Finally it sets the owner and blocks
 * in ShowDialog. The stack keeps weak references to WPF windows, WinForms forms and common
 * dialogs. Each entry pops itself when its close or dispose event fires, and dead references are
 * trimmed from the top on each push, pop and peek.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System.Drawing;
using Point = System.Windows.Point;
using Screen = System.Windows.Forms.Screen;
using PeltaLin.UIKit;

namespace PosTouch
{
    public static class WindowExtensions
    {
        /// <summary>
        /// A single stack for the whole process, with no locking.
        /// </summary>
        internal static DialogStack dialogList = new DialogStack();
        public static void ShowTopDialogView()
        {
            
            // Peek skips entries whose target was collected, so null here means no live dialog is
            // tracked.
            object _top = dialogList.Peek();
            if (_top == null)
                System.Windows.MessageBox.Show("不存在模态窗体！");
            else
                frmObjectView.ShowView(_top);
        }


        public static bool? ShowDialogEx(this Window window)
        {
            if (window == null)
                return null;
            // Pushed before ShowDialog so the dialog is on the stack for its whole modal loop; the
            // window's Closed event removes it.
            dialogList.Push(window);
            // Topmost is set now and cleared in the Render-priority callback. The window is lifted
            // above the others once when it appears but is not pinned on top.
            window.Topmost = true;
            window.SetWindowStartupLocationToPrimaryScreenCenter(); // 在 WindowStartupLocation 默认时强制到主屏中心
            window.Dispatcher.BeginInvoke(new Action(() => { window.Activate(); window.Topmost = false; window.Focus(); }), System.Windows.Threading.DispatcherPriority.Render);
            // Runs after the Render callback. It skips windows that are not active or visible, or
            // that have no presentation source, because PointToScreen needs one.
            window.Dispatcher.BeginInvoke(new Action(()=>{
                var w = window;
                if(w == null || !w.IsActive || !w.IsVisible)
                    return;
                var source = PresentationSource.FromVisual(w);
                if(source == null)
                    return;
                var location = w.PointToScreen(new Point());
                if(!SystemParameters.WorkArea.Contains(location)){
                    // 窗口拖出屏幕区域后，调整位置回到屏幕中间
                    LoggerFactory.GetLogger().InfoAsync(string.Format("error location :{0}", location));
                    // Fallback chain: first the owner's center, then the primary screen's center,
                    // then the screen origin. Each of the first two returns false when its
                    // computed corner is negative.
                    var result = w.ShowInOwnerCenter();
                    if(!result){
                        result = w.ShowInPrimaryScreenCenter();
                        if(!result)
                            w.ShowInDefault();
                    }
                }
            }), DispatcherPriority.Background);
            // The owner is set before ShowDialog, so ShowInOwnerCenter in the queued callback can
            // see it.
            window.SetOwner(BaseWindowOwner.FindOwner(window));
           
            return window.ShowDialog();
        }
        public static void SetWindowStartupLocationToPrimaryScreenCenter(this Window window)
        {
            // Acts only when there is more than one monitor, the startup location is Manual and
            // the window is still at 0,0.
            if (Screen.AllScreens.Length > 1 && window.WindowStartupLocation == WindowStartupLocation.Manual
                && window.Left == 0 && window.Top == 0) {
                // 多屏情况下，窗口没有设置显示位置时，强制放在主屏幕中间部分
                var screen = Screen.PrimaryScreen;
                // For example, a working area width of 2880 against a PrimaryScreenWidth of 1920
                // gives a scale of 1.5, so a working area Left of 300 becomes 200.
                var scale = Math.Max(screen.WorkingArea.Width / SystemParameters.PrimaryScreenWidth, screen.WorkingArea.Height / SystemParameters.PrimaryScreenHeight);
                var widthOffset = 0.0;
                var heightOffset = 0.0;
                // Maximized or minimized windows get no centering offset and are moved only to the
                // working area's corner.
                if (window.WindowState == WindowState.Normal)
                {
                    // For example, a 1920-wide screen and an 800-wide window give an offset of
                    // 560.
                    widthOffset = (SystemParameters.PrimaryScreenWidth - window.Width) / 2;
                    heightOffset = (SystemParameters.PrimaryScreenHeight - window.Height) / 2;
                }
                window.Left = screen.WorkingArea.Left / scale + widthOffset;
                window.Top = screen.WorkingArea.Top / scale + heightOffset;
            }
        }

        /// <summary>
        /// The last resort; it always succeeds by placing the window at the top-left corner.
        /// </summary>
        public static bool ShowInDefault(this Window window)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = 0;
            window.Top = 0;
            return true;
        }

        public static bool ShowInPrimaryScreenCenter(this Window window)
        {
            // For example, a 1920x1080 screen and an 800x600 window give (560,240). A window
            // larger than the screen gives a negative value and returns false.
            var left = (SystemParameters.PrimaryScreenWidth - window.Width) / 2;
            var top = (SystemParameters.PrimaryScreenHeight - window.Height) / 2;
            var location = new Point(left, top);
            if(location.X < 0 || location.Y < 0)
                return false;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = left;
            window.Top = top;
            return true;
        }

        public static bool ShowInOwnerCenter(this Window window)
        {
            // This relies on Owner having been set, as ShowDialogEx does before ShowDialog.
            var owner = window.Owner;
            if(owner == null)
                return false;
            var widthOffset = owner.Width - window.Width;
            var heightOffset = owner.Height - window.Height;
            // The offsets are in the owner's own coordinates and are converted to screen
            // coordinates. A dialog larger than its owner gives negative offsets.
            var left_top = owner.PointToScreen(new Point { X = widthOffset / 2, Y = heightOffset / 2});
            if(left_top.X < 0 || left_top.Y < 0)
                return false;

            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = left_top.X;
            window.Top = left_top.Y;
            return true;
        }

        /// <summary>
        /// 当产生复数Modal Dialog的时候，尝试激活Modal Dialog
        /// </summary>
        public static void SetActiveToCurrentDialog()
        {
            // need delay a while to let new window show up
            // 要加延迟，由于是异步显示窗口
            try
            {
                // Deferred through the dispatcher so a window shown asynchronously is visible
                // first. Both catch blocks swallow every exception, so a failed activation stays
                // silent.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // Only a WPF Window or a WinForms Form on top is activated; a CommonDialog
                        // entry is left alone.
                        object current = dialogList.Peek();
                        if (current is System.Windows.Window)
                        {
                            var window = current as System.Windows.Window;
                            if (window != null && window.IsVisible)
                            {              
                                SystemWindows.GlobalActivate(window);
                            }
                        }
                        else if (current is System.Windows.Forms.Form)
                        {
                            var window = current as System.Windows.Forms.Form;
                            if (window != null && window.Visible)
                            {                             
                                SystemWindows.GlobalActivate(window);
                            }
                        }
                    }
                    catch { }
                }));
            }
            catch { }
        }
    }
    /// <summary>
    /// 提供一个Dialog堆栈能力，方便查找过程
    /// 这个出栈有问题，是先进后出的出栈方式！！
    /// </summary>
    internal class DialogStack
    {
        /// <summary>
        /// Ordered from oldest to newest; the last element is the top.
        /// </summary>
        private List<DialogInfo> stack = new List<DialogInfo>();
        public object Peek()
        {
            var top = stack.Count - 1;
            if (top >= 0)
            {
                var info = stack[top];
                object value;
                // Read fails only when the target is gone. The loop then trims dead entries and
                // retries with the new top until a live one is found or the stack empties, in
                // which case value stays null.
                if (!info.Read(out value))
                {
                    do
                    {
                        CheckReleased();
                        if ((top = stack.Count - 1) >= 0)
                            info = stack[top];
                        else
                            break;
                    }
                    while (!info.Read(out value));
                }
                return value;
            }
            return null;
        }
        public void Push(System.Windows.Forms.Form form)
        {
            // Trimming before the add keeps dead entries at the top from being buried under the
            // new one.
            CheckReleased();
            var info = new DialogInfo(this, form);
            stack.Add(info);
        }

        public void Push(System.Windows.Window window)
        {
            CheckReleased();
            var info = new DialogInfo(this, window);
            stack.Add(info);
        }
        public void Push(System.Windows.Forms.CommonDialog dialog)
        {
            CheckReleased();
            var info = new DialogInfo(this, dialog);
            stack.Add(info);
        }
        /// <summary>
        /// Removes the entry and everything pushed after it. With [A,B,C], popping B removes both B
        /// and C. If the entry is not found, nothing is removed.
        /// </summary>
        private void Pop(DialogInfo info)
        {
            CheckReleased();
            var top = stack.Count - 1;
            if (top >= 0)
            {
                if (stack[top] == info)
                {
                    stack.RemoveAt(top);
                }
                else
                {
                    // The top was already checked, so the search continues downward from the entry
                    // below it.
                    top--;
                    while (top >= 0)
                    {
                        if (stack[top] == info)
                        {
                            break;
                        }
                        else
                            top--;
                    }
                    if (top >= 0)
                        stack.RemoveRange(top, stack.Count - top);
                }
                // Trims any dead entries that the removal has exposed at the top.
                CheckReleased();
            }
        }
        /// <summary>
        /// Trims only from the top down to the first live entry; dead entries below a live one
        /// remain until they are exposed.
        /// </summary>
        private void CheckReleased()
        {
            var top = stack.Count - 1;
            if (top >= 0)
            {
                while (top >= 0)
                {
                    if (stack[top].IsAlive)
                    {
                        break;
                    }
                    stack.RemoveAt(top);
                    top--;
                }
            }
        }
        /// <summary>
        /// Holds a weak reference, so the stack never keeps a dialog alive. The handler is stored
        /// so the same delegate instance can be unsubscribed later.
        /// </summary>
        private class DialogInfo
        {
            public DialogInfo(DialogStack owner, System.Windows.Forms.Form form)
            {
                this.owner = owner;
                formRef = new WeakReference(form);
                freeHandler = new System.Windows.Forms.FormClosedEventHandler(OnFormClosed);
                form.FormClosed += (System.Windows.Forms.FormClosedEventHandler)freeHandler;
            }
            public DialogInfo(DialogStack owner, System.Windows.Window form)
            {
                this.owner = owner;
                formRef = new WeakReference(form);
                freeHandler = new EventHandler(OnWindowClosed);
                form.Closed += (EventHandler)freeHandler;
            }
            public DialogInfo(DialogStack owner, System.Windows.Forms.CommonDialog form)
            {
                this.owner = owner;
                formRef = new WeakReference(form);
                // A CommonDialog has no close event, so its entry lasts until the dialog is
                // disposed or collected.
                freeHandler = new EventHandler(OnDialogDisposed);
                form.Disposed += (EventHandler)freeHandler;
            }
            private void OnFormClosed(object sender, System.Windows.Forms.FormClosedEventArgs args)
            {
                // Pops first, then detaches the handler if the form is still reachable.
                owner.Pop(this);
                var form = formRef.Target as System.Windows.Forms.Form;
                if (form != null)
                    form.FormClosed -= (System.Windows.Forms.FormClosedEventHandler)freeHandler;
            }
            private void OnWindowClosed(object sender, EventArgs args)
            {
                owner.Pop(this);
                var window = formRef.Target as System.Windows.Window;
                if (window != null)
                    window.Closed -= (EventHandler)freeHandler;
            }
            private void OnDialogDisposed(object sender, EventArgs args)
            {
                owner.Pop(this);
                var dialog = formRef.Target as System.Windows.Forms.CommonDialog;
                if (dialog != null)
                    dialog.Disposed -= (EventHandler)freeHandler;
            }
            public bool Read(out object value)
            {
                value = formRef.Target;
                // A null Target with IsAlive still true counts as readable, and the value returned
                // is then null.
                return value != null || formRef.IsAlive;
            }
            public bool IsAlive { get => formRef.IsAlive; }

            private DialogStack owner;
            private WeakReference formRef;
            private object freeHandler;
        }
    }
}
