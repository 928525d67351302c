/*
 * Declares how an order being paid or refunded talks to the payment plugins. IOrderInfo exposes
 * the order's uid, type, GetOrderSN, customer, guiders and amounts, and it can change the customer
 * or confirm the order. IPaymentPayCaculateContext and IPaymentRefundCaculateContext extend it
 * with amount setters and callbacks for choosing, changing, removing and clearing payments.
 * IPaymentCaculateContext2 adds change and requested amounts along with completion hooks.
 * IOrderPartial carries extra scene data, and IPaymentMessageExecutor handles untyped messages
 * keyed by PaymentMessageType.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// This context does not derive from IOrderInfo but repeats OrderUId, OrderType, BusinessType,
    /// ExtraData, GetOrderSN and Customer itself. A class implementing both interfaces can satisfy
    /// each pair with one public member of the same signature.
    /// </summary>
    public interface IPaymentCaculateContext : IRemarkWriteable
    {
        long OrderUId { get; }
        int OrderType { get; }
        PaymentRefundMode PaymentRefundMode { get; }
        /// <summary>
        /// 获取当前订单的会员。为空表示当前没有会员，不会是匿名会员，也不会是无效会员。
        /// </summary>
        Customer Customer { get; }
        decimal ChangeAmount { get; set; }

        string BusinessType { get; }
        string ExtraData { get; }
        string body { get; }
        IEnumerable<PaymentProduct> ProductsForPaymentPlatform { get; }
        IEnumerable<PromotionComboGroupInfo> PackageForPaymentPlatform { get; }
        void AppendPaymentRemarkToTicket(string remark);
        string GetOrderSN();

    }

    public interface IOrderInfo : IRemarkWriteable
    {
        long OrderUId { get; }
        int OrderType { get; }
        string BusinessType { get; }
        string ExtraData { get; }
        string GetOrderSN();

        /// <summary>
        /// 获取当前处理订单关联的会员。
        /// 可能为空，可能为匿名，不会是会员的堂会员。
        /// </summary>
        Customer Customer { get; }
        IEnumerable<SaleGuider> SaleGuiders { get; }

        /// <summary>
        /// 启动订单流程之前，系统所需的数据初始化
        /// 注：1.8.8025之前：必须由组合支付中的反结账模块在启动反结账流程之前调用
        /// </summary>
        /// <returns></returns>
        bool InitOrderInfo(out string msg);

        decimal GetOriginalAmount();
        decimal GetOrderAmount();
        bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg);
        /// <summary>
        /// Adds the IPayment involved to ChangeCustomer's parameters and keeps the needRunPromotion
        /// flag.
        /// </summary>
        bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg);

        /// <summary>
        /// 结单
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool OrderConfirmation(out string msg);

        /// <summary>
        /// 附加的场景信息。
        /// 
        /// 1.8.8025 新增。
        /// (GetTicketInfo,GetBizInfo)
        /// </summary>
        IEnumerable<IOrderPartial> OrderPartials { get; }
    }

    public interface IOrderPartial
    {
        OrderPartialType InfoType { get; set; }        
        /// <summary>
        /// InfoType is the only member that says what this object holds, so a consumer has to check
        /// it before casting.
        /// </summary>
        object GetOrderPartailInfo();
    }

    /// <summary>
    /// Listing IRemarkWriteable again here has no effect, because IOrderInfo already brings it.
    /// </summary>
    public interface IPaymentCaculateContext2 : IOrderInfo, IRemarkWriteable
    {
        /// <summary>
        /// 退还给用户的找零金额。（正数）
        /// </summary>
        decimal ChangeAmount { get; set; }
        decimal RequestPayAmount { get; set; }

        void AppendPaymentRemarkToTicket(string remark);

        bool OnCompletedBefore(out string msg);
        bool OnCompleted(out string msg);

    }

    public interface IPaymentRefundCaculateContext : IOrderInfo, IRemarkWriteable
    {
        /// <summary>
        /// RefundAmount has only a getter. The requested amount goes in through
        /// SetRequestRefundAmount.
        /// </summary>
        PaymentRefundMode PaymentRefundMode { get; }

        /// <summary>
        /// 将用户的选择，包括金额、备注，回告控制器。
        /// </summary>
        /// <param name="refundAmount"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SetRequestRefundAmount(decimal refundAmount, out string msg);

        /// <summary>
        /// 由支付插件提供，以便控制器计算是否为该订单，该方式创建退款。
        /// </summary>
        /// <returns></returns>
        IEnumerable<OrderPayment> GetOrderPayments();

        /// <summary>
        /// 由于在一些业务场景中，存在两种支付方式的关联性。（例如会员卡 + 相同卡的积分兑换）
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        bool FilterRefundPaymentByOrderRule(IPayment payment);

        IEnumerable<OrderDiscountDetail> GetOrderDiscountDetails();

        decimal RefundAmount { get; }
        
        /// <summary>
        /// These four callbacks mirror the pay side's OnPaymentSelected, OnSelectedPaymentsChanged,
        /// OnRemovePayment and OnClearPayments, with the same bool-and-msg shape.
        /// </summary>
        bool OnRefundPaymentSelected(IPayment payment, out string msg);
        bool OnSelectedRefundPaymentsChanged(IPayment payment, out string msg);
        bool OnRemoveRefundPayment(IPayment payment, out string msg);
        bool OnClearRefundPayments(out string msg);

        decimal GetRefundedAmount(IPayment payment);

        bool OnCompletedBefore(out string msg);
        bool OnCompleted(out string msg);

    }
    public interface IPaymentPayCaculateContext : IOrderInfo, IRemarkWriteable
    {
        /// <summary>
        /// PayableAmount has only a getter, and a new amount goes in through SetPayableAmount.
        /// </summary>
        decimal PayableAmount { get; }
        IEnumerable<PaymentProduct> ProductsForPaymentPlatform { get; }
        IEnumerable<PromotionComboGroupInfo> PackageForPaymentPlatform { get; }

        /// <summary>
        /// 由于在一些业务场景中，存在两种支付方式的关联性。（例如会员卡 + 相同卡的积分兑换）
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        bool FilterPaymentByOrderRule(IPayment payment);

        /// <summary>
        /// 将用户的选择，包括金额、备注，回告控制器。
        /// </summary>
        /// <param name="payableAmount"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SetPayableAmount(decimal payableAmount, out string msg);

        bool OnPaymentSelected(IPayment payment, out string msg);
        bool OnSelectedPaymentsChanged(IPayment payment, out string msg);
        bool OnRemovePayment(IPayment payment, out string msg);
        bool OnClearPayments(out string msg);

    }

    public interface IPaymentMessageExecutor
    {
        /// <summary>
        /// Both the data and the result are typed as object, so the sender and the executor must
        /// agree, for each PaymentMessageType, on what each one holds.
        /// </summary>
        object Execute(PaymentMessageType messageType, object data);
    }
}
