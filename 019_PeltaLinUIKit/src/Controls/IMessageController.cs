/*
 * Contract for a central message service that raises alerts, toasts, loading indicators, OK/Cancel
 * style dialogs and notifications. Because it extends IWindowOwnerService it carries its own
 * OwnerHandle and OwnerWindow, alongside SetOwner overloads taking a native handle, a Window, a
 * FrameworkElement or a BaseWindowOwner. Several methods also have an overload whose first
 * parameter is an IWindowOwnerService, so a single call can name a different owner. Optional
 * string parameters default to null, including styleKey for picking a style.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public interface IMessageController : IWindowOwnerService
    {
        void SetOwner(IntPtr winHandle);
        void SetOwner(Window win);
        void SetOwner(FrameworkElement element);
        void SetOwner(BaseWindowOwner element);

        void Alert(string msg, string caption = null, string buttonText = null, string styleKey = null);
        /// <summary>
        /// Toast overloads target a window by its id string, by a Predicate over IWindow, or name
        /// no target at all; duration is optional.
        /// </summary>
        void Toast(string winId, string msg, TimeSpan? duration = null, string styleKey = null);
        void Toast(Predicate<IWindow> filter, string msg, TimeSpan? duration = null, string styleKey = null);
        void Toast(string msg, TimeSpan? duration = null, string styleKey = null);

        void ToastWindow(IntPtr hwnd, string msg, TimeSpan? duration = null, string styleKey = null);

        /// <summary>
        /// Returns a Task&lt;T&gt; typed to the result of action, so the caller awaits the value
        /// that action produces.
        /// </summary>
        Task<T> LoadingView<T>(string text, Func<T> action, string loadingControlStyleKey = null);
        Task<T> LoadingView<T>(IWindowOwnerService ownerService, string text, Func<T> action, string loadingControlStyleKey = null);

        /// <summary>
        /// Returns a string id, which is the argument CloseLoadingView takes; countDown is
        /// optional.
        /// </summary>
        string LoadingView(string text, TimeSpan? countDown = null, string loadingControlStyleKey = null);

        /// <summary>
        /// Should be run at main UI thread
        /// </summary>
        /// <param name="text"></param>
        /// <param name="action"></param>
        /// <param name="loadingControlStyleKey"></param>
        /// <returns></returns>
        bool? LoadingWindow(string text, Func<bool> action, string loadingControlStyleKey = null);
        /// <summary>
        /// Same as the overload above, but with an explicit native window handle.
        /// </summary>
        bool? LoadingWindow(IntPtr hwnd, string text, Func<bool> action, string loadingControlStyleKey = null);

        void CloseLoadingView(string id);

        /// <summary>
        /// Each button has its own optional text parameter, and the call returns a
        /// MessageBoxResult.
        /// </summary>
        MessageBoxResult OKCancel(string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string styleKey = null);
        MessageBoxResult OKCancelRetry(string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string retryButtonText = null, string styleKey = null);
        MessageBoxResult OKCancelRetryIgnore(string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string retryButtonText = null, string ignoreButtonText = null, string styleKey = null);



        void Alert(IWindowOwnerService ownerService, string msg, string caption = null, string buttonText = null, string styleKey = null);
        void Toast(IWindowOwnerService ownerService, string msg, TimeSpan? duration = null, string styleKey = null);

        MessageBoxResult OKCancel(IWindowOwnerService ownerService, string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string styleKey = null);
        MessageBoxResult OKCancelRetry(IWindowOwnerService ownerService, string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string retryButtonText = null, string styleKey = null);
        MessageBoxResult OKCancelRetryIgnore(IWindowOwnerService ownerService, string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string retryButtonText = null, string ignoreButtonText = null, string styleKey = null);

        /// <summary>
        /// Notify and OnlyNotify both take a Notification object.
        /// </summary>
        void Notify(Notification notification);

        void OnlyNotify(Notification notification);

    }
}
