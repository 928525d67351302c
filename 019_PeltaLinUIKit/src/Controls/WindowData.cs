using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    #region Defines

    /// <summary>
    /// 附加数据和Owner的Window对应类
    /// </summary>
    /// <typeparam name="TData"></typeparam>
    public class WindowData<TData>
    {
        /// <summary>
        /// 附加数据
        /// </summary>
        public TData Data { get; set; }

        /// <summary>
        /// 使用该实例的Window的Owner
        /// </summary>
        public BaseWindowOwner Owner { get; set; }
    }
    #endregion
}
