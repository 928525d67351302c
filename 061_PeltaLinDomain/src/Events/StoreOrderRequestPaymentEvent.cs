/*
 * Declares the store-order payment request event. Its arguments hold a payment calculation context
 * under two typed views, the payment entry point and an optional simple-page flag; only the
 * constructors set these. They also carry settable options for the payment window, a preset
 * payment code or fast scan code, a cost counter and a recharge callback, plus a success flag.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;

namespace PeltaLin.Domain.Events
{
    public class StoreOrderRequestPaymentEvent : BaseEvent<StoreOrderRequestPaymentArgs>
    {
    }

    public class StoreOrderRequestPaymentArgs : BaseWindowOwner
    {
        /// <summary>
        /// Rejects a null context with ArgumentNullException. Context is filled only if the object
        /// is also a PaymentCaculateContext; otherwise it stays null and only RefundContext is
        /// usable. UseSimplePaymentPage stays false here.
        /// </summary>
        public StoreOrderRequestPaymentArgs(IPaymentRefundCaculateContext context, PaymentEntrance entrance)
        {
            if (context == null) { throw new ArgumentNullException(nameof(context)); }

            this.RefundContext = context;
            this.Context = context as PaymentCaculateContext;
            this.Entrance = entrance;

        }

        /// <summary>
        /// No null check: a null context leaves both Context and RefundContext null. RefundContext
        /// is null when the context does not implement IPaymentRefundCaculateContext. useSimple
        /// defaults to false.
        /// </summary>
        public StoreOrderRequestPaymentArgs(PaymentCaculateContext context, PaymentEntrance entrance, bool useSimple = false)
        {
            this.Context = context;
            this.RefundContext = context as IPaymentRefundCaculateContext;
            this.Entrance = entrance;
            this.UseSimplePaymentPage = useSimple;
        }

        /// <summary>
        /// Private setters mean both views are fixed by the constructor and cannot be swapped
        /// later.
        /// </summary>
        public IPaymentRefundCaculateContext RefundContext { get; private set; }
        public PaymentCaculateContext Context { get; private set; }

        public PaymentEntrance Entrance { get; private set; }

        /// <summary>
        /// 是否使用简单的支付弹窗
        /// </summary>
        public bool UseSimplePaymentPage { get; private set; }

        /// <summary>
        /// 快速支付玛，新加属性
        /// </summary>
        public string FastScanCode { get; set; }
        /// <summary>
        /// 请求支付页面类型
        /// </summary>
        public PaymentWindowTypes PaymentWindowType { get; set; }
        /// <summary>
        /// 请求支付方式
        /// </summary>
        public int? PaymentCode { get; set; }
        /// <summary>
        /// 支持是否成功
        /// </summary>
        public bool IsSuccessed { get; set; }

        /// <summary>
        /// 计算成本，平摊成本
        /// </summary>
        public DataReportCostCounter DataReportCostCounter { get; set; }

        /// <summary>
        /// 去充值界面
        /// </summary>
        public Func<Customer, Customer> GotoCustomerRecharge { get; set; }
        
        /// <summary>
        /// 指定要进行支付、找零计算界面的布局容器（兼容折扣乘方参数）
        /// </summary>
        public FrameworkElement PaymentMethodsPanel { get; set; }
    }
}
