namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 存酒订单操作
    /// </summary>
    public class AddOrUpdateBeverageDepositOrderRequestModel : BaseApiModel
    {
        /// <summary>
        /// 传入数据对象
        /// </summary>
        public BeverageDepositOrderDto dto { get; set; }
    }

    /// <summary>
    /// 存酒订单操作
    /// </summary>
    public class BeverageDepositOrderDto
    {
        /// <summary>
        /// 存酒订单单号
        /// </summary>
        // UID
        public long uid { get; set; }

        /// <summary>
        /// The request order (and its auditing cashier) this deposit order was made from.
        /// </summary>
        public long requestOrderUid { get; set; }

        public long? auditorCashierUid { get; set; }
        /// <summary>
        /// 存酒单领单人
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 领单人电话
        /// </summary>
        public string customerTel { get; set; }
        /// <summary>
        /// 领单人UID
        /// </summary>
        public long? customerUid { get; set; }
        /// <summary>
        /// 领单人编号
        /// </summary>
        public string customerNumber { get; set; }
        /// <summary>
        /// BeveragedepositorderUid 存酒订单UID
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 关联订单UID
        /// </summary>
        public long orderUid { get; set; }
        /// <summary>
        /// 储酒区编号
        /// </summary>
        public string areaNumber { get; set; }
        /// <summary>
        /// 关联订单号
        /// </summary>
        public string ticketSn { get; set; }
        /// <summary>
        /// 存酒订单的备注 订单备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 台号
        /// </summary>
        public string tableNo { get; set; }
        /// <summary>
        /// 台卡号
        /// </summary>
        public string tableCardNo { get; set; }
        /// <summary>
        /// 收银员
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 服务员
        /// </summary>
        public long? guiderUid { get; set; }
        /// <summary>
        /// 存酒订单
        /// </summary>
        public List<BeverageDepositOrderItem> items { get; set; }
        /// <summary>
        /// 商品存储列表
        /// </summary>
        public List<BeverageDepositOrderItem> addItems { get; set; }
        /// <summary>
        /// 删除存酒订单中商品列表
        /// </summary>
        public List<long> delOrderItemIds { get; set; }
        /// <summary>
        /// 修改存酒单中商品列表
        /// </summary>
        public List<UpdateBeverageDepositOrderItem> updateItems { get; set; }

    }

    /// <summary>
    /// Edits one existing item, found by orderItemId, which matches the int id of
    /// BeverageDepositOrderItem even though it is typed long here. Quantity, residual rate and
    /// expiry are sent whole, so a caller that only wants to change one of them must still send the
    /// current values of the others.
    /// </summary>
    public class UpdateBeverageDepositOrderItem
    {
        /// <summary>
        /// 存酒商品UID
        /// </summary>
        public long orderItemId { get; set; }
        /// <summary>
        /// 存入的残量比例
        /// </summary>
        public decimal residualRate { get; set; }
        /// <summary>
        /// 存入的数量
        /// </summary>
        public decimal depositQuantity { get; set; }
        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime? expiredDateTime { get; set; }
    }

    /// <summary>
    /// 存酒订单-过期时间修改
    /// </summary>
    public class ChangeBeverageDepositExpiredDateRequestModel : BaseApiModel
    {
        /// <summary>
        /// 传入修改过期时间的对象
        /// </summary>
        public ChangeBeverageDepositExpiredDateDto dto { get; set; }
    }

    /// <summary>
    /// 存酒订单-过期时间修改
    /// </summary>
    public class ChangeBeverageDepositExpiredDateDto
    {
        /// <summary>
        /// 存酒订单UID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 关联订单uid
        /// </summary>
        public long orderUid { get; set; }
        /// <summary>
        /// 订单备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 台号
        /// </summary>
        public string tableNo { get; set; }
        /// <summary>
        /// 台卡号
        /// </summary>
        public string tableCardNo { get; set; }
        /// <summary>
        /// 收银员
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 服务员
        /// </summary>
        public long? guiderUid { get; set; }
        /// <summary>
        /// 要设置过期时间的存酒商品
        /// </summary>
        public List<ChangeBeverageDepositExpiredDateItem> changeExpiredDateTimeItems { get; set; }
    }

    /// <summary>
    /// A null expiredDateTime is a valid value here, so a change list can clear an item's expiry as
    /// well as set a new one.
    /// </summary>
    public class ChangeBeverageDepositExpiredDateItem
    {
        /// <summary>
        /// 存酒商品UID
        /// </summary>
        public long orderItemId { get; set; }
        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime? expiredDateTime { get; set; }
    }

    /// <summary>
    /// 存酒订单-详情查询
    /// </summary>
    public class QueryBeverageDepositOrderDetailByUidRequestModel : BaseApiModel
    {
        /// <summary>
        /// 存酒订单UID列表
        /// </summary>
        public IEnumerable<long> orderUids { get; set; }
    }

    /// <summary>
    /// 存酒订单-查询
    /// </summary>
    public class QueryBeverageDepositOrderDetailsRequestModel : BaseApiModel
    {
        /// <summary>
        /// 起始时间
        /// </summary>
        public DateTime startTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime endTime { get; set; }
        /// <summary>
        /// 查询页数
        /// </summary>
        public int currentPage { get; set; }
        /// <summary>
        /// 页码
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// 查询关键词
        /// </summary>
        public string queryStr { get; set; }
    }


    /// <summary>
    /// 存酒订单-退酒
    /// </summary>
    public class TakeBeverageDepositToBackRequestModel : BaseApiModel
    {
        /// <summary>
        /// 传入退酒的对象
        /// </summary>
        public TakeBeverageDepositToBackDto dto { get; set; }
    }

    /// <summary>
    /// 存酒订单-退酒
    /// </summary>
    public class TakeBeverageDepositToBackDto
    {
        /// <summary>
        /// 存酒订单UID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 关联订单UID
        /// </summary>
        public long orderUid { get; set; }
        /// <summary>
        /// 存酒订单备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 收银员
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 退酒列表
        /// </summary>
        public List<TakeOutBeverageDepositToBackItem> toBackItems { get; set; }
    }

    /// <summary>
    /// 存酒订单-退酒商品
    /// </summary>
    public class TakeOutBeverageDepositToBackItem
    {
        /// <summary>
        /// 存酒商品UID
        /// </summary>
        public long orderItemId { get; set; }
        /// <summary>
        /// 退酒数量
        /// </summary>
        public decimal backQuantity { get; set; }
        /// <summary>
        /// 退酒总成本价
        /// </summary>
        public decimal toBackTotalBuyPrice { get; set; }

    }

    /// <summary>
    /// 存酒订单-提取
    /// </summary>
    public class TakeOutBeverageDepositOrderRequestModel : BaseApiModel
    {
        /// <summary>
        /// 传入提取对象
        /// </summary>
        public TakeOutBeverageDepositOrderDto dto { get; set; }
    }

    /// <summary>
    /// 存酒订单-提取
    /// </summary>
    public class TakeOutBeverageDepositOrderDto
    {
        /// <summary>
        /// 存酒订单UID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 关联订单UID
        /// </summary>
        public long orderUid { get; set; }
        /// <summary>
        /// 订单备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 台号
        /// </summary>
        public string tableNo { get; set; }
        /// <summary>
        /// 台卡号
        /// </summary>
        public string tableCardNo { get; set; }
        /// <summary>
        /// 收银员
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 服务员
        /// </summary>
        public long? guiderUid { get; set; }
        /// <summary>
        /// 提取存酒列表
        /// </summary>
        public List<TakeOutBeverageDepositOrderItem> takeItems { get; set; }
    }

    /// <summary>
    /// 存酒订单-提取商品
    /// </summary>
    public class TakeOutBeverageDepositOrderItem
    {
        /// <summary>
        /// 存酒商品UID
        /// </summary>
        public long orderItemId { get; set; }
        /// <summary>
        /// 提取数量
        /// </summary>
        public decimal takeQuantity { get; set; }
    }
}
