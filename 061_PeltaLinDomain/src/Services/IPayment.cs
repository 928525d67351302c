using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 支付项接口
    /// </summary>
    public interface IPayment: IEqualityComparer<IPayment>, IEquatable<IPayment>
    {
        /// <summary>
        /// 支付项名称
        /// </summary>
        string PaymentName
        {
            get;
        }

        /// <summary>
        /// 支付金额
        /// </summary>
        decimal PayAmount
        {
            get; 
        }

        /// <summary>
        /// 支付金额
        /// </summary>
        decimal PayAmountWithAdditionalAmountOrDiscount
        {
            // Unlike PayAmount, this amount includes any additional-rate surcharge or discount
            // tied to the payment method.
            get;
        }

        /// <summary>
        /// 抵扣的金额
        /// </summary>
        decimal PaymentDiscountAmount
        {
            get;

        }

        /// <summary>
        /// These three values are set together when a payment-method promotion applies, and they
        /// are null when none applies.
        /// </summary>
        decimal? AdditionalRatePrice
        {
            get;
            set;
        }
        long? AdditionalPromotionRuleUid
        {
            get;
            set;
        }

        long? AdditionalPromotionRuleUserId
        {
            get;
            set;
        }

        /// <summary>
        /// How the surcharge is booked (1: as the surcharge promotion rule); PaymentServices copies it from the config.
        /// </summary>
        int? SurchargeDiscountType
        {
            get;
            set;
        }

        /// <summary>
        /// 支付项状态
        /// </summary>
        PayStatus PayStatus
        {
            get;
        }

        /// <summary>
        /// 构建支付项时使用
        /// </summary>
        PaymentConfig PaymentConfig
        {
            get;
        }

        /// <summary>
        /// 计算优先级
        /// </summary>
        int CaculatePriority
        {
            // Payments are calculated in CaculatePriority order; ShowSortNumber only affects
            // display order, so changing one does not change the other.
            get;
        }

        /// <summary>
        /// 前端显示排序优先级号码
        /// </summary>
        float ShowSortNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 启用 或者 停用
        /// </summary>
        bool Enable
        {
            get;
            set;
        }

        PayMethodType PayMethodType
        {
            get;
            set;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        IPaymentCaculateContext CurrentContext
        {
            get;
            set;
        }

        /// <summary>
        /// 补充金额
        /// 
        /// 例如优惠后，计算出正好是0.02块，然后没有1分硬币,现金则补1分钱
        /// </summary>
        decimal BookAmount
        {
            get;
            set;
        }

        int GetPaymentCode();
        /// <summary>
        /// 前置条件，子类加载时判断是否满足条件
        /// </summary>
        /// <returns></returns>
        bool Premise(out string msg);

        /// <summary>
        /// InitTicketPaymentId starts a new payment; InitWithTicketPayment restores one from an
        /// existing ticket record.
        /// </summary>
        void InitTicketPaymentId();

        void InitWithTicketPayment(TicketPayment ticketPayment);

        /// <summary>
        /// 计算支付额
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns></returns>
        bool Caculate(PaymentCaculateContext context, out string msg);

        /// <summary>
        /// 计算退款支付
        /// </summary>
        /// <param name="context"></param>
        /// <param name="requestRefundAmount"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CaculateForRefund(IPaymentRefundCaculateContext context, decimal? requestRefundAmount, out string msg);

        /// <summary>
        /// One payment item may produce several ticket payment rows.
        /// </summary>
        IEnumerable<TicketPayment> BuildTicketPayments();
    }
}
