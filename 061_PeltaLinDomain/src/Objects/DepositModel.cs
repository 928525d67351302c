using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Cancels a deposit by uid; paymentId picks which payment is being cancelled.
    /// </summary>
    public class DepositCancelRequestModel : BaseApiModel
    {
        /// <summary>
        /// Uid of the deposit being cancelled.
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// Payment gateway id, matching the paymentId used on activation records.
        /// </summary>
        public string paymentId { get; set; }
        /// <summary>
        /// Cashier who performs the cancel.
        /// </summary>
        public long cashierUid { get; set; }
    }
    /// <summary>
    /// Pays part of a bill out of a deposit balance.
    /// </summary>
    public class DepositPayRequestModel : BaseApiModel
    {
        /// <summary>
        /// Amount drawn from the deposit, not the whole bill.
        /// </summary>
        public decimal amount { get; set; }
        public long uid { get; set; }
        public string paymentId { get; set; }
        public long cashierUid { get; set; }
        /// <summary>
        /// Serial number of the ticket being paid.
        /// </summary>
        public string sn { get; set; }
    }
    /// <summary>
    /// 会员储值详情查询请求
    /// </summary>
    [Serializable]
    public class DepositQueryRequestModel : BaseApiModel
    {
        /// <summary>
        /// 手机号
        /// </summary>
        public string phone { get; set; }
    }

    /// <summary>
    /// 会员储值详情
    /// </summary>
    public class DepositDTO
    {
        /// <summary>
        /// 储值时间
        /// </summary>
        public DateTime createDateTime { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string tel { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 储值金额
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal balance { get; set; }
        /// <summary>
        /// 储值状态
        /// </summary>
        public int status { get; set; }
    }
    /// <summary>
    /// Refund keyed by deposit uid; unlike the per-item refund to a customer, it carries no
    /// amounts.
    /// </summary>
    public class DepositRefundRequestModel : BaseApiModel
    {
        /// <summary>
        /// Deposit uid to refund.
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// Payment gateway id to route the refund through.
        /// </summary>
        public string paymentId { get; set; }
        /// <summary>
        /// Cashier who performs the refund.
        /// </summary>
        public long cashierUid { get; set; }
    }
    /// <summary>
    /// Time bounds are passed as strings, so their format is fixed by the server, not by DateTime.
    /// </summary>
    public class DepositPageRequestModel : BaseApiModel
    {
        public string startTimeStr { get; set; }
        public string endTimeStr { get; set; }
        /// <summary>
        /// Null means no status filter is applied.
        /// </summary>
        public int? status { get; set; }
        /// <summary>
        /// Optional table number filter.
        /// </summary>
        public string tableNumber { get; set; }
        /// <summary>
        /// Free-text search term.
        /// </summary>
        public string keyword { get; set; }
        /// <summary>
        /// Page size and page number follow DepositPageResponseModel, where pages count from 1.
        /// </summary>
        public int pageSize   { get; set; }
        /// <summary>
        /// Page number to fetch, counting from 1.
        /// </summary>
        public int curPage { get; set; }
    }
    /// <summary>
    /// Fetches one deposit, with its change log, by uid.
    /// </summary>
    public class DepositDetailRequestModel : BaseApiModel
    {
        /// <summary>
        /// Uid of the deposit to fetch.
        /// </summary>
        public long uid { get; set; }
    }
    /// <summary>
    /// Returns money to a customer, split across one or more payment methods.
    /// </summary>
    public class DepositRefundToCustomerRequestModel : BaseApiModel
    {
        /// <summary>
        /// Uid of the deposit the refund comes from.
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// Cashier who performs the refund.
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// One entry per payment channel used for the refund.
        /// </summary>
        public List<Items> items { get; set; }
        /// <summary>
        /// One refund leg, holding its own amount and payment references.
        /// </summary>
        public class Items
        {
            /// <summary>
            /// Amount returned through this payment method.
            /// </summary>
            public decimal amount { get; set; }
            /// <summary>
            /// External order number for this leg.
            /// </summary>
            public string externalOrderNo { get; set; }
            /// <summary>
            /// Local order number for this leg.
            /// </summary>
            public string localOrderNo { get; set; }
            /// <summary>
            /// Raw result text from the payment device, stored as given.
            /// </summary>
            public string payDeviceResult { get; set; }
            /// <summary>
            /// A long here, while DepositPayment.paymentCode is an int.
            /// </summary>
            public long paymentCode { get; set; }
            /// <summary>
            /// Display name of the payment method.
            /// </summary>
            public string paymentName { get; set; }
        }
    }
    /// <summary>
    /// 会员储值
    /// </summary>
    [Serializable]
    public class DepositSaveRequestModel : BaseApiModel
    {
        /// <summary>
        /// 手机号
        /// </summary>
        public string tel { get; set; }
        /// <summary>
        /// 区域名称
        /// </summary>
        public string areaName { get; set; }
        /// <summary>
        /// 餐桌号
        /// </summary>
        public string tableNumber { get; set; }
        /// <summary>
        /// 账单号
        /// </summary>
        public string billNumber { get; set; }
        /// <summary>
        /// 会员编号
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 收银员编号
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 储值时间
        /// </summary>
        public DateTime createDatetime { get; set; }
        /// <summary>
        /// 储值项目
        /// </summary>
        public List<DepositPayment> items { get; set; }
    }
    /// <summary>
    /// 储值项目支付明细
    /// </summary>
    [Serializable]
    public class DepositPayment
    {
        /// <summary>
        /// 支付类型
        /// </summary>
        public int paymentCode { get; set; }
        /// <summary>
        /// 支付类型名称
        /// </summary>
        public string paymentName { get; set; }
        /// <summary>
        /// 本地订单编号
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// 外部订单编号
        /// </summary>
        public string externalOrderNo { get; set; }
        /// <summary>
        /// 支付结果
        /// </summary>
        public string payDeviceResult { get; set; }
        /// <summary>
        /// 储值金额
        /// </summary>
        public decimal amount { get; set; }
    }
    /// <summary>
    /// 会员储值分页结果
    /// </summary>
    [Serializable]
    public class DepositPageResponseModel : ApiResult
    {
        /// <summary>
        /// 当前页码，从1开始
        /// </summary>
        public int curPage { get; set; }
        /// <summary>
        /// 页大小
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// 总大小
        /// </summary>
        public int totalSize { get; set; }
        /// <summary>
        /// 会员储值数据
        /// </summary>
        public List<DepositPage> result { get; set; }
    }
    /// <summary>
    /// 会员储值分页结果
    /// </summary>
    [Serializable]
    public class DepositPage
    {
        /// <summary>
        /// 会员储值编号
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string tel { get; set; }
        /// <summary>
        /// 储值金额
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// 累计储值金额
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal balance { get; set; }
        /// <summary>
        /// 储值状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDatetime { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 收银员名称
        /// </summary>
        public string cashierName { get; set; }
        /// <summary>
        /// 餐桌名称
        /// </summary>
        public string tableName { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// History of changes to this deposit, such as payments and refunds.
        /// </summary>
        public List<DepositLog> changeList { get; set; }
    }
    [Serializable]
    public class DepositLog 
    {
        /// <summary>
        /// Kind of change; its meaning is set by the server.
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// Amount moved by this change.
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// Payment method code used for this change.
        /// </summary>
        public int paymentCode { get; set; }
        /// <summary>
        /// Display name of the payment method.
        /// </summary>
        public string paymentName { get; set; }
        /// <summary>
        /// Already formatted as a string, so it cannot be sorted as a date without parsing.
        /// </summary>
        public string changeCreateDatetime { get; set; }
        /// <summary>
        /// Local order number for this change.
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// External order number for this change.
        /// </summary>
        public string externalOrderNo { get; set; }
        /// <summary>
        /// Raw result text from the payment device.
        /// </summary>
        public string payDeviceResult { get; set; }
        /// <summary>
        /// Name of the cashier who made the change.
        /// </summary>
        public string cashierName { get; set; }
    }
}
