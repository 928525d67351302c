/*
 * Gives callers one place to show alerts, choice dialogs, toasts, loading overlays and
 * notifications, with each UI step sent through RunOnUIThread to PeltalinApplication.Invoke. The
 * controller is also its own IWindowOwnerService. The SetOwner overloads record an owner window
 * handle or a weakly held Window, and every method that takes an ownerService uses this instance
 * when given null. Toast, LoadingView and CloseLoadingView find their target window by trying
 * OwnerHandle through WindowUtility.GetWindowBy first and OwnerWindow second, then use that
 * window's Toast or LoadingView part. The overloads without an owner forward with this as the
 * owner, and the dialog methods fill missing captions and button texts with fixed defaults.
 */
using PeltaLin.UIKit.Util;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public class MessageController : IMessageController, IWindowOwnerService
    {
        #region 依赖属性
        /// <summary>
        /// Zero means no handle is set, and the owner lookups below then go straight to
        /// OwnerWindow.
        /// </summary>
        public IntPtr OwnerHandle
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the owner Window weakly so the controller does not keep a closed window alive;
        /// once the window is collected, OwnerWindow reads null.
        /// </summary>
        WeakReference window;
        /// <summary>
        /// Assigning null leaves the earlier owner in place, because SetOwner(Window) returns early
        /// on null.
        /// </summary>
        public Window OwnerWindow
        {
            get { return window != null ? window.Target as Window : null; }
            set { SetOwner(value); }
        }
        /// <summary>
        /// Hands this controller to the owner's SetToOther; a null owner changes nothing.
        /// </summary>
        public void SetOwner(BaseWindowOwner owner)
        {
            if (owner == null)
                return;
            owner.SetToOther(this);
        }
        /// <summary>
        /// Sets only the handle and keeps any weakly held window. The lookups below prefer the
        /// handle whenever it resolves to an IWindow.
        /// </summary>
        public void SetOwner(IntPtr winHandle)
        {
            OwnerHandle = winHandle;
        }
        /// <summary>
        /// Takes the navigation service's CurrentWindow at call time, so later changes of the
        /// current window are not followed.
        /// </summary>
        public void SetOwner(INavigationWindowService navigationWindowService)
        {
            if (navigationWindowService == null)
                return;
            SetOwner(navigationWindowService.CurrentWindow);
        }
        public void SetOwner(Window win)
        {
            if (win == null)
                return;
            window = new WeakReference(win);
        }
        WeakReference element;
        /// <summary>
        /// Runs on the UI thread because Window.GetWindow walks the element tree. An element not
        /// yet placed in a window yields null and leaves the owner window unchanged, but the
        /// element itself is still stored weakly.
        /// </summary>
        public void SetOwner(FrameworkElement element)
        {
            RunOnUIThread(() =>
            {
                if (element == null)
                    return;

                var win = Window.GetWindow(element);
                SetOwner(win);
                this.element = new WeakReference(element);
            });
        }
        #endregion

        #region 接口方法
        /// <summary>
        /// A null ownerService means this controller. A null or empty caption becomes the default
        /// Chinese prompt caption, and a null or empty buttonText becomes the default OK text,
        /// before MessageBox.OKShow is called.
        /// </summary>
        public void Alert(IWindowOwnerService ownerService, string msg, string caption = null, string buttonText = null, string styleKey = null)
        {
            RunOnUIThread( () =>
            {
                if (ownerService == null)
                {
                    ownerService = this;
                }

                if (String.IsNullOrEmpty(caption))
                {
                    caption = "提示";
                }
                if (String.IsNullOrEmpty(buttonText))
                {
                    buttonText = "确定";
                }

                MessageBox.OKShow(ownerService, msg, caption, buttonText, styleKey);
            });
        }

        /// <summary>
        /// Shows the toast on the first open window whose WindowId equals winId.
        /// </summary>
        public void Toast(string winId, string msg, TimeSpan? duration = null, string styleKey = null)
        {
            Toast(win => win.WindowId == winId, msg, duration, styleKey);
        }
        public void Toast(Predicate<IWindow> filter, string msg, TimeSpan? duration = null, string styleKey = null)
        {
            RunOnUIThread(() =>
            {
                IWindow winShow = null;
                // Scans Application.Current.Windows in order and stops at the first IWindow the
                // filter accepts; windows that are not IWindow are never passed to the filter. If
                // nothing matches, or the match has no Toast part, the message is dropped without
                // error.
                foreach (Window win in Application.Current.Windows)
                {
                    var mywin = win as IWindow;
                    if (mywin == null)
                        continue;

                    if (filter(mywin))
                    {
                        winShow = mywin;
                        break;
                    }
                }

                if (winShow != null && winShow.Toast != null)
                {
                    winShow.Toast.Show(msg, duration, styleKey);
                }
            });
        }
        public void Toast(IWindowOwnerService ownerService, string msg, TimeSpan? duration = null, string styleKey = null)
        {
            RunOnUIThread( () =>
            {
                if (ownerService == null)
                {
                    ownerService = this;
                }

                // Tries the handle first, then the owner window. For example, a handle set by
                // SetOwner(IntPtr) that no longer maps to an IWindow falls back to the weakly held
                // window, and if both fail the toast is not shown.
                IWindow win = null;
                if (ownerService.OwnerHandle != IntPtr.Zero)
                {
                    win = WindowUtility.GetWindowBy(ownerService.OwnerHandle) as IWindow;
                }
                if (win == null)
                {
                    win = ownerService.OwnerWindow as IWindow;
                }
                if (win != null && win.Toast != null)
                {
                    win.Toast.Show(msg, duration, styleKey);
                }
            });
        }



        public MessageBoxResult OKCancel(IWindowOwnerService ownerService, string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string styleKey = null)
        {
            // The result is set inside the UI-thread delegate and read after it, which holds only
            // if PeltalinApplication.Invoke runs the action before returning.
            MessageBoxResult result = MessageBoxResult.None;
            RunOnUIThread( () =>
            {
                if (ownerService == null)
                {
                    ownerService = this;
                }
                // Unlike the other dialogs, only a null caption is replaced here, so an empty
                // string is shown as is.
                if (caption == null)
                {
                    caption = "提示";
                }
                if (String.IsNullOrEmpty(okButtonText))
                {
                    okButtonText = "确定";
                }
                if (String.IsNullOrEmpty(cancelButtonText))
                {
                    cancelButtonText = "取消";
                }

                result = MessageBox.OKCancelShow(ownerService, msg, caption, okButtonText, cancelButtonText, styleKey);
            });
            return result;
        }
        /// <summary>
        /// Builds a multi-option box from CreateMessage. The last argument is the id that the page
        /// reports when the box is closed without choosing a button.
        /// </summary>
        public MessageBoxResult OKCancelRetry(IWindowOwnerService ownerService, string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string retryButtonText = null, string styleKey = null)
        {
            MessageBoxResult result = MessageBoxResult.None;
            RunOnUIThread( () =>
            {
                if (ownerService == null)
                {
                    ownerService = this;
                }

                if (String.IsNullOrEmpty(caption))
                {
                    caption = "提示";
                }
                if (String.IsNullOrEmpty(okButtonText))
                {
                    okButtonText = "确定";
                }
                if (String.IsNullOrEmpty(cancelButtonText))
                {
                    cancelButtonText = "取消";
                }
                if (String.IsNullOrEmpty(retryButtonText))
                {
                    retryButtonText = "重试";
                }
                var context = MultiOptionsMessageBoxContext.CreateMessage(caption, msg, retryButtonText, cancelButtonText, okButtonText, "MultiOptionsMessageBoxContext.Close.Button");


                int retVal = MessageBox.Show(ownerService, context, styleKey);

                // The int from MessageBox.Show is matched against the order the texts were passed
                // to CreateMessage: 0 is retry and 2 is OK. A 1 (cancel), a close without a choice
                // and any other value all read as Cancel.
                switch (retVal)
                {
                    case 0:
                        result = MessageBoxResult.Retry;
                        break;
                    case 2:
                        result = MessageBoxResult.OK;
                        break;
                    default:
                        result = MessageBoxResult.Cancel;
                        break;
                }
            });
            return result;
        }
        public MessageBoxResult OKCancelRetryIgnore(IWindowOwnerService ownerService, string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string retryButtonText = null, string ignoreButtonText = null, string styleKey = null)
        {
            MessageBoxResult result = MessageBoxResult.None;
            RunOnUIThread( () =>
            {
                if (ownerService == null)
                {
                    ownerService = this;
                }
                if (String.IsNullOrEmpty(caption))
                {
                    caption = "提示";
                }
                if (String.IsNullOrEmpty(okButtonText))
                {
                    okButtonText = "确定";
                }
                if (String.IsNullOrEmpty(cancelButtonText))
                {
                    cancelButtonText = "取消";
                }
                if (String.IsNullOrEmpty(retryButtonText))
                {
                    retryButtonText = "重试";
                }
                if (String.IsNullOrEmpty(ignoreButtonText))
                {
                    ignoreButtonText = "忽略";
                }
                var context = MultiOptionsMessageBoxContext.CreateMessage(caption, msg, ignoreButtonText, retryButtonText, cancelButtonText, okButtonText, "MultiOptionsMessageBoxContext.Close.Button");

                int retVal = MessageBox.Show(ownerService, context, styleKey);

                // Uses the same mapping with four options in the order ignore, retry, cancel, OK:
                // 0 is Ignore, 1 is Retry and 3 is OK, while 2 or any other value is Cancel.
                switch (retVal)
                {
                    case 0:
                        result = MessageBoxResult.Ignore;
                        break;
                    case 1:
                        result = MessageBoxResult.Retry;
                        break;
                    case 3:
                        result = MessageBoxResult.OK;
                        break;
                    default:
                        result = MessageBoxResult.Cancel;
                        break;
                }
            });
            return result;
        }


        public void Alert(string msg, string caption = null, string buttonText = null, string styleKey = null)
        {
            Alert(this, msg, caption, buttonText, styleKey);
        }
        public MessageBoxResult OKCancel(string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string styleKey = null)
        {
            return OKCancel(this, msg, caption, okButtonText, cancelButtonText, styleKey);
        }
        public MessageBoxResult OKCancelRetry(string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string retryButtonText = null, string styleKey = null)
        {
            return OKCancelRetry(this, msg, caption, okButtonText, cancelButtonText, retryButtonText, styleKey);
        }
        public MessageBoxResult OKCancelRetryIgnore(string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string retryButtonText = null, string ignoreButtonText = null, string styleKey = null)
        {
            return OKCancelRetryIgnore(this, msg, caption, okButtonText, cancelButtonText, retryButtonText, ignoreButtonText, styleKey);
        }
        public void Toast(string msg, TimeSpan? duration = null, string styleKey = null)
        {
            Toast(this, msg, duration, styleKey);
        }
        /// <summary>
        /// Passes hwnd straight to ToastWindow.Show, so unlike Toast it needs no IWindow owner and
        /// does no handle-to-window lookup.
        /// </summary>
        public void ToastWindow(IntPtr hwnd, string msg, TimeSpan? duration = null, string styleKey = null)
        {
            RunOnUIThread( () =>
            {
                PeltaLin.UIKit.Controls.ToastWindow.Show(hwnd, msg, duration, styleKey);
            });
        }

        /// <summary>
        /// Every method that touches the UI goes through here, and a null action is ignored. The
        /// methods that return a value rely on Invoke having run the delegate before it returns, as
        /// noted on OKCancel.
        /// </summary>
        private void RunOnUIThread(Action action)
        {
            if (action == null)
                return;

            PeltalinApplication.Invoke(action);
        }
        public string LoadingView(string text, TimeSpan? countDown = null, string loadingControlStyleKey = null)
        {
            return LoadingView(this, text, countDown, loadingControlStyleKey);
        }
        /// <summary>
        /// Returns the id from LoadingView.Show, which CloseLoadingView needs later. When no owner
        /// window with a LoadingView is found, the id stays empty.
        /// </summary>
        public string LoadingView(IWindowOwnerService ownerService, string text, TimeSpan? countDown = null, string loadingControlStyleKey = null)
        {
            string id = string.Empty;
            RunOnUIThread( () =>
            {
                if (ownerService == null)
                {
                    ownerService = this;
                }

                IWindow win = null;
                if (ownerService.OwnerHandle != IntPtr.Zero)
                {
                    win = WindowUtility.GetWindowBy(ownerService.OwnerHandle) as IWindow;
                }
                if (win == null)
                {
                    win = ownerService.OwnerWindow as IWindow;
                }

                if (win != null && win.LoadingView != null)
                {
                    id = win.LoadingView.Show(text, countDown, loadingControlStyleKey);
                }
            });
            return id;
        }
        public Task<T> LoadingView<T>(string text, Func<T> action, string loadingControlStyleKey = null)
        {
            return LoadingView(this, text, action, loadingControlStyleKey);
        }
        /// <summary>
        /// Opens the overlay without a countdown, starts action with Task.Factory.StartNew, and
        /// closes the overlay from a continuation on that task.
        /// </summary>
        public Task<T> LoadingView<T>(IWindowOwnerService ownerService, string text, Func<T> action, string loadingControlStyleKey = null)
        {
            string id = string.Empty;
            // Captured by the continuation so the overlay is closed on the same window it was
            // opened on, even if the owner changes meanwhile.
            IWindow win = null;
            RunOnUIThread( () =>
            {
                if (ownerService == null)
                {
                    ownerService = this;
                }

                if (ownerService.OwnerHandle != IntPtr.Zero)
                {
                    win = WindowUtility.GetWindowBy(ownerService.OwnerHandle) as IWindow;
                }
                if (win == null)
                {
                    win = ownerService.OwnerWindow as IWindow;
                }

                if (win != null && win.LoadingView != null)
                {
                    id = win.LoadingView.Show(text, null, loadingControlStyleKey);
                }
            });

            Task<T> t = Task.Factory.StartNew<T>(action);
            // ContinueWith runs whether action completes, faults or is cancelled, so the overlay
            // closes in each case. The returned task is t itself, so a caller awaiting it may
            // resume before the close has run.
            t.ContinueWith(_ =>
            {
                RunOnUIThread(() =>
                {
                    if (win != null && win.LoadingView != null)
                    {
                        win.LoadingView.Close(id);
                    }
                });
            });

            return t;
        }

        /// <summary>
        /// The owner comes from OwnerHandle unless a live OwnerWindow exists, in which case that
        /// window's handle wins. The result stays null unless Invoke has run the dialog by the time
        /// it returns.
        /// </summary>
        public bool? LoadingWindow(string text, Func<bool> action, string loadingControlStyleKey = null)
        {
            bool? result = null;
            RunOnUIThread(() =>
            {
                IntPtr owner = this.OwnerHandle;
                if (this.OwnerWindow != null)
                    owner = this.OwnerWindow.GetHandle();

                result = PeltaLin.UIKit.Controls.LoadingWindow.ShowDialog(owner, text, action, loadingControlStyleKey, null);
            });

            return result;
        }
        public bool? LoadingWindow(IntPtr hwnd,string text, Func<bool> action, string loadingControlStyleKey = null)
        {
            bool? result = null;
            RunOnUIThread(() =>
            {
                result = PeltaLin.UIKit.Controls.LoadingWindow.ShowDialog(hwnd, text, action, null, loadingControlStyleKey);
            });

            return result;
        }

        public void CloseLoadingView(string id)
        {
            CloseLoadingView(this, id);
        }
        /// <summary>
        /// Resolves the window the same way as LoadingView, so pass the same ownerService that
        /// opened the overlay. The id is handed to Close unchanged.
        /// </summary>
        public void CloseLoadingView(IWindowOwnerService ownerService, string id)
        {
            RunOnUIThread( () =>
            {
                if (ownerService == null)
                {
                    ownerService = this;
                }

                IWindow win = null;
                if (ownerService.OwnerHandle != IntPtr.Zero)
                {
                    win = WindowUtility.GetWindowBy(ownerService.OwnerHandle) as IWindow;
                }
                if (win == null)
                {
                    win = ownerService.OwnerWindow as IWindow;
                }

                if (win != null && win.LoadingView != null)
                {
                    win.LoadingView.Close(id);
                }
            });
        }
        /// <summary>
        /// Speaks the notification through NotificationSpeeker before posting it; OnlyNotify posts
        /// it without speech.
        /// </summary>
        public void Notify(Notification notification)
        {
            NotificationSpeeker.Speek(notification);

            NotificationService.Notify(notification);
        }
        public void OnlyNotify(Notification notification)
        {
            NotificationService.Notify(notification);
        }
        #endregion
    }
}
