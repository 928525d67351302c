/*
 * Defines the JSON shapes for a ticket query. The request carries keyword, type, date range,
 * paging and device fields, and the response carries a rollId, a userId and a list of ticket
 * items. Each item nests the ticket with its remark fees, table occupancy, customer, payments,
 * guiders and line items. The classes hold no logic: Newtonsoft.Json maps each property to the key
 * in its JsonProperty attribute, and a property without the attribute uses its own C# name. Many
 * numeric and date fields are nullable, so a key missing from the payload leaves null rather than
 * 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    // 主台查询小票 - POS发送给客户端的请求模型
    [Serializable]
    public partial class TicketQuerySearchRequestModel : BaseApiModel
    {
        [JsonProperty("keyword")]
        public String Keyword { get; set; }

        /// <summary>
        /// TicketType is non-nullable, so a payload without this key deserializes to 0, and the key
        /// is always written.
        /// </summary>
        [JsonProperty("ticketType")]
        public Int32 TicketType { get; set; }

        /// <summary>
        /// The start and end bounds are plain strings, not DateTime, so whatever text the caller
        /// supplies is passed through without parsing or format checks here.
        /// </summary>
        [JsonProperty("startDateTime")]
        public String StartDateTime { get; set; }

        [JsonProperty("endDateTime")]
        public String EndDateTime { get; set; }

        /// <summary>
        /// PageSize, KeywordType and DateType are non-nullable ints, so each defaults to 0 when
        /// absent and is always serialized.
        /// </summary>
        [JsonProperty("pageSize")]
        public Int32 PageSize { get; set; }

        /// <summary>
        /// Uses the same JSON key as RollId in the response model.
        /// </summary>
        [JsonProperty("rollId")]
        public String RollId { get; set; }

        [JsonProperty("keywordType")]
        public Int32 KeywordType { get; set; }

        [JsonProperty("dateType")]
        public Int32 DateType { get; set; }

        /// <summary>
        /// A null CashierUid is left out of the JSON entirely instead of being written as null.
        /// CashierUid is the only property in this document with NullValueHandling.Ignore.
        /// </summary>
        [JsonProperty("cashierUid", NullValueHandling = NullValueHandling.Ignore)]
        public Int64? CashierUid { get; set; }

        /// <summary>
        /// Under default serializer settings, an unset SourceCategory is written as an explicit
        /// null, unlike CashierUid above.
        /// </summary>
        [JsonProperty("sourceCategory")]
        public Int32? SourceCategory { get; set; }

        /// <summary>
        /// The keys keep the capital NO and SN of the property names. When reading, Newtonsoft.Json
        /// still falls back to a case-insensitive match if the casing differs.
        /// </summary>
        [JsonProperty("clientDeviceNO")]
        public String ClientDeviceNO { get; set; }

        [JsonProperty("clientDeviceSN")]
        public String ClientDeviceSN { get; set; }
    }

    // 主台查询小票 - 客户端返回给POS的响应模型
    [Serializable]
    public class TicketQuerySearchResponseModel
    {
        [JsonProperty("rollId")]
        public String RollId { get; set; }

        /// <summary>
        /// Non-nullable, so a response without userId reads as 0.
        /// </summary>
        [JsonProperty("userId")]
        public Int64 UserId { get; set; }

        /// <summary>
        /// Nothing initializes List, so it stays null, not empty, when the payload has no list key.
        /// </summary>
        [JsonProperty("list")]
        public List<TicketQuerySearchItemModel> List { get; set; }
    }

    // 查询小票列表项
    [Serializable]
    public class TicketQuerySearchItemModel
    {
        /// <summary>
        /// The ticket and its related records arrive as separate nested objects, not flattened. Any
        /// of them is null when its key is absent.
        /// </summary>
        [JsonProperty("ticket")]
        public TicketQuerySearchTicketModel Ticket { get; set; }

        [JsonProperty("productOrderInfo")]
        public TicketQuerySearchProductOrderInfoModel ProductOrderInfo { get; set; }

        [JsonProperty("ticketRemark")]
        public TicketQuerySearchTicketRemarkModel TicketRemark { get; set; }

        [JsonProperty("ticketOnTable")]
        public TicketQuerySearchTicketOnTableModel TicketOnTable { get; set; }

        [JsonProperty("cashier")]
        public TicketQuerySearchCashierModel Cashier { get; set; }

        [JsonProperty("customer")]
        public TicketQuerySearchCustomerModel Customer { get; set; }

        [JsonProperty("spendDetails")]
        public TicketQuerySearchSpendDetailsModel SpendDetails { get; set; }

        /// <summary>
        /// Like the other collections on an item, PaymentList is null rather than empty when the
        /// key is missing.
        /// </summary>
        [JsonProperty("paymentList")]
        public List<TicketQuerySearchPaymentModel> PaymentList { get; set; }

        [JsonProperty("saleGuiderList")]
        public List<TicketQuerySearchSaleGuiderModel> SaleGuiderList { get; set; }

        [JsonProperty("ticketItemList")]
        public List<TicketQuerySearchTicketItemPackageModel> TicketItemList { get; set; }

        [JsonProperty("ticketPackageItemList")]
        public List<TicketQuerySearchTicketPackageItemModel> TicketPackageItemList { get; set; }

        [JsonProperty("cashCouponPayItemList")]
        public List<TicketQuerySearchCashCouponPayItemModel> CashCouponPayItemList { get; set; }

        [JsonProperty("discountDetailList")]
        public List<TicketQuerySearchDiscountDetailModel> DiscountDetailList { get; set; }

        [JsonProperty("ticketMealFee")]
        public TicketQuerySearchTicketMealFeeModel TicketMealFee { get; set; }

        /// <summary>
        /// Non-nullable, so an item lacking ticketGroupUid reads as 0 and is never distinguishable
        /// from an explicit 0.
        /// </summary>
        [JsonProperty("ticketGroupUid")]
        public Int64 TicketGroupUid { get; set; }
    }

    /// <summary>
    /// Every field is nullable, so an item whose productOrderInfo object omits a key simply leaves
    /// that member null.
    /// </summary>
    [Serializable]
    public class TicketQuerySearchProductOrderInfoModel
    {
        [JsonProperty("orderId")]
        public Int64? OrderId { get; set; }

        [JsonProperty("orderNo")]
        public String OrderNo { get; set; }

        [JsonProperty("orderSource")]
        public String OrderSource { get; set; }

        [JsonProperty("orderSourceKey")]
        public String OrderSourceKey { get; set; }

        /// <summary>
        /// Uses the same key and type as SourceCategory on the request model.
        /// </summary>
        [JsonProperty("sourceCategory")]
        public Int32? SourceCategory { get; set; }
    }

    [Serializable]
    public class TicketQuerySearchTicketModel
    {
        /// <summary>
        /// Id, UserId and Uid are non-nullable and become 0 when missing, while the remaining
        /// ticket values are nullable.
        /// </summary>
        [JsonProperty("id")]
        public Int64 Id { get; set; }

        [JsonProperty("userId")]
        public Int64 UserId { get; set; }

        [JsonProperty("ticketDeliveryTypeId")]
        public Int64? TicketDeliveryTypeId { get; set; }

        [JsonProperty("uid")]
        public Int64 Uid { get; set; }

        [JsonProperty("cashierUid")]
        public Int64? CashierUid { get; set; }

        [JsonProperty("customerUid")]
        public Int64? CustomerUid { get; set; }

        [JsonProperty("sn")]
        public String Sn { get; set; }

        /// <summary>
        /// C# allows a property named after its type. Inside this class, though, a bare DateTime in
        /// an expression means this property, so the System type has to be written as
        /// System.DateTime there. The same holds for the other classes with a DateTime property.
        /// </summary>
        [JsonProperty("datetime")]
        public DateTime? DateTime { get; set; }

        [JsonProperty("totalAmount")]
        public Decimal? TotalAmount { get; set; }

        [JsonProperty("totalProfit")]
        public Decimal? TotalProfit { get; set; }

        [JsonProperty("discount")]
        public Decimal? Discount { get; set; }

        [JsonProperty("payMethod")]
        public String PayMethod { get; set; }

        /// <summary>
        /// Reversed and Locked are three-state. Null means the key was absent, which stays distinct
        /// from false.
        /// </summary>
        [JsonProperty("reversed")]
        public Boolean? Reversed { get; set; }

        [JsonProperty("locked")]
        public Boolean? Locked { get; set; }

        /// <summary>
        /// Refund is a nullable integer, not a boolean, so values other than 0 and 1 pass through
        /// unchanged.
        /// </summary>
        [JsonProperty("refund")]
        public Int32? Refund { get; set; }

        [JsonProperty("rounding")]
        public Decimal? Rounding { get; set; }

        [JsonProperty("webOrderNo")]
        public String WebOrderNo { get; set; }

        [JsonProperty("remark")]
        public String Remark { get; set; }

        [JsonProperty("sysUpdateTime")]
        public DateTime? SysUpdateTime { get; set; }
    }

    [Serializable]
    public class TicketQuerySearchTicketRemarkModel
    {
        /// <summary>
        /// Every fee here is a nullable decimal, so an absent fee stays null instead of reading as
        /// 0.
        /// </summary>
        [JsonProperty("id")]
        public Int64? Id { get; set; }

        [JsonProperty("ticketId")]
        public Int64? TicketId { get; set; }

        [JsonProperty("ticketUid")]
        public Int64? TicketUid { get; set; }

        [JsonProperty("taxFee")]
        public Decimal? TaxFee { get; set; }

        [JsonProperty("serviceFee")]
        public Decimal? ServiceFee { get; set; }

        [JsonProperty("shippingFee")]
        public Decimal? ShippingFee { get; set; }

        /// <summary>
        /// Gratuity has no matching ...Orign field, unlike every fee after it in this class except
        /// ShippingFeeSubsidy.
        /// </summary>
        [JsonProperty("gratuity")]
        public Decimal? Gratuity { get; set; }

        [JsonProperty("coverCharge")]
        public Decimal? CoverCharge { get; set; }

        [JsonProperty("packageFee")]
        public Decimal? PackageFee { get; set; }

        [JsonProperty("boxFee")]
        public Decimal? BoxFee { get; set; }

        [JsonProperty("surcharge")]
        public Decimal? Surcharge { get; set; }

        [JsonProperty("extraFee")]
        public Decimal? ExtraFee { get; set; }

        [JsonProperty("invoiceAmount")]
        public Decimal? InvoiceAmount { get; set; }

        [JsonProperty("remark")]
        public String Remark { get; set; }

        [JsonProperty("couponFee")]
        public Decimal? CouponFee { get; set; }

        /// <summary>
        /// Each ...Orign field pairs with the fee of the same stem under its own key, and both are
        /// kept independently.
        /// </summary>
        [JsonProperty("taxFeeOrign")]
        public Decimal? TaxFeeOrign { get; set; }

        [JsonProperty("serviceFeeOrign")]
        public Decimal? ServiceFeeOrign { get; set; }

        [JsonProperty("shippingFeeOrign")]
        public Decimal? ShippingFeeOrign { get; set; }

        [JsonProperty("coverChargeOrign")]
        public Decimal? CoverChargeOrign { get; set; }

        [JsonProperty("packageFeeOrign")]
        public Decimal? PackageFeeOrign { get; set; }

        [JsonProperty("boxFeeOrign")]
        public Decimal? BoxFeeOrign { get; set; }

        [JsonProperty("surchargeOrign")]
        public Decimal? SurchargeOrign { get; set; }

        [JsonProperty("extraFeeOrign")]
        public Decimal? ExtraFeeOrign { get; set; }

        [JsonProperty("invoiceAmountOrign")]
        public Decimal? InvoiceAmountOrign { get; set; }

        [JsonProperty("couponFeeOrign")]
        public Decimal? CouponFeeOrign { get; set; }

        /// <summary>
        /// ShippingFeeSubsidy has no ...Orign counterpart.
        /// </summary>
        [JsonProperty("shippingFeeSubsidy")]
        public Decimal? ShippingFeeSubsidy { get; set; }
    }

    [Serializable]
    public class TicketQuerySearchTicketOnTableModel
    {
        [JsonProperty("id")]
        public Int64? Id { get; set; }

        /// <summary>
        /// UserId is Int32? here, while TicketQuerySearchTicketModel uses Int64. A JSON number
        /// outside the Int32 range therefore cannot be read into this field.
        /// </summary>
        [JsonProperty("userId")]
        public Int32? UserId { get; set; }

        [JsonProperty("ticketUid")]
        public Int64? TicketUid { get; set; }

        [JsonProperty("tableNumber")]
        public String TableNumber { get; set; }

        [JsonProperty("tableName")]
        public String TableName { get; set; }

        [JsonProperty("tableUid")]
        public Int64? TableUid { get; set; }

        [JsonProperty("tableAreaUid")]
        public Int64? TableAreaUid { get; set; }

        [JsonProperty("tableCardNo")]
        public String TableCardNo { get; set; }

        [JsonProperty("tableAreaName")]
        public String TableAreaName { get; set; }

        [JsonProperty("openingTime")]
        public DateTime? OpeningTime { get; set; }

        [JsonProperty("finishedTime")]
        public DateTime? FinishedTime { get; set; }

        /// <summary>
        /// The JSON key is spelled exactly like the property, so renaming either one breaks the
        /// mapping with whatever sends or reads this key.
        /// </summary>
        [JsonProperty("openTableCahsierUid")]
        public Int64? OpenTableCahsierUid { get; set; }

        [JsonProperty("clearTableCahsierUid")]
        public Int64? ClearTableCahsierUid { get; set; }

        [JsonProperty("tableQuantity")]
        public Int32? TableQuantity { get; set; }

        /// <summary>
        /// Holds one detail row per table entry. Each row repeats the table, area, time and cashier
        /// fields of the parent and links back through TicketOnTableId.
        /// </summary>
        [JsonProperty("details")]
        public List<TicketQuerySearchTicketOnTableDetailModel> Details { get; set; }
    }

    [Serializable]
    public class TicketQuerySearchTicketOnTableDetailModel
    {
        [JsonProperty("id")]
        public Int64? Id { get; set; }

        [JsonProperty("userId")]
        public Int32? UserId { get; set; }

        [JsonProperty("ticketUid")]
        public Int64? TicketUid { get; set; }

        /// <summary>
        /// The key is the lowercase ticketontableId while the property is TicketOnTableId. The
        /// attribute, not the property name, decides the key that is written.
        /// </summary>
        [JsonProperty("ticketontableId")]
        public Int64? TicketOnTableId { get; set; }

        [JsonProperty("tableNumber")]
        public String TableNumber { get; set; }

        [JsonProperty("tableName")]
        public String TableName { get; set; }

        [JsonProperty("tableAreaName")]
        public String TableAreaName { get; set; }

        [JsonProperty("tableUid")]
        public Int64? TableUid { get; set; }

        [JsonProperty("tableAreaUid")]
        public Int64? TableAreaUid { get; set; }

        [JsonProperty("tableCardNo")]
        public String TableCardNo { get; set; }

        [JsonProperty("openingTime")]
        public DateTime? OpeningTime { get; set; }

        [JsonProperty("finishedTime")]
        public DateTime? FinishedTime { get; set; }

        [JsonProperty("tableQuantity")]
        public Int32? TableQuantity { get; set; }

        [JsonProperty("openTableCahsierUid")]
        public Int64? OpenTableCahsierUid { get; set; }

        [JsonProperty("clearTableCahsierUid")]
        public Int64? ClearTableCahsierUid { get; set; }

        /// <summary>
        /// Another property named DateTime, with the same rule for bare DateTime inside this class.
        /// </summary>
        [JsonProperty("datetime")]
        public DateTime? DateTime { get; set; }
    }

    [Serializable]
    public class TicketQuerySearchCustomerModel
    {
        /// <summary>
        /// Every customer field is nullable or a string, so a ticket whose customer object lacks a
        /// key keeps null for that field.
        /// </summary>
        [JsonProperty("uid")]
        public Int64? Uid { get; set; }

        [JsonProperty("number")]
        public String Number { get; set; }

        [JsonProperty("name")]
        public String Name { get; set; }

        [JsonProperty("tel")]
        public String Tel { get; set; }

        [JsonProperty("money")]
        public Decimal? Money { get; set; }
    }

    [Serializable]
    public class TicketQuerySearchSpendDetailsModel
    {
        [JsonProperty("userId")]
        public Int64? UserId { get; set; }

        [JsonProperty("ticketUid")]
        public Int64? TicketUid { get; set; }

        /// <summary>
        /// PeopleNum and SpendOutStore are nullable ints, so a missing key stays null instead of
        /// becoming 0.
        /// </summary>
        [JsonProperty("peopleNum")]
        public Int32? PeopleNum { get; set; }

        [JsonProperty("spendOutStore")]
        public Int32? SpendOutStore { get; set; }
    }

    [Serializable]
    public class TicketQuerySearchPaymentModel
    {
        [JsonProperty("paymentId")]
        public String PaymentId { get; set; }

        [JsonProperty("userId")]
        public Int64? UserId { get; set; }

        [JsonProperty("ticketUid")]
        public Int64? TicketUid { get; set; }

        /// <summary>
        /// PayMethodCode and Amount are non-nullable. They are always written and read as 0 when
        /// missing, while the receipt, cash and change amounts stay null.
        /// </summary>
        [JsonProperty("payMethodCode")]
        public Int32 PayMethodCode { get; set; }

        [JsonProperty("payMethod")]
        public String PayMethod { get; set; }

        [JsonProperty("payShowName")]
        public String PayShowName { get; set; }

        [JsonProperty("amount")]
        public Decimal Amount { get; set; }

        [JsonProperty("receiptAmount")]
        public Decimal? ReceiptAmount { get; set; }

        [JsonProperty("customerCashAmount")]
        public Decimal? CustomerCashAmount { get; set; }

        [JsonProperty("customerChangeAmount")]
        public Decimal? CustomerChangeAmount { get; set; }
    }

    [Serializable]
    public class TicketQuerySearchSaleGuiderModel
    {
        [JsonProperty("uid")]
        public Int64? Uid { get; set; }

        [JsonProperty("name")]
        public String Name { get; set; }

        /// <summary>
        /// jobNumber, saleGuiderType and appendMode have no JsonProperty, so their keys come
        /// straight from the camelCase property names. Renaming any of them changes the JSON key.
        /// </summary>
        public String jobNumber { get; set; }

        /// <summary>
        /// StringEnumConverter writes the enum member name as a JSON string instead of its number.
        /// On read it accepts the name.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SaleGuiderType saleGuiderType { get; set; }

        /// <summary>
        /// Non-nullable, so a guider without appendMode reads as 0.
        /// </summary>
        public Int32 appendMode { get; set; }
    }

    [Serializable]
    public partial class TicketQuerySearchTicketItemPackageModel
    {
        /// <summary>
        /// Groups one line item with its product, Sn log list, item remark, attributes and guiders.
        /// SaleGuiderList reuses the same guider model as the ticket-level list.
        /// </summary>
        [JsonProperty("ticketItem")]
        public TicketQuerySearchTicketItemModel TicketItem { get; set; }

        [JsonProperty("product")]
        public TicketQuerySearchProductModel Product { get; set; }

        [JsonProperty("productSnLogList")]
        public List<TicketQuerySearchProductSnLogModel> ProductSnLogList { get; set; }

        [JsonProperty("ticketItemRemark")]
        public TicketQuerySearchTicketItemRemarkModel TicketItemRemark { get; set; }

        [JsonProperty("attributeList")]
        public List<TicketQuerySearchTicketItemAttributeModel> AttributeList { get; set; }

        /// <summary>
        /// This is a separate list from the item model's SaleGuiderList, and each is null when its
        /// own key is absent.
        /// </summary>
        [JsonProperty("saleGuiderList")]
        public List<TicketQuerySearchSaleGuiderModel> SaleGuiderList { get; set; }
    }

    [Serializable]
    public partial class TicketQuerySearchTicketItemModel
    {
        /// <summary>
        /// Unlike TicketQuerySearchTicketModel, Id, Uid and UserId are nullable here, so a line
        /// item missing them keeps null.
        /// </summary>
        [JsonProperty("id")]
        public Int64? Id { get; set; }

        [JsonProperty("uid")]
        public Int64? Uid { get; set; }

        [JsonProperty("userId")]
        public Int64? UserId { get; set; }

        [JsonProperty("name")]
        public String Name { get; set; }

        [JsonProperty("buyPrice")]
        public Decimal? BuyPrice { get; set; }

        [JsonProperty("sellPrice")]
        public Decimal? SellPrice { get; set; }

        [JsonProperty("customerPrice")]
        public Decimal? CustomerPrice { get; set; }

        /// <summary>
        /// Quantity is a decimal, so fractional amounts such as 0.5 are carried as sent.
        /// </summary>
        [JsonProperty("quantity")]
        public Decimal? Quantity { get; set; }

        [JsonProperty("discount")]
        public Decimal? Discount { get; set; }

        [JsonProperty("customerDiscount")]
        public Decimal? CustomerDiscount { get; set; }

        /// <summary>
        /// IsCustomerDiscount is carried as a nullable integer, not a boolean, so its raw number
        /// passes through unchanged.
        /// </summary>
        [JsonProperty("isCustomerDiscount")]
        public Int32? IsCustomerDiscount { get; set; }

        /// <summary>
        /// A property named DateTime again, so a bare DateTime in this class's expressions refers
        /// to it and not to the System type.
        /// </summary>
        [JsonProperty("datetime")]
        public DateTime? DateTime { get; set; }

        [JsonProperty("totalAmount")]
        public Decimal? TotalAmount { get; set; }

        [JsonProperty("totalProfit")]
        public Decimal? TotalProfit { get; set; }

        [JsonProperty("ticketUid")]
        public Int64? TicketUid { get; set; }

        [JsonProperty("productUid")]
        public Int64? ProductUid { get; set; }

        /// <summary>
        /// RefundQuantity and RefundTotalAmount follow this line without JsonProperty. They use
        /// their PascalCase names as keys and read as 0 when absent. ProductAttribute1 and
        /// ProductAttribute2 map to the keys in their own attributes.
        /// </summary>
        [JsonProperty("promotionRuleUid")]
        public Int64? PromotionRuleUid { get; set; }

        /// <summary>
        /// 退货数量
        /// </summary>
        public Decimal RefundQuantity { get; set; }

        /// <summary>
        /// 退货金额
        /// </summary>
        public Decimal RefundTotalAmount { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        [JsonProperty("productAttribute1")]
        public String ProductAttribute1 { get; set; }
        /// <summary>
        /// 尺寸
        /// </summary>
        [JsonProperty("productAttribute2")]
        public String ProductAttribute2 { get; set; }
    }
}
