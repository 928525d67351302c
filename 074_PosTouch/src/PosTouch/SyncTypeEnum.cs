using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch
{
    /// <summary>
    /// 这是用于控制进销存出入库的主要入口
    /// </summary>
    internal enum SyncTypeEnum
    {
        /// <summary>
        /// 商品进货
        /// </summary>
        商品进货= 12,
        /// <summary>
        /// 供应链进货单
        /// </summary>
        供应链进货单=25,
        /// <summary>
        /// 商品出货
        /// </summary>
        商品出货= 13,
        /// <summary>
        /// 商品采购退回
        /// </summary>
        商品采购退回= 14,

        /// <summary>
        /// NewSync
        /// </summary>
        NewSync= 140,

        /// <summary>
        /// 商盟任务
        /// </summary>
        商盟任务= 150,

        /// <summary>
        /// 订货请求状态
        /// </summary>
        订货请求状态= 160,

        /// <summary>
        /// 调拨退货出库单
        /// </summary>
        调拨退货出库单= 16,

        /// <summary>
        /// 拒绝调货退货通知
        /// </summary>
        拒绝调货退货通知= -1000
    }
}
