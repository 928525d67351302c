/*
 * Frame that hides its built-in navigation UI as soon as it is constructed.
 */
namespace PeltaLin.UIKit.Controls
{
    #region Namespaces

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    #endregion

    /// <summary>
    /// Frame扩展类
    /// </summary>
    public class FrameEx : Frame
    {
        /// <summary>
        /// 强制构造方法
        /// </summary>
        public FrameEx()
        {
            NavigationUIVisibility = NavigationUIVisibility.Hidden;
        }
    }
}
