/*
 * Declares several request events, each a BaseEvent paired with its own argument class. Most
 * argument classes carry no data, so raising the event is itself the message. The industry-version
 * and partial-refund arguments derive from BaseWindowOwner, and the revolving-amount arguments
 * hold a nullable amount. Only RequestPartialRefundEvent exposes a static shared instance.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// No static instance is declared for this event, so code that raises it and code that
    /// subscribes to it must already share a reference to the same object.
    /// </summary>
    public class RequestOpenCashierHangOverDialogEvent : BaseEvent<RequestOpenCashierHangOverDialogEventArgs>
    {

    }

    public class RequestOpenCashierHangOverDialogEventArgs
    {
    }

    /// <summary>
    /// 请求打开系统日志对话框事件
    /// </summary>
    public class RequestOpenSystemLogDialogEvent : BaseEvent<RequestOpenSystemLogDialogEventArgs>
    {
    }

    /// <summary>
    /// 打开系统日志对话框的 EventArgs
    /// </summary>
    public class RequestOpenSystemLogDialogEventArgs
    {
    }

    /// <summary>
    /// 请求添加后台快捷访问事件
    /// </summary>
    public class RequestAddBackOfficeShortcutEvent : BaseEvent<RequestAddBackOfficeShortcutEventArgs>
    {
    }

    /// <summary>
    /// 添加后台快捷访问的 EventArgs
    /// </summary>
    public class RequestAddBackOfficeShortcutEventArgs
    {
    }

    /// <summary>
    /// 请求切换行业版本事件
    /// </summary>
    public class RequestSelectIndustryVersionEvent : BaseEvent<RequestSelectIndustryVersionEventArgs>
    {
    }

    /// <summary>
    /// 切换行业版本弹窗的EventArgs
    /// </summary>
    public class RequestSelectIndustryVersionEventArgs : BaseWindowOwner
    {

    }

    public class RequestGetRevolvingAmountEvent : BaseEvent<RequestGetRevolvingAmountEventArgs>
    {

    }

    public class RequestGetRevolvingAmountEventArgs
    {
        /// <summary>
        /// Nullable, so that "no amount set" stays distinct from an amount of zero.
        /// </summary>
        public decimal? RevolvingAmount { get; set; }
    }

    /// <summary>
    /// 请求退单事件
    /// </summary>
    public class RequestPartialRefundEvent : BaseEvent<RequestPartialRefundEventArgs>
    {
        public static readonly RequestPartialRefundEvent Current = new RequestPartialRefundEvent();
    }

    public class RequestPartialRefundEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 入口
        /// </summary>
        public PaymentEntrance Entrance { get; set; }

        public PeltaLin.Domain.Objects.PaymentCaculateContext Context { get; set; }

        public RequestPartialRefundEventArgs(PeltaLin.Domain.Objects.PaymentCaculateContext context)
        {
            this.Context = context;
            // Every constructed instance starts with the PartialPay entrance, and the public
            // setter still lets a caller change it afterwards.
            this.Entrance = PaymentEntrance.PartialPay;
        }
    }
}
