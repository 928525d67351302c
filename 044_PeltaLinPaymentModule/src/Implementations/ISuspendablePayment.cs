using System;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 可暂停支付
    /// </summary>
    interface ISuspendablePayment 
    {
        /// <summary>
        /// 是否支持
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// 是否已暂停
        /// </summary>
        bool IsSuspended { get; }

        /// <summary>
        /// 暂停是否为中断（取消）
        /// </summary>
        bool? IsExited { get; }

        /// <summary>
        /// 是否正在暂停
        /// </summary>
        bool IsSuspending { get; }

        /// <summary>
        /// 暂停支付
        /// </summary>
        /// <returns></returns>
        bool SuspendPay();

        /// <summary>
        /// 恢复支付(恢复支付之前，需要先暂停支付)
        /// </summary>
        /// <returns></returns>
        bool ResumePay();

        /// <summary>
        /// 退出支付流程
        /// </summary>
        /// <returns></returns>
        bool ExitPay();

        /// <summary>
        /// 重置
        /// </summary>
        void Reset();

        /// <summary>
        /// 恢复支付完成后调用
        /// </summary>
        event EventHandler OnPayResumed;
    }
}
