/*
 * Holds one appointment as exchanged with the API and inherits the Account and Password members
 * from BaseApiModel. Besides customer, time and status data, it carries money fields (prepayment,
 * points, refunds, card costs, coupons), product lines, booked tables, and optional pet or
 * service-object details, so one class can describe very different kinds of booking. Most scalar
 * members are nullable, which keeps an absent value distinct from zero. A few members are plain
 * public fields instead of properties. PrepaidCardCost and ShoppingCardCost, nested at the end,
 * break down how much each card paid.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约单Model
    /// </summary>
    [Serializable]
    public class AppointmentModel : BaseApiModel
    {
        /// <summary>
        /// Nullable, so "no uid set yet" (null) is kept apart from a uid of 0; callers must check
        /// HasValue before use.
        /// </summary>
        public long? uid { get; set; }
        public int userId { get; set; }
        public long? productUId { get; set; }
        public long? beReservedorUid { get; set; }
        public long? customerUid { get; set; }
        public DateTime? beginDateTime { get; set; }
        public DateTime? endDateTime { get; set; }
        public string customerName { get; set; }
        public string customerTel { get; set; }
        public decimal customerAmount { get; set; }
        public string remarks { get; set; }
        public int? status { get; set; }
        public DateTime? createdDatetime { get; set; }
        public int? produceStatus { get; set; }
        public int? logisticsOrderStatus { get; set; }
        public string customerAppointTel { get; set; }
        public int? shipStatus { get; set; }
        /// <summary>
        /// Defaults to 1 when no value is supplied, whereas the other non-nullable ints start at 0.
        /// </summary>
        public int timeType { get; set; } = 1;
        public string munalInputStr { get; set; }
        public string appointmentNo { get; set; }
        public string sysAppointmentNo { get; set; }
        public decimal restAmount { get; set; }
        public List<AppointmentTag> appointmentTags { get; set; }
        public decimal usedPoint { get; set; }
        public decimal pointAfterUsed { get; set; }
        public decimal pointToMoney { get; set; }
        public long? ticketUid { get; set; }
        /// <summary>
        /// Nullable decimals, so a missing prepayment (null) stays distinct from a prepayment of 0.
        /// </summary>
        public decimal? prepayAount { get; set; }
        public decimal? prepaySupAount { get; set; }
        public int? payMethodCode { get; set; }
        //预约单支付字段（预约单加钱的标识）
        public List<AppointmentPayment> payments { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal? useAmount;
        /// <summary>
        /// 超出预付款金额
        /// </summary>
        public decimal? refundAmount;
        /// <summary>
        /// ticketDatetime, refundPayMethodCode and refundLocalOrderNo are public fields, not
        /// properties, so code that reflects only over properties misses them. Left unset, they
        /// hold DateTime.MinValue, 0 and null.
        /// </summary>
        public DateTime ticketDatetime;
        public int refundPayMethodCode;
        public string refundLocalOrderNo;
        /// <summary>
        /// Per-card breakdowns of prepaid and shopping card payments, built from the nested types
        /// declared at the end of this class.
        /// </summary>
        public List<PrepaidCardCost> prepaidCardCostList { get; set; }
        public List<ShoppingCardCost> shoppingCardCostList { get; set; }
        /// <summary>
        /// Order-level subtotal and discount, both nullable; AppointmentProduct carries the same
        /// pair for each line.
        /// </summary>
        public decimal? appointAmount { get; set; }
        public decimal? appointDiscount { get; set; }
        public string localOrderNo { get; set; }
        public string ProductName { get; set; }
        public long? cashierUid { get; set; }
        /// <summary>
        /// 预约单 额外数据 预约宠物为宠物信息
        /// </summary>
        public string extData { get; set; }
        /// <summary>
        /// 预约单类型 null为标准版预约单 10006为宠物预约类型
        /// </summary>
        public long? appointmentType { get; set; }
        /// <summary>
        /// 是否为预约
        /// </summary>
        public bool isTemp { get; set; }
        /// <summary>
        /// 台位位置 1室内 2室外 5预约区 用于排斥与征收服务标
        /// </summary>
        public string areaNumber { get; set; }
        /// <summary>
        /// 排斥与征收服务标 注意 除了酒店服务手动设置为true 其他情况无效
        /// </summary>
        public string markNumber { get; set; }
        /// <summary>
        /// 服务对象名称
        /// </summary>
        public string serviceObjectName { get; set; }
        /// <summary>
        /// 服务对象性别
        /// </summary>
        public string serviceObjectSex { get; set; }
        /// <summary>
        /// 服务对象类型名称
        /// </summary>
        public string serviceObjectTypeName { get; set; }
        /// <summary>
        /// 服务对象唯一标识
        /// </summary>
        public string serviceObjectEntityKey { get; set; }
        /// <summary>
        /// 客户取货方式 0 客户自取 1 配送
        /// </summary>
        public int? pickupType { get; set; }
        /// <summary>
        /// 取货门店Id
        /// </summary>
        public int? pickupStoreId { get; set; }
        /// <summary>
        /// 取货门店名称
        /// </summary>
        public string pickerName;

        /// <summary>
        /// 取货门店电话
        /// </summary>
        public string pickerTel;
        /// <summary>
        /// 生产门店Id
        /// </summary>
        public int? produceStoreId { get; set; }
        /// <summary>
        /// 收件地址
        /// </summary>
        public string customerAddress { get; set; }
        /// <summary>
        /// 是否隐藏客户敏感信息：1->不显示：0->显示
        /// </summary>
        public int? hideCustomerSecretInfoAtTerminal { get; set; }
        /// <summary>
        /// 预约桌数
        /// </summary>
        public int? bookTables { get; set; }
        /// <summary>
        /// 尽力使用的桌数
        /// </summary>
        public int? preparationTables { get; set; }
        /// <summary>
        /// 预约桌信息
        /// </summary>
        public List<AppointmentTable> appointmentTables { get; set; }
        /// <summary>
        /// 预计就餐人数
        /// </summary>
        public int? numberOfPeople { get; set; }
        /// <summary>
        /// 套餐产品Uid
        /// </summary>
        public long? customerPassProductUid { get; set; }
        /// <summary>
        /// 如果是课程详情,课程配置Id | 如果本预约单生成课程,填生成的课程Uid
        /// </summary>
        public long? appointmentplanUid { get; set; }
        /// <summary>
        /// 标识预约单是否结算, 1标识预约单为结算，0标识预约单未结算
        /// </summary>
        public int isComplete { get; set; }

        /// <summary>
        /// 标识预约单后厨打印
        /// </summary>
        public int isSent { get; set; }

        public int? serviceMethod { get; set; }

        /// <summary>
        /// 优惠券使用日志
        /// </summary>
        public List<PromotionCouponCodeUseByAppointmentLog> promotionCouponCodeUseByAppointmentLogs { get; set; }

        /// <summary>
        /// Reuses the nested cash coupon item type of TicketAddRequestModel, so appointment and
        /// ticket data share one coupon-item shape.
        /// </summary>
        public List<TicketAddRequestModel.TicketCashCouponPayItem> cashcouponPayItems { get; set; }

        /// <summary>
        /// Starts as an empty list, so lines can be added to a freshly built model without a null
        /// check; a setter or deserialisation can still replace it with null.
        /// </summary>
        public List<AppointmentProduct> products { get; set; } = new List<AppointmentProduct>();

        public string discountDetails { get; set; }


        /// <summary>
        ///    在HQ与线上商城的对应关系中表示序号
        /// </summary>
        public int index { get; set; }

        /// <summary>
        /// 预计准备时间类型 1.30min 2.60min 3.120min
        /// </summary>
        public int? orderByType { get; set; }

        /// <summary>
        /// Amount drawn from one prepaid card, identified by uid and cardNo; balance is nullable
        /// and may be left out.
        /// </summary>
        public class PrepaidCardCost
        {
            public long uid { get; set; }
            public decimal amount { get; set; }
            public string cardNo { get; set; }
            public decimal? balance { get; set; }
        }

        /// <summary>
        /// Amount drawn from one shopping card, identified only by its uid.
        /// </summary>
        public class ShoppingCardCost
        {
            public long uid { get; set; }
            public decimal amount { get; set; }
        }
    }
}
