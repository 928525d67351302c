namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Collections.Generic;
    /// <summary>
    /// 售出信息查询 （分页）
    /// </summary>
    [Serializable]
    public class QuerySellInfoPageResponseModel
    {

        /// <summary>
        /// 当前页
        /// </summary>
        public int currPage { get; set; }

        /// <summary>
        /// 查询数量
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public int totalSize { get; set; }

        /// <summary>
        /// 售出信息
        /// </summary>
        public List<SellInfoPage> result { get; set; }
    }

    /// <summary>
    /// One gift package sale. refundStatus and refundInfoUid are both null until a refund exists,
    /// so callers should check for null before reading either. operateType 0 marks an internal
    /// order and 1 an external one.
    /// </summary>
    [Serializable]
    public class SellInfoPage
    {

        /// <summary>
        /// 收银员
        /// </summary>
        public string cashierName { get; set; }

        /// <summary>
        /// 收银员编号
        /// </summary>
        public string cashierNumber { get; set; }

        /// <summary>
        /// 收银编号
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string customerName { get; set; }

        /// <summary>
        /// 客户编号
        /// </summary>
        public string customerNumber { get; set; }

        /// <summary>
        /// 客户编号
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 用户自增编号
        /// </summary>
        public long customerUserId { get; set; }

        /// <summary>
        /// 提交时间
        /// </summary>
        public DateTime dateTime { get; set; }

        /// <summary>
        /// 外部订单号
        /// </summary>
        public string externalOrderNo { get; set; }

        /// <summary>
        /// 自增编号
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 本地订单号
        /// </summary>
        public string localOrderNo { get; set; }

        /// <summary>
        /// 内外单标记 0 内单 1 外单
        /// </summary>
        public int operateType { get; set; }

        /// <summary>
        /// 收款方式
        /// </summary>
        public int payMethodCode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 售出信息编号(父编号)
        /// </summary>
        public long sellInfoUid { get; set; }

        /// <summary>
        /// 合计金额
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// uid 
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 用户自增编号
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// 退货状态
        /// </summary>
        public int? refundStatus { get; set; }

        /// <summary>
        /// 退货单号uid
        /// </summary>
        public long? refundInfoUid { get; set; }

        /// <summary>
        /// 售出详情
        /// </summary>
        public List<SellInfoItem> items { get; set; }

    }

    /// <summary>
    /// One package line inside a sale. totalAmount is stored rather than computed, and normally
    /// equals price times quantity: 3 packages at 19.90 give 59.70.
    /// </summary>
    [Serializable]
    public class SellInfoItem
    {

        /// <summary>
        /// 礼包名称
        /// </summary>
        public string giftPackageName { get; set; }

        /// <summary>
        /// 售出的礼包记录uid
        /// </summary>
        public long giftPackageSellInfoUid { get; set; }

        /// <summary>
        /// 售出单价
        /// </summary>
        public decimal giftPackageSellPrice { get; set; }

        /// <summary>
        /// 售出数量
        /// </summary>
        public decimal giftPackageSellQuantity { get; set; }

        /// <summary>
        /// 礼包uid
        /// </summary>
        public long giftPackageUid { get; set; }

        /// <summary>
        /// 用户礼包自增编号
        /// </summary>
        public long giftPackageUserId { get; set; }

        /// <summary>
        /// 自增编号
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 合计金额
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 用户自增编号
        /// </summary>
        public long userId { get; set; }
    }
}
