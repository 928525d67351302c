using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 根据物流订单Uid查询物流详情请求
    /// </summary>
    [Serializable]
    public class QueryLogisticsOrderDistributionInfoRequestModel : BaseApiModel
    {
        /// <summary>
        /// 物流订单ID
        /// </summary>
        public long logisticsOrderUid { get; set; }
    }
    /// <summary>
    /// 根据物流订单Uid查询物流详情返回
    /// </summary>
    [Serializable]
    public class  QueryLogisticsOrderDistributionInfoResult : ApiResult
    {
        /// <summary>
        /// The logistics order together with its list of delivery status records.
        /// </summary>
        public LogisticsOrderDto data { get; set; }
    }
    /// <summary>
    /// 物流订单详情
    /// </summary>
    [Serializable]
    public class LogisticsOrderDto : LogisticsOrder
    {
        /// <summary>
        /// 配送信息列表
        /// </summary>
        public List<LogisticsOrderDistributionInfo> distributionInfos { get; set; }
    }
    /// <summary>
    /// 物流订单
    /// </summary>
    [Serializable]
    public class LogisticsOrder
    {
        /// <summary>
        /// 自增主键
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 账套User
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 物流单Uid
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 线上外卖来自平台
        /// </summary>
        public string orderSource { get; set; }
        /// <summary>
        /// 线上外卖来自平台订单ID
        /// </summary>
        public string orderSourceKey { get; set; }
        /// <summary>
        /// 线上外卖来自平台订单单日流水号
        /// </summary>
        public string orderSourceSn { get; set; }
        /// <summary>
        /// 物流平台
        /// </summary>
        public string logisticsPlatform { get; set; }
        /// <summary>
        /// 配送距离(单位：米)
        /// </summary>
        public double deliverDistance { get; set; }
        /// <summary>
        /// 配送费
        /// </summary>
        public decimal deliverFee { get; set; }
        /// <summary>
        /// 物流平台第三方配送订单Key(其它平台返回的配送单号)
        /// </summary>
        public string logisticsPlatformKey { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal orderPrice { get; set; }
        /// <summary>
        /// 预计配送时间：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public DateTime expectedFetchTime { get; set; }
        /// <summary>
        /// 收货人名称
        /// </summary>
        public string receiverName { get; set; }
        /// <summary>
        /// 收货地址
        /// </summary>
        public string receiverAddress { get; set; }
        /// <summary>
        /// 收货人手机号
        /// </summary>
        public string receiverPhone { get; set; }
        /// <summary>
        /// 收货人固定号码
        /// </summary>
        public string receiverTel { get; set; }
        /// <summary>
        /// 配送目标纬度
        /// </summary>
        public double receiverLat { get; set; }
        /// <summary>
        /// 配送目标经度
        /// </summary>
        public double receiverLng { get; set; }
        /// <summary>
        /// 小费
        /// </summary>
        public decimal tips { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 菜品类型
        /// </summary>
        public int cargoType { get; set; }
        /// <summary>
        /// 菜品重量
        /// </summary>
        public decimal cargoWeight { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal cargoNum { get; set; }
        /// <summary>
        /// 发票
        /// </summary>
        public string invoiceTitle { get; set; }
        /// <summary>
        /// 订单来源员工密码
        /// </summary>
        public string deliverLockerCode { get; set; }
        /// <summary>
        /// Pickup locker code, the counterpart to deliverLockerCode.
        /// </summary>
        public string pickupLockerCode { get; set; }
        /// <summary>
        /// 预计送达时间
        /// </summary>
        public DateTime? requireReceiveTime { get; set; }
        /// <summary>
        /// 要求BOSS垫付配送费
        /// </summary>
        public decimal? requirePaymentPay { get; set; }
        /// <summary>
        /// 配送费是否垫付 1：不垫付 2：已垫付
        /// </summary>
        public int? paymentStatus { get; set; }
        /// <summary>
        /// 跑腿员Id
        /// </summary>
        public long? deliverKey { get; set; }
        /// <summary>
        /// 配送员姓名
        /// </summary>
        public string deliverName { get; set; }
        /// <summary>
        /// Creation time. It is nullable, so it may be missing from the response.
        /// </summary>
        public DateTime? createTime { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? updateDateTime { get; set; }
        /// <summary>
        /// 配送方式 1:表示自行配送 2:表示平台配送
        /// </summary>
        public int? acceptType { get; set; }
        /// <summary>
        /// 骑手佣金
        /// </summary>
        public decimal? riderCommission { get; set; }
        /// <summary>
        /// 期望送达时间
        /// </summary>
        public DateTime? expectedDeliveryTime { get; set; }
        /// <summary>
        /// 订单原始来源
        /// </summary>
        public string originalOrderSource { get; set; }
        /// <summary>
        /// 平台订单来源
        /// </summary>
        public string source { get; set; }
    }
    /// <summary>
    /// 物流订单配送状态轨迹信息
    /// </summary>
    [Serializable]
    public class LogisticsOrderDistributionInfo
    {
        /// <summary>
        /// 自增主键
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 账套User
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 物流订单Uid
        /// </summary>
        public long logisticsOrderUid { get; set; }
        /// <summary>
        /// 状态更新时间
        /// </summary>
        public DateTime updateTime { get; set; }
        /// <summary>
        /// 配送员姓名
        /// </summary>
        public string deliverName { get; set; }
        /// <summary>
        /// 配送员电话
        /// </summary>
        public string deliverTel { get; set; }
        /// <summary>
        /// 状态 1：新订单 2：骑手取消 3：骑手解冻 4：骑手正在赶来 6：骑手已到店 10：派送中 30：已送达 40：已完成 50：已投诉 70：取件失败 90：骑手申请退单 91：骑手确认退单 99：配送异常关闭 100：订单取消 400：已经和骑手确认解冻，骑手可以配送
        /// </summary>
        public int currentStatus { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string content { get; set; }
    }
    /// <summary>
    /// 根据物流订单Uid查询物流详情 返回状态常量
    /// </summary>
    [Serializable]
    public class LogisticsOrderStatus
    {
        /// <summary>
        /// 订单被取消
        /// </summary>
        public const int cancel = -1;
        /// <summary>
        /// 新订单
        /// </summary>
        public const int newOrder = 1;
        /// <summary>
        /// 骑手取消
        /// </summary>
        public const int rideCancel = 2;
        /// <summary>
        /// 配送待提货
        /// </summary>
        public const int pendingReceipt = 5;
        /// <summary>
        /// 派送中
        /// </summary>
        public const int distribution = 10;
        /// <summary>
        /// 已送达(配送完成)
        /// </summary>
        public const int deliveredBack = 70;
        /// <summary>
        /// 已完成
        /// </summary>
        public const int complete = 100;
        /// <summary>
        /// 配送完成
        /// </summary>
        public const int deliveredBackComplete = 101;
    }
}
