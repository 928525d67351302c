using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch
{
     /// <summary>
    /// 积分奖励类型
    /// </summary>
    internal enum POINTREWARDTYPEENUM
    {
        /// <summary>
        /// 不奖励积分
        /// </summary>
        NONE=0,
        /// <summary>
        /// 两位数充值额配置
        /// </summary>
        SETPOINTCARD = 1,
        /// <summary>
        /// 按充值金额百分比配置
        /// </summary>
        INTEGRALTYPE = 2,
        /// <summary>
        /// 按点卡商品表里商品配置
        /// </summary>
        ACCORDINGPRODUCT = 3
    }
}
