using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace PosTouch
{
    /// <summary>
    /// 连接网络状态
    /// </summary>
    public enum NetworkEnum
    {
        /// <summary>
        /// 无法连接到网络
        /// </summary>
        NONE = 0,
        /// <summary>
        /// 局域网
        /// </summary>
        LAN = 1,
        /// <summary>
        /// 广域网
        /// </summary>
        WAN = 2
    }
}
