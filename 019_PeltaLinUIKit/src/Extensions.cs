/*
 * Extension helpers for WPF and WinForms interop. The dispatcher wrappers accept a null dispatcher
 * and run the action inline when the caller is already on that dispatcher's thread. The behavior
 * helpers work on the collection returned by Interaction.GetBehaviors. The one-time task helpers
 * attach a behavior and return its Id, which RemoveTask later matches through RemoveBehaviors. The
 * visual-tree and hosting-form searches walk up or down from an element. SetOwner resolves a
 * window owner by trying a chain of candidates, each through TryInternalSetOwner, which validates
 * the candidate and turns InvalidOperationException into false.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Common;
using System.Windows.Interop;
using PeltaLin.UIKit.Controls;
using Form = System.Windows.Forms.Form;
using Control = System.Windows.Forms.Control;
using Cursors = System.Windows.Input.Cursors;
using System.Windows.Media;
using Application = System.Windows.Application;

// ReSharper disable once CheckNamespace
namespace PeltaLin.UIKit
{
    /// <summary>
    /// The class holds no state, so every method acts only on its arguments.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// 判断集合中是否包含项
        /// </summary>
        /// <param name="collection">集合对象</param>
        /// <returns>如果包含项,则返回true</returns>    
        public static bool Any(this IEnumerable collection)
        {
            // Returns true as soon as the enumerator yields one element, so at most one item is
            // pulled. An empty collection falls through to false, and a null collection throws
            // from the foreach.
            foreach (var _ in collection)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The BeginInvoke wrappers return null instead of throwing when the dispatcher is null, so
        /// a caller that uses the returned DispatcherOperation has to handle null. Inside them,
        /// dispatcher.BeginInvoke binds to Dispatcher's own instance method because C# prefers an
        /// applicable instance method over an extension, so the calls do not recurse.
        /// </summary>
        public static DispatcherOperation BeginInvoke(this Dispatcher dispatcher, Action method)
        {
            if (dispatcher == null)
                return null;
            return dispatcher.BeginInvoke(method);
        }

        public static DispatcherOperation BeginInvoke(this Dispatcher dispatcher, Action<object> method, object arg)
        {
            if (dispatcher == null)
                return null;
            return dispatcher.BeginInvoke(method, arg);
        }

        public static DispatcherOperation BeginInvoke(this Dispatcher dispatcher, Action method,
            DispatcherPriority priority)
        {
            if (dispatcher == null)
                return null;
            return dispatcher.BeginInvoke(method, priority);
        }

        public static DispatcherOperation BeginInvoke(this Dispatcher dispatcher, Action<object> method,
            DispatcherPriority priority, object arg)
        {
            if (dispatcher == null)
                return null;
            return dispatcher.BeginInvoke(method, priority, arg);
        }

        /// <summary>
        /// 异步执行的指定线程安全的委托
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="method"></param>
        /// <param name="timeout"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
        public static object Invoke(this Dispatcher dispatcher, Action method, TimeSpan timeout,
            DispatcherPriority priority)
        {
            // On the dispatcher's own thread the action runs inline and null is returned, and
            // timeout and priority then have no effect. From another thread, Dispatcher.Invoke
            // blocks the caller while the action is marshalled.
            if (dispatcher == null)
                return null;
            if (dispatcher.CheckAccess())
            {
                method.Invoke();
                return null;
            }

            // The cast to Delegate selects the Dispatcher.Invoke overload that returns object
            // rather than the Action overload that returns void.
            return dispatcher.Invoke((Delegate) method, timeout, priority);
        }

        /// <summary>
        /// 异步执行的指定线程安全的委托
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="method"></param>
        /// <param name="timeout"></param>
        /// <param name="priority"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static object Invoke(this Dispatcher dispatcher, Action<object> method, TimeSpan timeout,
            DispatcherPriority priority, object arg)
        {
            // Same pattern with one argument: arg goes straight to method on the inline path and
            // is passed as the delegate's argument when marshalled.
            if (dispatcher == null)
                return null;
            if (dispatcher.CheckAccess())
            {
                method.Invoke(arg);
                return null;
            }

            return dispatcher.Invoke(method, timeout, priority, arg);
        }

        /// <summary>
        /// Synchronously executes the specified thread-safe delegate.
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="method"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
        public static object Invoke(this Dispatcher dispatcher, Action method, DispatcherPriority priority)
        {
            // Only priority is forwarded here; the inline path ignores it.
            if (dispatcher == null)
                return null;
            if (dispatcher.CheckAccess())
            {
                method.Invoke();
                return null;
            }

            return dispatcher.Invoke((Delegate) method, priority);
        }

        /// <summary>
        /// Synchronously executes the specified thread-safe delegate.
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="method"></param>
        /// <param name="priority"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static object Invoke(this Dispatcher dispatcher, Action<object> method, DispatcherPriority priority,
            object arg)
        {
            if (dispatcher == null)
                return null;
            if (dispatcher.CheckAccess())
            {
                method.Invoke(arg);
                return null;
            }

            return dispatcher.Invoke(method, priority, arg);
        }

        /// <summary>
        /// Synchronously executes the specified thread-safe delegate.
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public static object Invoke(this Dispatcher dispatcher, Action method)
        {
            // With no priority or timeout, Dispatcher.Invoke uses its default priority for the
            // marshalled call.
            if (dispatcher == null)
                return null;
            if (dispatcher.CheckAccess())
            {
                method.Invoke();
                return null;
            }

            return dispatcher.Invoke((Delegate) method);
        }

        /// <summary>
        /// Synchronously executes the specified thread-safe delegate.
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="method"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static object Invoke(this Dispatcher dispatcher, Action<object> method, object arg)
        {
            if (dispatcher == null)
                return null;
            if (dispatcher.CheckAccess())
            {
                method.Invoke(arg);
                return null;
            }

            return dispatcher.Invoke(method, arg);
        }

        /// <summary>
        /// 异步执行的指定线程安全的委托
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="method"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static object Invoke(this Dispatcher dispatcher, Action method, TimeSpan timeout)
        {
            // Timeout applies only when the call is marshalled from another thread.
            if (dispatcher == null)
                return null;
            if (dispatcher.CheckAccess())
            {
                method.Invoke();
                return null;
            }

            return dispatcher.Invoke((Delegate) method, timeout);
        }

        /// <summary>
        ///  异步执行的指定线程安全的委托
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="method"></param>
        /// <param name="timeout"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static object Invoke(this Dispatcher dispatcher, Action<object> method, TimeSpan timeout, object arg)
        {
            if (dispatcher == null)
                return null;
            if (dispatcher.CheckAccess())
            {
                method.Invoke(arg);
                return null;
            }

            return dispatcher.Invoke(method, timeout, arg);
        }

        /// <summary>
        /// Scans Application.Windows in order and returns the first window whose IsActive is true.
        /// It returns null when the application is null, when there are no windows, or when no
        /// window is active. A null receiver is allowed because of the null-conditional access.
        /// </summary>
        public static Window GetActiveWindow(this Application application)
        {
            Window activeWindow = null;
            var windows = application?.Windows;
            if (windows != null)
            {
                foreach (var item in windows)
                {
                    if (((Window) item).IsActive)
                    {
                        activeWindow = (Window) item;
                        break;
                    }
                }
            }

            return activeWindow;
        }

        /// <summary>
        /// 追加某一个组件行为
        /// </summary>
        /// <param name="target"></param>
        /// <param name="behavior"></param>
        public static void AddBehavior(this DependencyObject target, Behavior behavior)
        {
            // Null is ignored. The duplicate check compares references, so a second instance of
            // the same behavior type is still added; AddUniqueBehavior is the type-based variant.
            if (behavior == null)
            {
                return;
            }

            var behaviors = Interaction.GetBehaviors(target);
            var any = behaviors.Any(item => item == behavior);
            if (any == false)
            {
                behaviors.Add(behavior);
            }
        }


        /// <summary>
        /// 追加某一个组件行为(追加的行为将不会重复)
        /// </summary>
        /// <param name="target"></param>
        /// <param name="behavior"></param>
        internal static void AddUniqueBehavior<TUniqueType>(this DependencyObject target, TUniqueType behavior)
            where TUniqueType : Behavior
        {
            // Null is ignored, and when a match exists the passed instance is dropped rather than
            // replacing the existing one.
            if (behavior == null)
            {
                return;
            }

            var behaviors = Interaction.GetBehaviors(target);
            // Uniqueness is by exact runtime type, so an existing behavior of a subclass or base
            // class of TUniqueType does not block the add.
            var any = behaviors.Any(item => item.GetType() == typeof(TUniqueType));
            if (any == false)
            {
                behaviors.Add(behavior);
            }
        }

        /// <summary>
        /// 判断某一个组件是否包含了指定的Behaviors行为
        /// </summary>
        /// <typeparam name="TBehavior"></typeparam>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool ContainsBehavior<TBehavior>(this DependencyObject target) where TBehavior : Behavior
        {
            var behaviors = Interaction.GetBehaviors(target);
            // OfType also matches subclasses of TBehavior, unlike AddUniqueBehavior's exact-type
            // test.
            var exists = behaviors.OfType<TBehavior>().Any();
            return exists;
        }

        /// <summary>
        /// 移除某一个组件的特定行为
        /// </summary>
        /// <typeparam name="TBehavior"></typeparam>
        /// <param name="target"></param>
        public static void RemoveBehaviorsByType<TBehavior>(this DependencyObject target) where TBehavior : Behavior
        {
            var behaviors = Interaction.GetBehaviors(target);
            // ToList takes a snapshot of the matches first, because removing from the collection
            // while enumerating it would invalidate the enumerator.
            var typeBehaviors = behaviors.OfType<TBehavior>().ToList();
            foreach (var b in typeBehaviors)
            {
                behaviors.Remove(b);
            }
        }

        /// <summary>
        /// 移除某一个组件的特定行为
        /// </summary>
        /// <param name="target"></param>
        /// <param name="behavior"></param>
        public static void RemoveBehavior(this DependencyObject target, Behavior behavior)
        {
            // Null is ignored. Removing a behavior that is not attached changes nothing, since the
            // result of Remove is discarded.
            if (behavior == null)
            {
                return;
            }

            var behaviors = Interaction.GetBehaviors(target);
            behaviors.Remove(behavior);
        }

        /// <summary>
        /// 移除某一个组件上行为符合指定判断要求的特定行为
        /// </summary>
        /// <param name="target"></param>
        /// <param name="filter"></param>
        public static void RemoveBehaviors(this DependencyObject target, Predicate<Behavior> filter)
        {
            // A null filter removes nothing.
            if (filter == null)
            {
                return;
            }

            var behaviors = Interaction.GetBehaviors(target);
            // The matches are materialized before removal for the same enumerator reason as in
            // RemoveBehaviorsByType.
            var filteredBehaviors = behaviors.Where(item => filter(item)).ToList();
            filteredBehaviors.ForEach(item => behaviors.Remove(item));
        }

        /// <summary>
        /// 清除所有行为
        /// </summary>
        /// <param name="target"></param>
        public static void ClearBehaviors(this DependencyObject target)
        {
            var behaviors = Interaction.GetBehaviors(target);
            behaviors.Clear();
        }

        /// <summary>
        /// 向组件添加一个行为，该行为用于在控件装载完成后执行一次特定任务
        /// </summary>
        /// <param name="target"></param>
        /// <param name="task"></param>
        /// <returns>返回一个任务ID</returns>
        public static string ExecuteOneTimeTaskOnControlLoaded(this FrameworkElement target, Action task)
        {
            // A null task attaches nothing and returns an empty Id. Passing that Id to RemoveTask
            // does nothing, because RemoveTask returns early on null or empty.
            if (task == null)
            {
                return string.Empty;
            }

            // Each call creates a new behavior instance, so AddBehavior's reference check never
            // blocks it. Repeated calls register repeated tasks, each carrying the Id of its own
            // instance.
            var behavior = new ExecuteOneTimeTaskOnLoadedBehavior(task);
            target.AddBehavior(behavior);
            return behavior.Id;
        }

        /// <summary>
        /// 向组件添加一个行为，该行为用于在控件卸载后执行一次特定任务
        /// </summary>
        /// <param name="target"></param>
        /// <param name="task"></param>
        /// <returns>返回一个任务ID</returns>
        public static string ExecuteOneTimeTaskOnControlUnloaded(this FrameworkElement target, Action task)
        {
            if (task == null)
            {
                return string.Empty;
            }

            // Same flow as the loaded variant, with the behavior type for unload.
            var behavior = new ExecuteOneTimeTaskOnUnloadedBehavior(task);
            target.AddBehavior(behavior);
            return behavior.Id;
        }

        /// <summary>
        /// 向窗口添加一个行为，该行为用于在窗口关闭之后执行一次特定任务
        /// </summary>
        /// <remarks>一般用于解决某一个UserControl无法准确获知承载它的窗口是否被关闭的问题</remarks>
        /// <param name="target"></param>
        /// <param name="task"></param>
        /// <returns>返回一个任务ID</returns>
        public static string ExecuteOneTimeTaskOnWindowClosed(this FrameworkElement target, Action task)
        {
            if (task == null)
            {
                return string.Empty;
            }

            // Same flow as the loaded variant; the behavior is attached to the element passed in,
            // not to a window found here.
            var behavior = new ExecuteOneTimeTaskOnWindowClosedBehavior(task);
            target.AddBehavior(behavior);
            return behavior.Id;
        }

        /// <summary>
        /// 移除与当前组件关联的特定任务
        /// </summary>
        /// <param name="target"></param>
        /// <param name="taskId">一般通过AddTask方法获得</param>
        public static void RemoveTask(this FrameworkElement target, string taskId)
        {
            // Every ITaskBehavior whose Id equals taskId is removed, not just the first. Behaviors
            // that do not implement ITaskBehavior are always kept.
            if (string.IsNullOrEmpty(taskId))
            {
                return;
            }

            target.RemoveBehaviors(behavior =>
            {
                if (behavior is ITaskBehavior taskBehavior && taskBehavior.Id == taskId)
                {
                    return true;
                }

                return false;
            });
        }


        public static Form FindForm(this UIElement child)
        {
            // Discards the root visual that the two-argument overload reports.
            return FindForm(child, out _);
        }

        /// <summary>
        /// Resolves the element's PresentationSource as an HwndSource, then maps that HWND through
        /// Control.FromChildHandle to a WinForms control, whose FindForm walks up to its form. It
        /// returns null when the element is not connected to an HwndSource, when the root is null
        /// or a WPF Window, or when no WinForms control owns the handle.
        /// </summary>
        public static Form FindForm(this UIElement child, out Visual source)
        {
            source = null;
            if (child == null) return null;
            var hwndSource = PresentationSource.FromVisual(child) as HwndSource;
            if (hwndSource == null) return null;
            // source is assigned before the Window check, so the caller still receives the root
            // visual when null is returned for a plain WPF window.
            source = hwndSource.RootVisual;

            //作为特例，基础窗体类返回null
            if (hwndSource.RootVisual == null || hwndSource.RootVisual is Window) return null;
            var control = Control.FromChildHandle(hwndSource.Handle);
            return control?.FindForm();
        }

        /// <summary>
        /// Walks up the visual tree recursively and returns the nearest ancestor of type T that
        /// passes filter; a null filter accepts every T. The target itself is never tested, and the
        /// search ends with null at the root. VisualTreeHelper.GetParent throws for objects that
        /// are neither Visual nor Visual3D.
        /// </summary>
        public static T FindParent<T>(this DependencyObject target, Predicate<T> filter = null)
            where T : DependencyObject
        {
            if (filter == null)
            {
                filter = item => true;
            }

            var parent = VisualTreeHelper.GetParent(target);
            if (parent == null)
            {
                return null;
            }

            if (parent is T value)
            {
                if (filter(value))
                {
                    return value;
                }
            }

            return parent.FindParent(filter);
        }

        /// <summary>
        /// Runs a depth-first, pre-order search: a child that is not a T has its whole subtree
        /// searched before the next sibling. The first match in that order wins, not the shallowest
        /// one. For example, with children A (holding a T two levels down) and B (itself a T), the
        /// T inside A is returned. The parent itself is never returned, and null means no match.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;

            T childOfChild = null;

            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);

            for (var counter = 0; counter < numVisuals; counter++)
            {
                var visual = (Visual) VisualTreeHelper.GetChild(parent, counter);

                childOfChild = visual as T;

                if (childOfChild == null)
                {
                    childOfChild = visual.FindChild<T>();
                }

                if (childOfChild != null)
                {
                    break;
                }
            }

            return childOfChild;
        }

        /// <summary>
        /// 获得窗口句柄
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static IntPtr GetHandle(this Window target)
        {
            // Returns IntPtr.Zero until the window's HWND has been created.
            return new WindowInteropHelper(target).Handle;
        }

        /// <summary>
        /// 获得所属话句柄
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static IntPtr GetOwnerHandle(this Window target)
        {
            var wih = new WindowInteropHelper(target);
            return wih.Owner;
        }

        /// <summary>
        /// 设置所属窗口
        /// </summary>
        /// <param name="target"></param>
        /// <param name="intPtr"></param>
        private static void InternalSetOwner(this Window target, IntPtr intPtr)
        {
            // Sets a native owner by handle, which the Window.Owner property cannot take because
            // it only accepts a WPF Window.
            var wih = new WindowInteropHelper(target);
            wih.Owner = intPtr;
        }

        private static void InternalSetOwner(this Window target, Window window)
        {
            target.Owner = window;
        }

        /// <summary>
        /// Rejects a zero handle and any handle for which NativeMethods.IsWindow returns false. It
        /// then maps an InvalidOperationException from the setter to false, so SetOwner can try its
        /// next candidate.
        /// </summary>
        private static bool TryInternalSetOwner(this Window target, IntPtr intPtr)
        {
            if (target == null || intPtr == IntPtr.Zero) return false;

            if (!NativeMethods.IsWindow(intPtr)) return false;

            try
            {
                InternalSetOwner(target, intPtr);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        private static bool TryInternalSetOwner(this Window target, Window window)
        {
            // A window cannot own itself, and a window with no live HwndSource is refused, because
            // WPF throws when the owner window has not been shown.
            if (target == null || window == null || window == target) return false;

            if (!IsAvailableOwnerWindow(window)) return false;

            try
            {
                InternalSetOwner(target, window);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        private static bool IsAvailableOwnerWindow(Window window)
        {
            try
            {
                // A window that was never shown, or is already closed, has no HwndSource or a zero
                // handle and is not a usable owner.
                var hwndSource = PresentationSource.FromVisual(window) as HwndSource;
                return hwndSource != null && hwndSource.Handle != IntPtr.Zero;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public static void SetOwner(this Window target, IntPtr intPtr)
        {
            // Wrapping the handle in a BaseWindowOwner sends both convenience overloads through
            // the same fallback chain.
            SetOwner(target, new BaseWindowOwner(intPtr));
        }

        public static void SetOwner(this Window target, Window window)
        {
            SetOwner(target, new BaseWindowOwner(window));
        }

        /// <summary>
        /// Assigns the first owner that takes, in this order: owner.OwnerWindow, then
        /// owner.OwnerHandle if that fails, then the active WinForms form's handle, then the active
        /// WPF window unless it is target or a transient host. A null or empty owner goes straight
        /// to the fallbacks, so calling with null still tries to attach target to whatever is
        /// active. If every step fails, target is left without an owner and no error is raised.
        /// </summary>
        public static void SetOwner(this Window target, IWindowOwnerService owner)
        {
            if (target == null) return;

            var assigned = false;
            if (owner != null && owner.OwnerWindow != null)
            {
                // When the service's window is target itself, the whole call stops, and even the
                // fallbacks are skipped.
                if (owner.OwnerWindow == target) return;
                assigned = target.TryInternalSetOwner(owner.OwnerWindow);
                if (!assigned && owner.OwnerHandle != IntPtr.Zero)
                {
                    assigned = target.TryInternalSetOwner(owner.OwnerHandle);
                }
            }
            else if (owner != null && owner.OwnerHandle != IntPtr.Zero)
            {
                assigned = target.TryInternalSetOwner(owner.OwnerHandle);
            }

            if (!assigned)
            {
                // The active WinForms form is tried before any WPF window.
                var activeForm = Form.ActiveForm;
                if (activeForm != null)
                {
                    assigned = target.TryInternalSetOwner(activeForm.Handle);
                }

                if (!assigned)
                {
                    // Application.Current can be null when no WPF Application exists;
                    // GetActiveWindow accepts that null receiver and returns null.
                    var activeWindow = Application.Current.GetActiveWindow();
                    if (activeWindow != null && activeWindow != target &&
                        !(activeWindow is NotificationHostWindow) &&
                        !(activeWindow is ToastWindow) &&
                        !(activeWindow is InternalLoadingWindow) &&
                        !(activeWindow is InternalNoActivateLoadingWindow) &&
                        !(activeWindow.Content is MessageBoxBaseWindowPage))
                    {
                        // Do not use a temporary message box, toast, or loading shell as
                        // the owner of the next page. If any of those wrappers closes,
                        // WPF may close the page too.
                        target.TryInternalSetOwner(activeWindow);
                    }
                }
            }
        }

        /// <summary>
        /// 最大化
        /// </summary>
        /// <param name="target"></param>
        public static void Maximize(this Window target)
        {
            target.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// 恢复到正常显示
        /// </summary>
        /// <param name="target"></param>
        public static void Restore(this Window target)
        {
            target.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="target"></param>
        public static void Minimize(this Window target)
        {
            target.WindowState = WindowState.Minimized;
        }

        internal static WindowState? GetPreviousWindowState(this Window target)
        {
            // Only WindowEx and NavigationWindowEx are supported; any other window throws before
            // the attached PreviousWindowStateProperty is read.
            if (target is WindowEx == false && target is NavigationWindowEx == false)
            {
                throw new NotSupportedException();
            }

            return (WindowState?) target.GetValue(WindowExtension.PreviousWindowStateProperty);
        }

        public static bool IsWindowInputEnabled(this Window window)
        {
            // GetHandle yields IntPtr.Zero before the HWND exists, and that value is passed to
            // NativeMethods.IsWindowEnabled unchanged.
            var hWnd = window.GetHandle();
            return NativeMethods.IsWindowEnabled(hWnd);
        }

        public static bool IsWindowInputEnabled(this Form form)
        {
            // Reading Form.Handle creates the form's native handle if it does not exist yet, so
            // this call can force handle creation.
            var hWnd = form.Handle;
            return NativeMethods.IsWindowEnabled(hWnd);
        }
    }
}
