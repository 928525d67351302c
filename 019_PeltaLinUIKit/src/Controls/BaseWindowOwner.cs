/*
 * Holds the owner window for a dialog, either as a native window handle or as a WPF Window. The
 * constructors fill one of the two from a command's source visual, an HwndSource, a raw handle or
 * a Window. GetHandle derives the handle from the Window only when none is set yet, and stores it
 * in OwnerHandle for later calls. FindOwner builds an instance from a window's own owner, and the
 * explicit conversions turn handles and instances into each other.
 */
namespace PeltaLin.UIKit.Controls
{
    #region Namespaces

    using Newtonsoft.Json;
    using System;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;

    #endregion

    /// <summary>
    /// 基础的IWindowOwnerService实现类，请仅使用该类及其派生类作为控件
    /// </summary>
    [Serializable]
    public class BaseWindowOwner : IWindowOwnerService
    {
        /// <summary>
        /// 强制构造方法
        /// </summary>
        public BaseWindowOwner()
        {

        }

        /// <summary>
        /// 通过监听控件事件执行参数实例化
        /// </summary>
        /// <param name="executeParameter"></param>
        public BaseWindowOwner(UICommandExecuteParameter executeParameter)
        {
            // Source is tried before OriginalSource; if neither is a Visual the instance keeps a
            // zero handle and no window.
            var visual = executeParameter.Source as Visual;

            if (visual == null)
            {
                visual = executeParameter.OriginalSource as Visual;
            }

            if (visual == null)
            {
                return;
            }

            // Only an HwndSource carries a native handle, so a visual hosted some other way, or
            // not yet connected to a source, leaves OwnerHandle at zero.
            HwndSource hwndSource = PresentationSource.FromVisual(visual) as HwndSource;

            if (hwndSource != null)
                OwnerHandle = hwndSource.Handle;
        }

        /// <summary>
        /// 基于HwndSource的初始化
        /// </summary>
        /// <param name="hwndSource"></param>
        public BaseWindowOwner(HwndSource hwndSource)
        {
            if (hwndSource != null)
                OwnerHandle = hwndSource.Handle;
        }

        /// <summary>
        /// 基于窗口句柄的初始化
        /// </summary>
        /// <param name="owner"></param>
        public BaseWindowOwner(IntPtr owner)
        {
            OwnerHandle = owner;
        }

        /// <summary>
        /// 基于窗口的初始化
        /// </summary>
        /// <param name="owner"></param>
        public BaseWindowOwner(Window owner)
        {
            OwnerWindow = owner;
        }


        /// <summary>
        /// 拥有者窗口的句柄
        /// </summary>
        [JsonIgnore]
        public IntPtr OwnerHandle { get; set; }

        /// <summary>
        /// 拥有者窗口
        /// </summary>
        [JsonIgnore]
        public Window OwnerWindow { get; set; }

        /// <summary>
        /// 返回窗口句柄
        /// </summary>
        /// <returns></returns>
        public IntPtr GetHandle()
        {
            // The Window is consulted only while no handle is stored. If its native window does
            // not exist yet, WindowInteropHelper reports zero, so the result stays zero and the
            // lookup is tried again on the next call.
            if (OwnerHandle == IntPtr.Zero && OwnerWindow != null)
            {
                var helper = new WindowInteropHelper(OwnerWindow);

                OwnerHandle = helper.Handle;
            }

            return OwnerHandle;
        }

        /// <summary>
        /// 设置到另一个实例
        /// </summary>
        /// <param name="other"></param>
        public void SetToOther(IWindowOwnerService other)
        {
            if (other == null)
                return;

            // Both values are copied as they stand, without calling GetHandle first, so a handle
            // not yet derived is passed on as zero alongside the window.
            other.OwnerHandle = OwnerHandle;
            other.OwnerWindow = OwnerWindow;
        }

        /// <summary>
        /// 根据窗体寻找窗体的拥有者
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static BaseWindowOwner FindOwner(Window window)
        {
            if (window == null)
                return null;

            // A WPF owner is preferred; otherwise the native owner handle is used, which can be
            // zero and then gives an instance with no owner information at all.
            if (window.Owner != null)
                return new BaseWindowOwner(window.Owner);

            var helper = new WindowInteropHelper(window);

            return new BaseWindowOwner(helper.Owner);
        }

        /// <summary>
        /// 定义从 IntPtr 类型到 BaseWindowOwner 类型的显式转换
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        public static explicit operator BaseWindowOwner(IntPtr hwnd)
        {
            return new BaseWindowOwner(hwnd);
        }

        /// <summary>
        /// 定义从 BaseWindowOwner 类型到 IntPtr 类型的显式转换
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public static explicit operator IntPtr(BaseWindowOwner owner)
        {
            // A null instance converts to a zero handle instead of throwing; otherwise the value
            // comes from GetHandle, so an instance holding only a Window yields its derived
            // handle.
            if (owner == null)
                return IntPtr.Zero;

            return owner.GetHandle();
        }
    }
}
