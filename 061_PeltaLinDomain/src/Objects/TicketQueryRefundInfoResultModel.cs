/*
 * Newtonsoft-mapped shape of a refund-info query result for one sold ticket. It carries the
 * ticket's UID, a whole-refund flag, a list of ticket UIDs, and flat lists of tickets, items,
 * package items, payments, discount details, remarks, meal fees and relation rows. Each property
 * binds to a camelCase JSON name through JsonProperty. Rows are not nested under their ticket;
 * each carries its own ticketUid or item ID, and the relation models add sellTicket fields linking
 * back to the sold ticket.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Keys missing from the JSON keep their CLR defaults: null for each list and nullable value, 0
    /// for SellTicketUid and false for IsWholeRefund. A missing list is therefore null, not empty.
    /// </summary>
    [Serializable]
    public class TicketQueryRefundInfoResultModel
    {
        /// <summary>
        /// Declared int? here and in both relation models, but long? in
        /// TicketQueryRefundPaymentModel. A userId above Int32.MaxValue makes Newtonsoft throw for
        /// the int? fields.
        /// </summary>
        [JsonProperty("userId")]
        public int? UserId { get; set; }
        /// <summary>
        /// SellTicketUid and IsWholeRefund are non-nullable, so an explicit JSON null for either
        /// makes deserialization throw, while a missing key leaves 0 or false.
        /// </summary>
        [JsonProperty("sellTicketUid")]
        public long SellTicketUid { get; set; }
        [JsonProperty("isWholeRefund")]
        public bool IsWholeRefund { get; set; }
        [JsonProperty("refundTicketUidList")]
        public List<long> RefundTicketUidList { get; set; }
        /// <summary>
        /// Tickets, items, package items, discounts and remarks reuse the TicketQuerySearch models.
        /// Payments, item discounts, meal fees and relations use the Refund models declared below.
        /// </summary>
        [JsonProperty("ticketList")]
        public List<TicketQuerySearchTicketModel> TicketList { get; set; }
        [JsonProperty("ticketItemList")]
        public List<TicketQuerySearchTicketItemModel> TicketItemList { get; set; }
        [JsonProperty("ticketPackageItemList")]
        public List<TicketQuerySearchTicketPackageItemModel> TicketPackageItemList { get; set; }
        [JsonProperty("ticketPaymentList")]
        public List<TicketQueryRefundPaymentModel> TicketPaymentList { get; set; }
        [JsonProperty("ticketDiscountDetailList")]
        public List<TicketQuerySearchDiscountDetailModel> TicketDiscountDetailList { get; set; }
        [JsonProperty("ticketItemProductDiscountDetailList")]
        public List<TicketQueryRefundItemDiscountDetailModel> TicketItemProductDiscountDetailList { get; set; }
        [JsonProperty("ticketRemarkList")]
        public List<TicketQuerySearchTicketRemarkModel> TicketRemarkList { get; set; }
        [JsonProperty("ticketItemRemarkList")]
        public List<TicketQuerySearchTicketItemRemarkModel> TicketItemRemarkList { get; set; }
        [JsonProperty("ticketMealFeeList")]
        public List<TicketQueryRefundMealFeeModel> TicketMealFeeList { get; set; }
        [JsonProperty("ticketItemRelationList")]
        public List<TicketQueryRefundItemRelationModel> TicketItemRelationList { get; set; }
        [JsonProperty("ticketPackageItemSellReturnRelList")]
        public List<TicketQueryRefundPackageItemRelationModel> TicketPackageItemSellReturnRelList { get; set; }
    }

    /// <summary>
    /// 购物券支付方式实体类
    /// </summary>
    [Serializable]
    public class TicketQueryRefundPaymentModel
    {
        /// <summary>
        /// 操作人UId
        /// </summary>
        [JsonProperty("userId")]
        public long? UserId { get; set; }
        /// <summary>
        /// 所属销售单UId
        /// </summary>
        [JsonProperty("ticketUid")]
        public long? TicketUid { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        [JsonProperty("payMethod")]
        public int? PayMethodCode { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        [JsonProperty("amount")]
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// 销售单消费明细退单折扣明细
    /// </summary>
    [Serializable]
    public class TicketQueryRefundItemDiscountDetailModel : TicketItemDiscountDetail
    {
        /// <summary>
        /// 商品明细UID
        /// </summary>
        [JsonProperty("ticketItemId")]
        public long? TicketItemId { get; set; }
    }

    /// <summary>
    /// 销售单服务费实体类
    /// </summary>
    [Serializable]
    public class TicketQueryRefundMealFeeModel
    {
        /// <summary>
        /// 所属销售单UId
        /// </summary>
        [JsonProperty("ticketUid")]
        public long? TicketUid { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        [JsonProperty("mealfee")]
        public decimal? MealFee { get; set; }
        /// <summary>
        /// 使用数量
        /// </summary>
        [JsonProperty("quantity")]
        public decimal? Quantity { get; set; }
        /// <summary>
        /// 合计服务费（出销售单的时候存储，按照 服务费 * 数量，之后不再改动）
        /// </summary>
        [JsonProperty("totalMealFee")]
        public decimal? TotalMealFee { get; set; }
    }

    /// <summary>
    /// 销售单商品明细换货关系实体类
    /// </summary>
    [Serializable]
    public class TicketQueryRefundItemRelationModel
    {
        /// <summary>
        /// 退货人UId
        /// </summary>
        [JsonProperty("userId")]
        public int? UserId { get; set; }
        /// <summary>
         /// 所属销售单UId
         /// </summary>
        [JsonProperty("ticketUid")]
        public long TicketUid { get; set; }
        /// <summary>
        /// 退单单明细UID
        /// </summary>
        [JsonProperty("ticketItemUid")]
        public long TicketItemUid { get; set; }
        /// <summary>
        /// 消费销售单明细UID
        /// </summary>
        [JsonProperty("sellTicketItemUid")]
        public long? SellTicketItemUid { get; set; }
        /// <summary>
        /// 消费销售单明细ID
        /// </summary>
        [JsonProperty("sellTicketItemId")]
        public long? SellTicketItemId { get; set; }
        /// <summary>
        /// Newtonsoft parses date strings into DateTime?, and a missing or null value leaves null.
        /// </summary>
        [JsonProperty("sysCreateTime")]
        public DateTime? SysCreateTime { get; set; }
        [JsonProperty("sysUpdateTime")]
        public DateTime? SysUpdateTime { get; set; }
    }

    /// <summary>
    /// 销售单套餐明细退单关系
    /// </summary>
    [Serializable]
    public class TicketQueryRefundPackageItemRelationModel
    {
        /// <summary>
        /// Every field in this model is nullable, unlike TicketUid and TicketItemUid in the item
        /// relation model, so any field of a row may arrive unset.
        /// </summary>
        [JsonProperty("id")]
        public long? Id { get; set; }
        [JsonProperty("userId")]
        public int? UserId { get; set; }
        [JsonProperty("ticketUid")]
        public long? TicketUid { get; set; }
        /// <summary>
        /// 琐碎单明细ID
        /// </summary>
        [JsonProperty("ticketPackageItemId")]
        public long? TicketPackageItemId { get; set; }
        /// <summary>
        /// 消费销售单Uid
        /// </summary>
        [JsonProperty("sellTicketUid")]
        public long? SellTicketUid { get; set; }
        /// <summary>
        /// 消费销售单套餐明细UID
        /// </summary>
        [JsonProperty("sellTicketPackageItemId")]
        public long? SellTicketPackageItemId { get; set; }
        [JsonProperty("sysCreateTime")]
        public DateTime? SysCreateTime { get; set; }
        [JsonProperty("sysUpdateTime")]
        public DateTime? SysUpdateTime { get; set; }
    }
}
