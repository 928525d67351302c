using PeltaLin.Domain.Objects;
using System;
using System.ComponentModel;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 单个支付
    /// </summary>
    public interface ISinglePayment : INotifyPropertyChanged
    {
        /// <summary>
        /// 是否已退出交易
        /// </summary>
        bool HasExitedTransaction { get; set; }

        /// <summary>
        /// 支付效果相关属性
        /// </summary>
        PaymentViewModel PaymentViewModel { get; }

        /// <summary>
        /// 支付状态
        /// </summary>
        PayStatus PayStatus { get; }

        /// <summary>
        /// 当前支付操作
        /// </summary>
        PaymentOperation CurrentPaymentOperation { get; }

        /// <summary>
        /// 支付操作是否成功
        /// </summary>
        bool IsPaymentOperationSuccessful { get; }

        // 支付事件部分

        /// <summary>
        /// 支付方式重试支付开始
        /// </summary>
        event EventHandler RepayStarted;

        /// <summary>
        /// 支付结果收到
        /// </summary>
        event EventHandler PayResultReceived;

        /// <summary>
        /// 开始支付
        /// </summary>
        event EventHandler PayStarted;

        /// <summary>
        /// 支付操作完成
        /// </summary>
        event EventHandler<PaymentOperationCompletedEventArgs> PaymentOperationCompleted;

        // 各类支付功能封装，方便对IPaymentType的调用

        /// <summary>
        /// 是否正在支付
        /// </summary>
        bool IsPaying { get; }

        /// <summary>
        /// 异步支付
        /// </summary>
        void PayAsync();

        /// <summary>
        /// 是否支持批量退款
        /// </summary>
        bool IsSupportBatchRefund { get; }

        /// <summary>
        /// （成批次退款
        /// </summary>
        bool BatchRefund();

        /// <summary>
        /// 是否正在退款
        /// </summary>
        bool IsRefunding { get; }

        /// <summary>
        /// 退款
        /// </summary>
        bool Refund();

        /// <summary>
        /// 是否正在取消
        /// </summary>
        bool IsCanceling { get; }

        /// <summary>
        /// 取消支付
        /// </summary>
        /// <returns></returns>
        bool CancelPayment();

        /// <summary>
        /// 是否正在查询支付结果
        /// </summary>
        bool IsQueryingPayResult { get; }

        /// <summary>
        /// 异步查询支付结果
        /// </summary>
        /// <param name="resultCallback"></param>
        void QueryPayResultAsync(Action<bool?, string> resultCallback = null);

        /// <summary>
        /// 是否正在重新支付
        /// </summary>
        bool IsRepaying { get; }

        /// <summary>
        /// 重新支付
        /// </summary>
        void RepayAsync();
        
        /// <summary>
        /// 是否正在手动完成付款
        /// </summary>
        bool IsCompletingPaymentManually { get; }

        /// <summary>
        /// 手动完成付款
        /// </summary>
        /// <param name="transactionNo">第三方交易号</param>
        /// <param name="checkPermissions">是否检验权限</param>
        void CompletePaymentManuallyAsync(string transactionNo, bool checkPermissions, Action<bool?, string> onCompleted = null);
    }
}
