namespace PeltaLin.Domain.Objects {
    using System;
    using PeltaLin.UIKit.Controls;

    /// <summary>
    /// Confirmation outcomes, one for each button a confirmation dialog can show.
    /// </summary>
    public enum ConfirmResult {
        OK,
        Cancel,
        Retry,
        Ignore
    }

    /// <summary>
    /// This interface encapsulates the messages we show to the user. That way we don't have to worry much about the underlying control, and
    /// different source can use as a drop-in replacement of the framework.
    /// </summary>
    public interface IMessageController : IWindowOwnerService {
        /// <summary>
        /// Sets the window that owns the messages shown after this call. The overloads accept a
        /// native handle, a WPF window, an element or a BaseWindowOwner.
        /// </summary>
        void SetOwner(IntPtr winHandle);
        void SetOwner(System.Windows.Window win);
        void SetOwner(System.Windows.FrameworkElement element);
        void SetOwner(PeltaLin.UIKit.Controls.BaseWindowOwner element);
        void Alert(string msg);
        void Alert(string caption, string msg);
        void Alert(string caption, string msg, string buttonText);
        /// <summary>
        /// Confirm overloads add buttons in a fixed order: OK and Cancel always, then Retry, then
        /// Ignore.
        /// </summary>
        MessageBoxResult Confirm(string msg, string okButtonText, string cancelButtonText);
        MessageBoxResult Confirm(string caption, string msg, string okButtonText, string cancelButtonText);
        MessageBoxResult Confirm(string caption, string msg, string okButtonText, string cancelButtonText, string retryButtonText);
        MessageBoxResult Confirm(string caption, string msg, string okButtonText, string cancelButtonText, string retryButtonText, string ignoreButtonText);
        void Toast(string msg);
        /// <summary>
        /// Lets the caller choose how long the toast stays visible.
        /// </summary>
        void Toast(string msg, TimeSpan duration);
    }
}
