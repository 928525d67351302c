using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 批量退款接口
    /// </summary>
    public interface IMultiRefund : IDisposable
    {
        /// <summary>
        /// 当前退款方式
        /// </summary>
        ISingleRefund CurrentRefundMethod { get; }

        /// <summary>
        /// 当前退款方式发生变化
        /// </summary>
        event EventHandler<CurrentRefundMethodChangedEventArgs> CurrentRefundMethodChanged;

        /// <summary>
        /// 原始退款方式发生变化
        /// </summary>
        event EventHandler RefundMethodsChanged;

        /// <summary>
        /// 记录本次退款货币金额的退款方式列表(这些退款方式都来自于"退款方式列表")
        /// </summary>
        ReadOnlyObservableCollection<ISingleRefund> OriginalRefundMethods { get; }

        /// <summary>
        /// 退款方式列表
        /// </summary>
        ReadOnlyObservableCollection<ISingleRefund> RefundMethods { get; }

        /// <summary>
        /// 替代退款方式列表
        /// </summary>
        IEnumerable<RefundViewModel> AlternativeRefundMethods { get; }

        /// <summary>
        /// 退款完成
        /// </summary>
        event EventHandler<RefundCompletedEventArgs> RefundCompleted;

        /// <summary>
        /// 开始退款
        /// </summary>
        void StartRefund();
    }
}
