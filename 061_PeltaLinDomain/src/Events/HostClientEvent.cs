using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 主客机连接状态发生改变时触发该事件
    /// </summary>
    public class HostClientEvent : BaseEvent<HostClientEventArgs>
    {
    }

    /// <summary>
    /// 主客机连接状态发生改变事件参数
    /// </summary>
    public partial class HostClientEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        /// <remarks>
        ///     默认 -- 0
        ///     系统参数变更 -- 1
        ///     桌子状态变更 -- 2
        ///     挂单 -- 3 
        ///     打印 -- 4
        ///     退出 -- 5
        /// </remarks>
        public HostClientEventAtionType AtionType { get; set; }

        /// <summary>
        /// Coupons of a payment-page refund (PaymentRefundCoupon): those cancelled (third-party and
        /// promotion coupons), the promotion coupons still used, and whether the cancel succeeded.
        /// </summary>
        public IEnumerable<ThirdCouponInfo> CancelThirdCouponInfos { get; set; }

        public IEnumerable<PendingOrderPromotionCouponCost> CancelPromotionCoupons { get; set; }

        public IEnumerable<PendingOrderPromotionCouponCost> PromotionCoupons { get; set; }

        public bool IsCancelCouponSuccessful { get; set; }

        /// <summary>
        /// 需要远程打印的数据
        /// </summary>
        public HostPrintData PrintData { get; set; }

        /// <summary>
        /// 接收到的挂单数据
        /// </summary>
        public PaymentSnapshot Snapshot { get; set; }

        /// <summary>
        /// 在被远程移除消息中显示的提示。如为空，则消息框不显示
        /// </summary>
        public string PendingOrderDataChangeMessage { get; set; }

        /// <summary>
        /// 挂单数据更改时的类型
        /// </summary>
        public PendingOrderDataChangedType DataChangedType { get; set; }
        /// <summary>
        /// 支付方式唯一标识 0：取商户首选支付方式配置 1：QQcash
        /// </summary>
        public long  RefundDepositUid { get; set; }

        /// <summary>
        /// 通讯方式
        /// </summary>
        public string  ConnMode { get; set; }
    }

    /// <summary>
    /// 主客机打印数据
    /// </summary>
    public class HostPrintData
    {
        /// <summary>
        /// 打印数据
        /// </summary>
        public ClientPrintData Data { get; set; }
    }
}
