/*
 * Defines the JSON shapes for ticket search results: serial-number logs, package items, products,
 * item remarks and attributes, cashiers, cash-coupon payments, discount details and meal fees.
 * Each property is bound to a JSON key through JsonProperty, so Newtonsoft.Json reads and writes
 * that key whatever the C# name is. Apart from the serial-number log, every value is nullable, so
 * a key missing from the JSON leaves null rather than zero.
 */
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    [System.Serializable]
    public class TicketQuerySearchProductSnLogModel
    {
        /// <summary>
        /// These properties are non-nullable, so a missing ticketUid or ticketItemId reads as 0 and
        /// cannot be told apart from a real zero.
        /// </summary>
        [JsonProperty(PropertyName = "sn")]
        public string sn { get; set; }

        [JsonProperty(PropertyName = "productUid")]
        public long productUid { get; set; }

        [JsonProperty(PropertyName = "ticketUid")]
        public long ticketUid { get; set; }

        [JsonProperty(PropertyName = "ticketItemId")]
        public long ticketItemId { get; set; }
    }

    [System.Serializable]
    public class TicketQuerySearchTicketPackageItemModel
    {
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "buyPrice")]
        public decimal? BuyPrice { get; set; }

        [JsonProperty(PropertyName = "sellPrice")]
        public decimal? SellPrice { get; set; }

        [JsonProperty(PropertyName = "customerPrice")]
        public decimal? CustomerPrice { get; set; }

        /// <summary>
        /// Quantity is decimal?, so fractional quantities are kept as sent.
        /// </summary>
        [JsonProperty(PropertyName = "quantity")]
        public decimal? Quantity { get; set; }

        [JsonProperty(PropertyName = "discount")]
        public decimal? Discount { get; set; }

        [JsonProperty(PropertyName = "customerDiscount")]
        public decimal? CustomerDiscount { get; set; }

        /// <summary>
        /// IsCustomerDiscount is an int rather than a bool, matching a numeric JSON value, so it
        /// must be read as a number.
        /// </summary>
        [JsonProperty(PropertyName = "isCustomerDiscount")]
        public int? IsCustomerDiscount { get; set; }

        [JsonProperty(PropertyName = "sellAmount")]
        public decimal? SellAmount { get; set; }

        [JsonProperty(PropertyName = "totalAmount")]
        public decimal? TotalAmount { get; set; }

        [JsonProperty(PropertyName = "totalProfit")]
        public decimal? TotalProfit { get; set; }

        /// <summary>
        /// TicketUid and ProductUid are nullable here, unlike the long fields of the serial-number
        /// log.
        /// </summary>
        [JsonProperty(PropertyName = "ticketUid")]
        public long? TicketUid { get; set; }

        [JsonProperty(PropertyName = "productUid")]
        public long? ProductUid { get; set; }

        [JsonProperty(PropertyName = "guiderUid")]
        public long? GuiderUid { get; set; }
    }

    /// <summary>
    /// Product record from a ticket search, keyed by uid and categoryUid.
    /// </summary>
    [System.Serializable]
    public class TicketQuerySearchProductModel
    {
        [JsonProperty(PropertyName = "uid")]
        public long? Uid { get; set; }

        [JsonProperty(PropertyName = "categoryUid")]
        public long? CategoryUid { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public long? UserId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "barcode")]
        public string Barcode { get; set; }

        [JsonProperty(PropertyName = "buyPrice")]
        public decimal? BuyPrice { get; set; }

        [JsonProperty(PropertyName = "sellPrice")]
        public decimal? SellPrice { get; set; }

        [JsonProperty(PropertyName = "stock")]
        public decimal? Stock { get; set; }

        [JsonProperty(PropertyName = "customerPrice")]
        public decimal? CustomerPrice { get; set; }

        /// <summary>
        /// IsPoint, Enable and IsGift are int? like IsCustomerDiscount, while Barcode and
        /// Attribute6 stay strings.
        /// </summary>
        [JsonProperty(PropertyName = "isPoint")]
        public int? IsPoint { get; set; }

        [JsonProperty(PropertyName = "isCustomerDiscount")]
        public int? IsCustomerDiscount { get; set; }

        [JsonProperty(PropertyName = "enable")]
        public int? Enable { get; set; }

        [JsonProperty(PropertyName = "isGift")]
        public int? IsGift { get; set; }

        /// <summary>
        /// Attribute6 maps the key attribute6 as it stands and is kept as an opaque string.
        /// </summary>
        [JsonProperty(PropertyName = "attribute6")]
        public string Attribute6 { get; set; }
    }

    [System.Serializable]
    public class TicketQuerySearchTicketItemRemarkModel
    {
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public long? UserId { get; set; }

        [JsonProperty(PropertyName = "ticketUid")]
        public long? TicketUid { get; set; }

        [JsonProperty(PropertyName = "ticketItemId")]
        public long? TicketItemId { get; set; }

        [JsonProperty(PropertyName = "remark")]
        public string Remark { get; set; }

        [JsonProperty(PropertyName = "appendMode")]
        public int? AppendMode { get; set; }

        /// <summary>
        /// The type is written as System.DateTime because this file has no using System directive;
        /// a missing dateTime key leaves null.
        /// </summary>
        [JsonProperty(PropertyName = "dateTime")]
        public System.DateTime? DateTime { get; set; }
    }

    /// <summary>
    /// Attribute line tied to an item through TicketItemId and ProductAttributeUid, with group,
    /// name and value held as strings.
    /// </summary>
    [System.Serializable]
    public class TicketQuerySearchTicketItemAttributeModel
    {
        [JsonProperty(PropertyName = "ticketItemId")]
        public long? TicketItemId { get; set; }

        [JsonProperty(PropertyName = "productAttributeUid")]
        public long? ProductAttributeUid { get; set; }

        [JsonProperty(PropertyName = "attributeGroup")]
        public string AttributeGroup { get; set; }

        [JsonProperty(PropertyName = "attributeName")]
        public string AttributeName { get; set; }

        [JsonProperty(PropertyName = "attributeValue")]
        public string AttributeValue { get; set; }

        [JsonProperty(PropertyName = "quantity")]
        public decimal? Quantity { get; set; }

        /// <summary>
        /// The key orignAttributeValue is matched exactly, and the C# name follows the same
        /// spelling.
        /// </summary>
        [JsonProperty(PropertyName = "orignAttributeValue")]
        public string OrignAttributeValue { get; set; }
    }

    /// <summary>
    /// Cashier record with both id and uid fields, each bound to its own key.
    /// </summary>
    [System.Serializable]
    public class TicketQuerySearchCashierModel
    {
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public long? UserId { get; set; }

        [JsonProperty(PropertyName = "jobNumber")]
        public string JobNumber { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        [JsonProperty(PropertyName = "tel")]
        public string Tel { get; set; }

        [JsonProperty(PropertyName = "enable")]
        public int? Enable { get; set; }

        /// <summary>
        /// AuthFrontend and AuthBackend are bool? and bind to JSON true or false, unlike the int
        /// flags of the other models.
        /// </summary>
        [JsonProperty(PropertyName = "authFrontend")]
        public bool? AuthFrontend { get; set; }

        [JsonProperty(PropertyName = "authBackend")]
        public bool? AuthBackend { get; set; }

        [JsonProperty(PropertyName = "createdDatetime")]
        public System.DateTime? CreatedDatetime { get; set; }

        [JsonProperty(PropertyName = "updatedDatetime")]
        public System.DateTime? UpdatedDatetime { get; set; }

        /// <summary>
        /// Uid sits after the timestamps but is bound by key, so its position in the class does not
        /// affect JSON mapping.
        /// </summary>
        [JsonProperty(PropertyName = "uid")]
        public long? Uid { get; set; }
    }

    [System.Serializable]
    public class TicketQuerySearchCashCouponPayItemModel
    {
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "ticketUserId")]
        public long? TicketUserId { get; set; }

        [JsonProperty(PropertyName = "ticketUid")]
        public long? TicketUid { get; set; }

        /// <summary>
        /// The three cash-coupon amounts are stored as sent; the model computes none of them from
        /// the others.
        /// </summary>
        [JsonProperty(PropertyName = "cashCouponAmount")]
        public decimal? CashCouponAmount { get; set; }

        [JsonProperty(PropertyName = "cashCouponUseAmount")]
        public decimal? CashCouponUseAmount { get; set; }

        [JsonProperty(PropertyName = "cashCouponUnUseAmount")]
        public decimal? CashCouponUnUseAmount { get; set; }

        [JsonProperty(PropertyName = "cashCouponName")]
        public string CashCouponName { get; set; }

        [JsonProperty(PropertyName = "cashCouponCode")]
        public string CashCouponCode { get; set; }

        [JsonProperty(PropertyName = "cashCouponGroupName")]
        public string CashCouponGroupName { get; set; }

        /// <summary>
        /// The key here is lowercase datetime, unlike dateTime in the remark model, so the two
        /// names are not interchangeable.
        /// </summary>
        [JsonProperty(PropertyName = "datetime")]
        public System.DateTime? DateTime { get; set; }

        [JsonProperty(PropertyName = "cashCouponCodeSellPrice")]
        public decimal? CashCouponCodeSellPrice { get; set; }
    }

    [System.Serializable]
    public class TicketQuerySearchDiscountDetailModel
    {
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public long? UserId { get; set; }

        [JsonProperty(PropertyName = "ticketUid")]
        public long? TicketUid { get; set; }

        [JsonProperty(PropertyName = "datetime")]
        public System.DateTime? Datetime { get; set; }

        [JsonProperty(PropertyName = "activityName")]
        public string ActivityName { get; set; }

        [JsonProperty(PropertyName = "activityType")]
        public int? ActivityType { get; set; }

        /// <summary>
        /// PromotionRuleUserId is int? while UserId is long?, so it cannot hold values beyond the
        /// Int32 range.
        /// </summary>
        [JsonProperty(PropertyName = "promotionRuleUserId")]
        public int? PromotionRuleUserId { get; set; }

        [JsonProperty(PropertyName = "promotionRuleUid")]
        public long? PromotionRuleUid { get; set; }

        [JsonProperty(PropertyName = "discountTimes")]
        public int? DiscountTimes { get; set; }

        /// <summary>
        /// Discount total, ticket totals before and after discount and the activity-part total
        /// arrive as separate values; none is derived here.
        /// </summary>
        [JsonProperty(PropertyName = "discountTotalAmount")]
        public decimal? DiscountTotalAmount { get; set; }

        [JsonProperty(PropertyName = "ticketTotalAmount")]
        public decimal? TicketTotalAmount { get; set; }

        [JsonProperty(PropertyName = "ticketOriginalTotalAmount")]
        public decimal? TicketOriginalTotalAmount { get; set; }

        [JsonProperty(PropertyName = "activityPartOriginalTotalAmount")]
        public decimal? ActivityPartOriginalTotalAmount { get; set; }
    }

    [System.Serializable]
    public class TicketQuerySearchTicketMealFeeModel
    {
        /// <summary>
        /// MealFee binds to the all-lowercase key mealfee, while the other keys in this model are
        /// camelCase.
        /// </summary>
        [JsonProperty(PropertyName = "mealfee")]
        public decimal? MealFee { get; set; }

        [JsonProperty(PropertyName = "quantity")]
        public decimal? Quantity { get; set; }

        /// <summary>
        /// TotalMealFee and OriginalTotalMealFee are read as sent, not computed from MealFee times
        /// Quantity.
        /// </summary>
        [JsonProperty(PropertyName = "totalMealFee")]
        public decimal? TotalMealFee { get; set; }

        [JsonProperty(PropertyName = "originalTotalMealFee")]
        public decimal? OriginalTotalMealFee { get; set; }
    }
}
