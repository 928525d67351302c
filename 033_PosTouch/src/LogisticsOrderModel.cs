using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    #region 物流订单

    /// <summary>
    /// 根据商品单创建物流订单
    /// </summary>
    [Serializable]
    class AddByProductOrderRequestModel : BaseApiModel
    {
        /// <summary>
        /// Needed so the JSON library can build an instance with no owner.
        /// </summary>
        public AddByProductOrderRequestModel() { }
        /// <summary>
        /// Fills only the credentials. logisticsOrderUid is a long, so "empty" means 0, which
        /// selects add. Any other value selects update.
        /// </summary>
        public AddByProductOrderRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }
        /// <summary>
        /// 物流订单Uid
        /// 如果传入uid，则执行更新操作
        /// 如果为空则执行添加操作
        /// </summary>
        public long logisticsOrderUid { get; set; }
        /// <summary>
        /// 关联订单号
        /// </summary>
        public string webOrderNo { get; set; }
        /// <summary>
        /// 平台Key
        /// </summary>
        public string platForm { get; set; }

        /// <summary>
        /// 物流订单商品项集合
        /// </summary>
        public List<LogisticsOrderItem> items;

        /// <summary>
        /// 物品数量
        /// 配送物品数量（如3份就送3）
        /// </summary>
        public decimal cargoNum = 0.0M;

        /// <summary>
        /// 物品重量、体积
        /// 配送物品的重量(满足某平台确认订单的重量需求)
        /// </summary>
        public decimal cargoWeight = 0.0M;

        /// <summary>
        /// 物品类型 0：文件、1：食品、2：服装、3：医药、4：鲜花、5：数码、6：其它
        /// </summary>
        public int? cargoType;
    }

    /// <summary>
    /// One delivered product line. isNeedPackage and isAgentPurchase use 1 for no and 2 for yes,
    /// not 0 and 1.
    /// </summary>
    [Serializable]
    public class LogisticsOrderItem
    {
        /// <summary>
        /// 商品编码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// 售价
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 实际价格
        /// </summary>
        public decimal actualPrice { get; set; }
        /// <summary>
        /// 大小
        /// </summary>
        public decimal size { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 是否需要打包：1.不需要 2.需要
        /// </summary>
        public int isNeedPackage { get; set; }
        /// <summary>
        /// 是否需要商家代购：1.不需要 2.需要
        /// </summary>
        public int isAgentPurchase { get; set; }
        /// <summary>
        /// 代购价格
        /// </summary>
        public decimal agentPurchasePrice { get; set; }
    }

    /// <summary>
    /// The created or updated delivery order is returned under "data".
    /// </summary>
    [Serializable]
    class AddByProductOrderRequestResult : NewJsonResult
    {
        /// <summary>
        /// 物流订单
        /// </summary>
        public LogisticsOrder data { get; set; }
    }

    /// <summary>
    /// Delivery order as the server returns it. status uses the values in LogisticsOrderStatus,
    /// which also includes 2 and 101 beyond those listed in the summary.
    /// </summary>
    [Serializable]
    public class LogisticsOrder
    {
        /// <summary>
        /// Server row id, separate from uid.
        /// </summary>
        public long id { get; set; }
        public int userId { get; set; }
        /// <summary>
        /// 物流订单唯一标识
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 订单来源 WAI_MAI、POS
        /// </summary>
        public string orderSource { get; set; }
        /// <summary>
        /// 订单来源类别
        /// 0：外卖订单、1：其它
        /// </summary>
        public string orderSourceKey { get; set; }
        /// <summary>
        /// 订单来源单号
        /// </summary>
        public string orderSourceSn { get; set; }
        /// <summary>
        /// 物流平台
        /// LOGISTICS_MEITUAN_YUNSONG、ODM_DADA
        /// </summary>
        public string logisticsPlatform { get; set; }
        /// <summary>
        /// 配送距离
        /// </summary>
        public double deliverDistance { get; set; }
        /// <summary>
        /// 配送费
        /// </summary>
        public decimal deliverFee { get; set; }
        /// <summary>
        /// 物流平台类别
        /// 达达（"ODM_DADA", 已删除 注：达达平台应该不合并，拆为ODM，因其他方式对其订单编号依赖不同）
        /// 美团（开放）
        /// 顺丰（开放）
        /// </summary>
        public string logisticsPlatformKey { get; set; }
        /// <summary>
        /// 状态
        /// -1：订单已取消，1：新订单，5：待取件，10：配送中，70：配送失败（配送回退中），100：订单已完成
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 订单总价格（物品成本价格）
        /// </summary>
        public decimal orderPrice { get; set; }
        /// <summary>
        /// 预计送达时间戳
        /// </summary>
        public DateTime expectedFetchTime { get; set; }
        /// <summary>
        /// 收货方信息：联系人姓名
        /// </summary>
        public string receiverName { get; set; }
        /// <summary>
        /// 收货方信息：地址
        /// </summary>
        public string receiverAddress { get; set; }
        /// <summary>
        /// 收货方信息：联系人手机号
        /// </summary>
        public string receiverPhone { get; set; }
        /// <summary>
        /// 收货方信息：联系人座机电话
        /// </summary>
        public string receiverTel { get; set; }
        /// <summary>
        /// 收货方信息：纬度
        /// </summary>
        public double receiverLat { get; set; }
        /// <summary>
        /// 收货方信息：经度
        /// </summary>
        public double receiverLng { get; set; }
        /// <summary>
        /// 小费（单位：元，精确到小数点后一位）
        /// </summary>
        public decimal tips { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 物品类型 0：文件、1：食品、2：服装、3：医药、4：鲜花、5：数码、6：其它
        /// </summary>
        public int cargoType { get; set; }
        /// <summary>
        /// 物品重量、体积
        /// </summary>
        public decimal cargoWeight { get; set; }
        /// <summary>
        /// 物品数量
        /// </summary>
        public decimal cargoNum { get; set; }
        /// <summary>
        /// 发票抬头（若传了发票抬头，会返回invoiceTitle字段，显示给骑手）
        /// </summary>
        public string invoiceTitle { get; set; }
        /// <summary>
        /// （回调返回）收货码
        /// </summary>
        public string deliverLockerCode { get; set; }
        /// <summary>
        /// (开放平台返回)货柜收件码
        /// </summary>
        public string pickupLockerCode { get; set; }
    }

    /// <summary>
    /// 根据物流订单uid取消物流订单
    /// </summary>
    [Serializable]
    class CancelLogisticsOrderRequestModel : BaseApiModel
    {
        /// <summary>
        /// Allows construction with no owner during deserialization.
        /// </summary>
        public CancelLogisticsOrderRequestModel()
        {

        }

        /// <summary>
        /// Only the credentials are set. The reason id should come from the list returned by
        /// QueryCancelReasonsRequestModel.
        /// </summary>
        public CancelLogisticsOrderRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        /// <summary>
        /// 物流订单uid
        /// </summary>
        public long logisticsOrderUid { get; set; }

        /// <summary>
        /// 取消原因标识
        /// </summary>
        public int cancelReasonId { get; set; }

        /// <summary>
        /// 取消原因内容
        /// </summary>
        public string cancelReason { get; set; }
    }

    /// <summary>
    /// 根据物流订单Uid查询物流订单的配送情况
    /// </summary>
    [Serializable]
    class QueryLogisticsOrderDistributionInfoRequestModel : BaseApiModel
    {
        public QueryLogisticsOrderDistributionInfoRequestModel()
        {
        }

        public QueryLogisticsOrderDistributionInfoRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }
        /// <summary>
        /// Uid of the order to look up. It has no summary of its own.
        /// </summary>
        public long logisticsOrderUid { get; set; }
    }

    /// <summary>
    /// Distribution details are returned under "data".
    /// </summary>
    [Serializable]
    class QueryLogisticsOrderDistributionInfoResult : NewJsonResult
    {
        public LogisticsOrderDto data { get; set; }
    }

    /// <summary>
    /// The full order fields plus the rider's status history.
    /// </summary>
    [Serializable]
    class LogisticsOrderDto : LogisticsOrder
    {
        public List<LogisticsOrderDistributionInfo> distributionInfos { get; set; }
    }

    /// <summary>
    /// One entry in the delivery history. currentStatus holds a LogisticsOrderStatus value, and
    /// content is its display text.
    /// </summary>
    [Serializable]
    public class LogisticsOrderDistributionInfo
    {
        public long id { get; set; }
        public int userId { get; set; }
        /// <summary>
        /// 物流订单uid
        /// </summary>
        public long logisticsOrderUid { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime updateTime { get; set; }
        /// <summary>
        /// 配送员名称
        /// </summary>
        public string deliverName { get; set; }
        /// <summary>
        /// 配送员电话
        /// </summary>
        public string deliverTel { get; set; }
        /// <summary>
        /// 当前状态
        /// </summary>
        public int currentStatus { get; set; }
        /// <summary>
        /// 状态文字
        /// </summary>
        public string content { get; set; }
    }

    /// <summary>
    /// Values of LogisticsOrder.status. They are const, so callers compile the numbers in. Changing
    /// one requires rebuilding every user.
    /// </summary>
    [Serializable]
    public class LogisticsOrderStatus
    {
        /// <summary>
        /// 订单已取消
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
        /// 待取件
        /// </summary>
        public const int pendingReceipt = 5;
        /// <summary>
        /// 配送中
        /// </summary>
        public const int distribution = 10;
        /// <summary>
        /// 配送失败配送回退中
        /// </summary>
        public const int deliveredBack = 70;
        /// <summary>
        /// 订单已完成
        /// </summary>
        public const int complete = 100;
        /// <summary>
        /// 配送失败已回退
        /// </summary>
        public const int deliveredBackComplete = 101;
    }
    #endregion
}
