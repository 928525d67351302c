using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 历史订单Model
    /// </summary>
    [Serializable]
    public class HistorySocketOrder
    {
        /// <summary>
        /// 编号
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 订单产生时间
        /// </summary>
        public DateTime time { get; set; }
        /// <summary>
        /// 订单产生时间的毫秒数
        /// </summary>
        public int millisecond { get; set; }
        /// <summary>
        /// 订单状体
        /// </summary>
        public int state { get; set; }
        /// <summary>
        /// 门店
        /// </summary>
        public int storeId { get; set; }
        /// <summary>
        /// 用户地址
        /// </summary>
        public string customerAddress { get; set; }
        /// <summary>
        /// 用户手机号,用于查询CRM系统
        /// </summary>
        public string customerTel { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 订单客户Id
        /// </summary>
        public long customerId { get; set; }
        /// <summary>
        /// 用户卡号,用于没有手机号的时候，POS提交卡号给后台查询客户资料
        /// </summary>
        public string customerNumber { get; set; }
        /// <summary>
        /// 官网订单号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string comment { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public string paymentMethod { get; set; }
        /// <summary>
        /// 线上支付状态
        /// </summary>
        public int isOnlinePaymentCompleted { get; set; }
        /// <summary>
        /// 配送类型
        /// </summary>
        public int deliveryType { get; set; }
        /// <summary>
        /// 应支付总额
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 客户预约时间
        /// </summary>
        public DateTime? reservationTime { get; set; }
        /// <summary>
        /// 同步编号
        /// </summary>
        public long syncUid { get; set; }
        /// <summary>
        /// 税金
        /// </summary>
        public decimal taxFee { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public decimal serviceFee { get; set; }
        /// <summary>
        /// 配送费
        /// </summary>
        public decimal shippingFee { get; set; }
        /// <summary>
        /// 订单来源
        /// </summary>
        public string orderSource { get; set; }
        /// <summary>
        /// 订单来源键
        /// </summary>
        public string orderSourceKey { get; set; }
        /// <summary>
        /// 订单来源流水号
        /// </summary>
        public string orderSourceSn { get; set; }
        /// <summary>
        /// 原总价
        /// </summary>
        public decimal originalPrice { get; set; }
        /// <summary>
        /// 退款状态
        /// </summary>
        public int refundStauts { get; set; }
        /// <summary>
        /// 是否开发票()
        /// </summary>
        public int hasInvoiced { get; set; }
        /// <summary>
        /// 发票抬头
        /// </summary>
        public string invoiceTitle { get; set; }
        /// <summary>
        /// 配送时间
        /// </summary>
        public DateTime? deliveryTime { get; set; }
        /// <summary>
        /// 支付类型
        /// </summary>
        public int payType { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime updateTime { get; set; }
        /// <summary>
        /// 容器包装费
        /// </summary>
        public decimal packageFee { get; set; }
        /// <summary>
        /// 总利润
        /// </summary>
        public decimal totalProfit { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal discount { get; set; }
        /// <summary>
        /// 客户消费后的余额
        /// </summary>
        public decimal customerMoneyAfterPayment { get; set; }
        /// <summary>
        /// 客户使用的积分
        /// </summary>
        public decimal usedPoint { get; set; }
        /// <summary>
        /// 客户使用积分后剩余积分
        /// </summary>
        public decimal pointAfterUsed { get; set; }
        /// <summary>
        /// 客户使用积分换算成的金额
        /// </summary>
        public decimal pointToMoney { get; set; }
        /// <summary>
        /// 导购编号
        /// </summary>
        public long guiderUid { get; set; }
        /// <summary>
        /// 每日流水号
        /// </summary>
        public string daySeq { get; set; }
        /// <summary>
        /// 美团凭证随机码
        /// </summary>
        public decimal? poiReceive { get; set; }
        /// <summary>
        /// 美团KDS订单状态，不等于订单状态
        /// </summary>
        public int kdsState { get; set; }
        /// <summary>
        /// 配送地址坐标，纬度
        /// </summary>
        public double latitude { get; set; }
        /// <summary>
        /// 配送地址坐标，经度
        /// </summary>
        public double longitude { get; set; }
        /// <summary>
        /// 活动配送费（商家承担）
        /// </summary>
        public decimal? activityFeeShopPart { get; set; }
        /// <summary>
        /// 活动配送费，（平台承担）
        /// </summary>
        public decimal? activityFeePlatFormPart { get; set; }
        /// <summary>
        /// 如果是到店自取订单，推送门店和下单门店可能会不一样,自取门店为准
        /// </summary>
        public long pickupStoreId { get; set; }
        /// <summary>
        /// 餐厅区域名称，美团堂食专用
        /// </summary>
        public string restaurantAreaName { get; set; }
        /// <summary>
        /// 餐厅桌号名称，美团堂食专用
        /// </summary>
        public string restaurantTableName { get; set; }
        /// <summary>
        /// 客流数，指的是这桌次用餐的人数，美团堂食专用
        /// </summary>
        public long guestNumber { get; set; }
        /// <summary>
        /// 支付方式,1现金2刷卡3微信支付,4美团. 有默认值 见下文对象定义
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 用于手淘中间件相关设备hashcode
        /// </summary>
        public string eshopvisitoruuid { get; set; }
        /// <summary>
        /// 订单取消原因
        /// </summary>
        public string cancelReason { get; set; }
        /// <summary>
        /// 退款原因
        /// </summary>
        public string refundReason { get; set; }
        /// <summary>
        /// 积分扣除状态:现在只有订单取消的时候退还积分之后用到order.cs 中定义积分扣除状态值
        /// </summary>
        public int pointDeductState { get; set; }
        /// <summary>
        /// 订单需要提交的税号
        /// </summary>
        public string taxpayerId { get; set; }
        /// <summary>
        /// 订单使用的营销规则
        /// </summary>
        public string sceneMarketingRuleBasketItems { get; set; }
        /// <summary>
        /// 按订单维度实得积分
        /// </summary>
        public decimal? rewardPoint { get; set; }
        /// <summary>
        /// 订单折扣信息
        /// </summary>
        public string discountInfo { get; set; }
        /// <summary>
        /// 是否客情特惠
        /// </summary>
        public int? downgraded { get; set; }
        /// <summary>
        /// 订单来源
        /// </summary>
        public int? sourceType { get; set; }
        /// <summary>
        /// 订单明细
        /// </summary>
        public List<HistorySocketOrderItem> productorderitems { get; set; }
        /// <summary>
        /// 订单对应的客户
        /// </summary>
        public Customer customer { get; set; }

        /// <summary>
        /// 订单支付信息
        /// </summary>
        public List<SocketOrderPayinfos> productorderpayinfos { get; set; }
    }


    /// <summary>
    /// 历史订单明细
    /// </summary>
    [Serializable]
    public class HistorySocketOrderItem
    {
        /// <summary>
        /// 编号
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 订单编号
        /// </summary>
        public long productOrderId { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// 产品编号
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 产品条码
        /// </summary>
        public string productBarcode { get; set; }
        /// <summary>
        /// 产品在线支付价格
        /// </summary>
        public decimal eShopSellPrice { get; set; }
        /// <summary>
        /// 产品数量
        /// </summary>
        public decimal productQuantity { get; set; }
        /// <summary>
        /// 产品进价
        /// </summary>
        public decimal productBuyPrice { get; set; }
        /// <summary>
        /// 是否客情特惠
        /// </summary>
        public bool isCustomerDiscount { get; set; }
        /// <summary>
        /// 客情特惠价
        /// </summary>
        public decimal customerDiscount { get; set; }
        /// <summary>
        /// 购买金额（POS）
        /// </summary>
        public decimal customerPrice { get; set; }
        /// <summary>
        /// 产品活动Uid
        /// </summary>
        public long promotionRuleUid { get; set; }
        /// <summary>
        /// 是否支持积分
        /// </summary>
        public bool isCustomerPoint { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string comment { get; set; }
        /// <summary>
        /// 盒装
        /// </summary>
        public int boxNum { get; set; }
        /// <summary>
        /// 盒装价格
        /// </summary>
        public decimal boxPrice { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }
        /// <summary>
        /// 手动折扣
        /// </summary>
        public decimal manualDiscount { get; set; }
        /// <summary>
        /// 产品总利润
        /// </summary>
        public decimal productTotalProfit { get; set; }
        /// <summary>
        /// 产品总金额
        /// </summary>
        public decimal productTotalAmount { get; set; }
        /// <summary>
        /// 产品折扣金额
        /// </summary>
        public decimal productDiscount { get; set; }
        /// <summary>
        /// 美团KDS状态
        /// </summary>
        public int kdsState { get; set; }
        /// <summary>
        /// 含有中文，美团的备注
        /// </summary>
        public string packageNo { get; set; }
        /// <summary>
        /// 折扣类型
        /// </summary>
        public string discountTypes { get; set; }
        /// <summary>
        /// 使用积分
        /// </summary>
        public decimal usedPoint { get; set; }
        /// <summary>
        /// 积分兑换规则
        /// </summary>
        public long pointExchangeRuleUid { get; set; }
        /// <summary>
        /// 产品在线支付价格
        /// </summary>
        public decimal productEShopSellPrice { get; set; }
        /// <summary>
        /// 使用的次卡产品编号
        /// </summary>
        public long appliedCustomerPassProductUid { get; set; }
        /// <summary>
        /// 套餐、组合寄存编号
        /// </summary>
        public long packageUid { get; set; }
        /// <summary>
        /// 套餐、组合商品数量
        /// </summary>
        public int packageCount { get; set; }
        /// <summary>
        /// 套餐组合当前子商品所属的分组UID
        /// </summary>
        public long packageComboGroupUid { get; set; }
        /// <summary>
        /// 订单使用的营销规则
        /// </summary>
        public string sceneMarketingRule { get; set; }
        /// <summary>
        /// 订单产品实际扣除的次数
        /// </summary>
        public int? customerPassProductUseCount { get; set; }
        /// <summary>
        /// 退款数量
        /// </summary>
        public double refundQuantity { get; set; }
        /// <summary>
        /// 明细状态
        /// </summary>
        public int state { get; set; }
        /// <summary>
        /// 明细金额
        /// </summary>
        public decimal? totalAmount { get; set; }
        /// <summary>
        /// 附属商品属性
        /// </summary>
        public List<ProductAttribute> productOrderItemAttributes { get; set; }
        /// <summary>
        /// 自提数量
        /// </summary>
        public decimal takeAwayNum { get; set; }
    }
}
