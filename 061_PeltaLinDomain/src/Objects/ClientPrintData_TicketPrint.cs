/*
 * Describes a cashier receipt print job through settable properties, and GetPrintTypeInfo returns
 * a fixed type label. TicketAdditionalInfo holds four optional text fragments about coupon,
 * prepaid card, pass product and stored-value card use. Its GetAdditionalInfo joins those
 * fragments into one string for printing.
 */
namespace PeltaLin.Domain.Objects
{
    using System.Collections.Generic;

    /// <summary>
    /// IsGetDiscountTypeFlag starts true. Every other bool starts false, and the nullable and
    /// reference properties start null until a caller sets them.
    /// </summary>
    public class ClientPrintData_TicketPrint : IClientPrintData
    {
        public string GetPrintTypeInfo()
        {
            return "收银小票";
        }
        public Ticket Ticket { get; set; }

        public List<TicketItem> Items { get; set; }

        public List<TicketPayment> TicketPayments { get; set; }

        public string WechatIdentify { get; set; }

        /// <summary>
        /// Nullable int, so no flag value is distinct from any number.
        /// </summary>
        public int? Flag { get; set; }

        public string LineUp { get; set; }

        public string DeliveryType { get; set; }

        public SocketOrder SocketOrder { get; set; }

        public TicketAddRequestModel TicketDetailInfo { get; set; }

        /// <summary>
        /// Nullable, so a job without a socket order total can leave it unset.
        /// </summary>
        public decimal? SocketOrderTotalAmount { get; set; }

        /// <summary>
        /// 打印小票title为Invoice时打印发票
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 自定义打印小票尾
        /// </summary>
        public string CustomerizeTitleTail { get; set; }

        /// <summary>
        /// 自定义二维码链接
        /// </summary>
        public string commentUrl { get; set; }

        /// <summary>
        /// 是否是开钱箱
        /// </summary>
        public bool IsOpenBox { get; set; }

        /// <summary>
        /// 明细票折扣算优惠
        /// </summary>
        public bool IsGetDiscountTypeFlag { get; set; } = true;

        /// <summary>
        /// 消费产生的附加条件
        /// </summary>
        public TicketAdditionalInfo AdditionalInfo { get; set; }

        /// <summary>
        /// 打印次数
        /// </summary>
        public int PrintNum { get; set; }

        /// <summary>
        /// 是否打印电子发票二维码（空时按云端设置）
        /// </summary>
        public bool? IsInvoicePrinter { get; set; }

        /// <summary>
        /// 外卖单是否打印电子发票二维码（空时按云端设置）
        /// </summary>
        public bool? IsInvoicePrinterWaiMai { get; set; }
    }

    /// <summary>
    /// 小票附加信息（促销券，充值卡消费，计次商品消费等）
    /// </summary>
    public class TicketAdditionalInfo
    {
        /// <summary>
        /// 优惠券
        /// </summary>
        public string ConsumePromotionCoupon { get; set; }

        /// <summary>
        /// 充值卡
        /// </summary>
        public string ConsumePrepaidCardCosts { get; set; }

        /// <summary>
        /// 计次商品
        /// </summary>
        public string ConsumePassProduct { get; set; }

        /// <summary>
        /// 储值卡
        /// </summary>
        public string ConsumeShoppingCard { get; set; }

        /// <summary>
        /// Concatenates the four fields in declaration order with no separator. C# string
        /// concatenation treats a null operand as empty, so coupon "A" with the rest null gives
        /// "A". All four null gives an empty string, never null.
        /// </summary>
        public string GetAdditionalInfo()
        {
            return ConsumePromotionCoupon + ConsumePrepaidCardCosts + ConsumePassProduct + ConsumeShoppingCard;
        }

    }
}
