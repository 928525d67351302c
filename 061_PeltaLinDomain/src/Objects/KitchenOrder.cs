/*
 * Defines the order message exchanged with a kitchen display, as Newtonsoft.Json data classes. A
 * KitchenOrder carries the store, order and amount fields, a list of KitchenProductItem lines
 * (each with optional MaterialRecipe entries) and a list of KitchenOrderPayment. JsonProperty
 * attributes set the wire names, and properties without one are serialized under their declared
 * names. JsonIgnore keeps AreaUid and caseProductUid out of the payload.
 * KitchenOrderConnectResponseModel holds a status and message pair.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// KDS消息模型
    /// </summary>
    [System.Serializable]
    public class KitchenOrder
    {
        /// <summary>
        /// The parameterless constructor lets Json.NET create instances when deserializing.
        /// </summary>
        public KitchenOrder() { }
        /// <summary>
        /// The store fields and Account are copied from the owner. A null owner leaves all four as
        /// null.
        /// </summary>
        public KitchenOrder(Owner owner)
        {
            if (owner != null)
            {
                Account = owner.Account;
                StoreName = owner.Company;
                StoreTel = owner.Tel;
                StoreAddress = owner.Address;
            }
        }
        public string StoreName { get; set; }
        public string StoreTel { get; set; }
        public string StoreAddress { get; set; }
        /// <summary> 商家Code </summary>
        [JsonProperty("account")]
        public string Account { get; set; }
        /// <summary> 操作员名称 </summary>
        [JsonProperty("cashierName")]
        public string CashierName { get; set; }
        /// <summary>
        /// Serialized as "uid", while StoreName, StoreTel and StoreAddress above carry no attribute
        /// and keep their PascalCase names.
        /// </summary>
        [JsonProperty("uid")]
        public long Uid { get; set; }
        /// <summary> 网单号 </summary>
        [JsonProperty("webOrderNo")]
        public string WebOrderNo { get; set; }
        /// <summary> 订单编号 </summary>
        [JsonProperty("orderSn")]
        public string OrderSn { get; set; }
        /// <summary> 取餐号名称 </summary>
        [JsonProperty("numberName")]
        public string NumberName { get; set; }
        /// <summary> 支付方式 </summary>
        [JsonProperty("payMethods")]
        public List<KitchenOrderPayment> PayMethods { get; set; }
        /// <summary> 线上外卖类型 </summary>
        [JsonProperty("orderType")]
        public string OrderType { get; set; }
        [JsonProperty("mealnotice")]
        public int MealNotice { get; set; }
        [JsonProperty("mealnoticeId")]
        public long MealNoticeId { get; set; }
        /// <summary>点单时间</summary>
        [JsonProperty("datetime")]
        public string OrderDateTime { get; set; }
        /// <summary> 订单状态（0出单 1撤回 2出单并完单 3重发） </summary>
        [JsonProperty("orderState")]
        public KitchenOrderState OrderState { get; set; }
        /// <summary> 取单号 </summary>
        [JsonProperty("markNo")]
        public long MarkNo { get; set; }
        /// <summary> 版本号 </summary>
        [JsonProperty("edition")]
        public string Edition { get; set; }
        /// <summary> 机器ID </summary>
        [JsonProperty("CID")]
        public string CID { get; set; }
        /// <summary> 订单备注 </summary>
        [JsonProperty("remarks")]
        public string Remarks { get; set; }
        /// <summary>
        /// 订单明细
        /// </summary>
        [JsonProperty("productItems")]
        public List<KitchenProductItem> OrderItems { get; set; }
        /// <summary>
        /// Being nullable, OrderId serializes as null when unset instead of 0.
        /// </summary>
        [JsonProperty("orderId")]
        public long? OrderId { get; set; }
        /// <summary> 单号 </summary>
        [JsonProperty("daySeq")]
        public string DaySeq { get; set; }
        /// <summary> 预约取餐时间 </summary>
        [JsonProperty("reservationTime")]
        public string ReservationTime { get; set; }
        /// <summary> 预约送达时间 </summary>
        [JsonProperty("deliveryTime")]
        public string DeliveryTime { get; set; }
        /// <summary> 预约联系电话 </summary>
        [JsonProperty("reservationTel")]
        public string ReservationTel { get; set; }
        /// <summary> 订单来源 </summary>
        [JsonProperty("orderSource")]
        public string OrderSource { get; set; }
        /// <summary> 送餐方式 【0自主配送 1统一配送 2到店自取 3堂食】</summary>
        [JsonProperty("deliveryType")]
        public int? DeliveryType { get; set; }
        /// <summary>
        /// None of the properties from here down has JsonProperty, so each is written with its
        /// declared casing, for example "pickupStoreName" beside "AppointmentUid".
        /// </summary>
        public string pickupStoreName { get; set; }
        public string pickerTel { get; set; }
        public long AppointmentUid { get; set; }
        public string pickerName { get; set; }
        public string AppointmentOrderNO { get; set; }
        public int TakeType { get; set; }
        public string TakeMsg { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal RealAmount { get; set; }
        /// <summary>
        /// AreaUid stays on the object for local use but never appears in the serialized message.
        /// </summary>
        [JsonIgnore]
        public long AreaUid { get; set; }
        public string AppointmentAutomation { get; set; }
        public int KDSState { get; set; }
        /// <summary>
        /// Serialized as null until a send time is assigned.
        /// </summary>
        public DateTime? SendTime { get; set; }
        /// <summary>
        /// 线上点餐
        /// </summary>
        public int IsDine { get; set; }
        /// <summary> 备餐中放牌时间 </summary>
        public int prepareTvMarkNoStayTime { get; set; }
        /// <summary> 待取餐放牌时间 </summary>
        public int waitGetTvMarkNoStayTime { get; set; }
    }

    /// <summary>
    /// Carries only a status code and a message.
    /// </summary>
    public class KitchenOrderConnectResponseModel
    {
        public int Status { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// 订单项信息
    /// </summary>
    [System.Serializable]
    public class KitchenProductItem
    {
        /// <summary>
        /// The lowercase property names are the JSON keys as written, since this class has no
        /// JsonProperty attributes.
        /// </summary>
        public long uid { get; set; }
        public long productUid { get; set; }
        public long orderUid { get; set; }
        public string name { get; set; }
        public string comboName { get; set; }
        public decimal price { get; set; }
        public decimal qty { get; set; }
        public string datetime { get; set; }
        public string remarks { get; set; }
        public decimal PromotionalPrice { get; set; }
        public string Specification { get; set; }
        /// <summary>
        /// The value is nullable, so a line without an id serializes as null.
        /// </summary>
        public long? orderItemId { get; set; }
        public List<MaterialRecipe> materialRecipes { get; set; }
        public string barcode { get; set; }
        public string productImgPath { get; set; }
        public int takeAwayNum { get; set; }
        public Category category { get; set; }
        public AuxiliaryUnitQuantity auxiliaryUnitQuantity { get; set; }
        /// <summary>
        /// 产品自己绑定的句套属性
        /// </summary>
        public List<ProductAttribute> sdkProductAttributes { get; set; } = new List<ProductAttribute>();
        public string productUnitName { get; set; }
    }

    /// <summary>
    /// Recipe entries are nested under a product item. caseProductUid is JsonIgnore, so it is kept
    /// only in memory.
    /// </summary>
    [System.Serializable]
    public class MaterialRecipe
    {
        public string materialName { get; set; }
        public decimal qty { get; set; }
        public string unitName { get; set; }
        /// <summary>
        /// 本料方产品uid,非接口字段
        /// </summary>
        [JsonIgnore]
        public long caseProductUid { get; set; }
    }

    /// <summary>
    /// 某个支付方式的
    /// </summary>
    [System.Serializable]
    public class KitchenOrderPayment
    {
        /// <summary>
        /// One entry per payment method with its amount; PayMethodCode may be null.
        /// </summary>
        [JsonProperty("amount")]
        public decimal Amount { get; set; }
        [JsonProperty("payMethod")]
        public string PayMethod { get; set; }
        [JsonProperty("payMethodCode")]
        public int? PayMethodCode { get; set; }
    }
}
