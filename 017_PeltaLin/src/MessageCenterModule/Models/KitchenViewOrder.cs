using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;

namespace PeltaLin.MessageCenterModule.Models
{
    /// <summary>
    /// 订单通知详细信息，用来供App显示的
    /// </summary>
    class KitchenViewOrder
    {
        /// <summary>
        /// 商家名称
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// 商家电话
        /// </summary>
        public string StoreTel { get; set; }

        /// <summary>
        /// 商家地址
        /// </summary>
        public string StoreAddress { get; set; }

        /// <summary>
        /// 收银员名称，暂时取不到
        /// </summary>
        [JsonProperty("cashierName")]
        public string CashierName { get; set; }

        /// <summary>
        /// WebOrderNo
        /// </summary>
        [JsonProperty("webOrderNo")]
        public string WebOrderNo { get; set; }

        /// <summary>
        /// 订单号，OrderMessageNoSerialProvider生成
        /// </summary>
        [JsonProperty("orderSn")]
        public string OrderSn { get; set; }

        /// <summary>
        /// 取餐号，暂时取不到
        /// </summary>
        [JsonProperty("numberName")]
        public string NumberName { get; set; }

        /// <summary>
        /// 支付方式，参考同名子类营业Demo的实现
        /// </summary>
        [JsonProperty("payMethods")]
        public List<KitchenViewOrderPayment> PayMethods { get; set; }

        /// <summary>
        /// 是否已经打印厨打单，这里没有用于打印功能，只是用于判断消息类型，用于提示通知
        /// </summary>
        [JsonProperty("mealnotice")]
        public int MealNotice { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("datetime")]
        public string OrderDateTime { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        [JsonProperty("orderState")]
        public KitchenOrderState OrderState { get; set; }

        /// <summary>
        /// MarkNo
        /// </summary>
        [JsonProperty("markNo")]
        public long MarkNo { get; set; }

        /// <summary>
        /// 订单备注
        /// </summary>
        [JsonProperty("remarks")]
        public string Remarks { get; set; }

        /// <summary>
        /// 订单项列表
        /// </summary>
        [JsonProperty("productItems")]
        public List<KitchenViewProductItem> OrderItems { get; set; }

        /// <summary>
        /// 当日序号
        /// </summary>
        [JsonProperty("daySeq")]
        public string DaySeq { get; set; }

        /// <summary>
        /// 预约信息_预约时间：该时间为商品预估完成时间。APP预约后顾客需要从我们这里获取商品预估完成时间
        /// </summary>
        [JsonProperty("reservationTime")]
        public string ReservationTime { get; set; }
        /// <summary>
        /// 预约信息_预约联系人电话
        /// </summary>
        [JsonProperty("reservationTel")]
        public string ReservationTel { get; set; }

        /// <summary>
        /// Plain backing field for OrderSource. In this class, properties without JsonProperty are
        /// serialized by Newtonsoft.Json under their C# names as written, such as pickupStoreName
        /// or TakeType. Renaming one of them changes the JSON.
        /// </summary>
        private String _orderSource;

        /// <summary>
        /// 订单需到门店自提，该属性为门店名称。
        /// </summary>
        [JsonProperty("orderSource")]
        public string OrderSource { get { return _orderSource; } set { _orderSource = value; } }

        /// <summary>
        /// 预约自提的门店名称
        /// </summary>
        public string pickupStoreName { get; set; }

        /// <summary>
        /// 自提员联系电话
        /// </summary>
        public string pickerTel { get; set; }

        /// <summary>
        /// 订单预约登记信息ID
        /// </summary>
        public long AppointmentUid { get; set; }

        /// <summary>
        /// 自提员姓名
        /// </summary>
        public string pickerName { get; set; }

        /// <summary>
        /// 预约订单号
        /// </summary>
        public string AppointmentOrderNO { get; set; }

        /// <summary>
        /// 用餐类型，0：默认，1：堂食， 2：外卖，3：自提
        /// </summary>
        public int TakeType { get; set; }

        /// <summary>
        /// 叫号消息文本
        /// </summary>
        public string TakeMsg { get; set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 折扣优惠
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 实收金额 = 应收金额- 折扣优惠
        /// </summary>
        public decimal RealAmount { get; set; }


        /// <summary>
        /// 自动化预约
        /// 参数常理BizParam.cs，自动化预约和手动预约
        /// </summary>
        public string AppointmentAutomation { get; set; }

        /// <summary>
        /// 列表显示的状态(1-5)
        /// </summary>
        public int KDSState { get; set; }

        /// <summary>
        /// 下发时间
        /// </summary>
        public DateTime? SendTime { get; set; }

        /// <summary>
        /// 堂食标识（0外卖1堂食）
        /// </summary>
        public int IsDine { get; set; }
    }

    /// <summary>
    /// JSON names come from the JsonProperty attributes. PayMethodCode is nullable, so a missing
    /// code stays null instead of becoming 0.
    /// </summary>
    public class KitchenViewOrderPayment
    {
        /// <summary>
        /// 支付金额
        /// </summary>
        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        [JsonProperty("payMethod")]
        public string PayMethod { get; set; }

        /// <summary>
        /// 收款方式码
        /// </summary>
        [JsonProperty("payMethodCode")]
        public int? PayMethodCode { get; set; }
    }
}
