using System;
using System.ComponentModel;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 单个退款
    /// </summary>
    public interface ISingleRefund : INotifyPropertyChanged
    {
        /// <summary>
        /// 退款方式
        /// </summary>
        RefundViewModel RefundViewModel { get; }

        //退款事件部分

        /// <summary>
        /// 退款开始
        /// </summary>
        event EventHandler RefundStarted;

        /// <summary>
        /// 退款完成
        /// </summary>
        event EventHandler<RefundCompletedEventArgs> RefundCompleted;

        // 各类退款功能封装，方便对IPaymentType的调用

        /// <summary>
        /// 是否退款成功
        /// </summary>
        bool IsRefundSuccessful { get; }

        /// <summary>
        /// 退款是否超时
        /// </summary>
        bool IsRefundTimeout { get; }

        /// <summary>
        /// 是否正在退款
        /// </summary>
        bool IsRefunding { get; }

        /// <summary>
        /// 退款信息
        /// </summary>
        string RefundMessage { get; }

        /// <summary>
        /// 退款
        /// </summary>
        bool Refund();
    }
}
