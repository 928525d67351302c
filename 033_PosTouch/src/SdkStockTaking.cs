/*
 * Plain serializable data holders for a stock-taking record: a header with cashier, audit, plan
 * and time-range fields, a list of counted products, and per-product sales for a time range with
 * an optional per-batch breakdown. None of the types has behaviour beyond storing values, and
 * nullable members may be left unset.
 */
using System;

using System.Collections.Generic;


namespace PosTouch
{
    [Serializable]
    class SdkStockTaking
    {
        private Int64 _cashierUid;

        public Int64 cashierUid
        {
            get { return _cashierUid; }
            set { _cashierUid = value; }
        }

        /// <summary>
        /// Nothing initialises this list, so it stays null until assigned and readers must check it
        /// before iterating.
        /// </summary>
        private List<SdkStockTakingItems> _sdkStockTakingItems;

        public List<SdkStockTakingItems> sdkStockTakingItems
        {
            get { return _sdkStockTakingItems; }
            set { _sdkStockTakingItems = value; }
        }

        /// <summary>
        /// Non-nullable, so an unset value reads as 0 rather than being distinguishable as missing.
        /// </summary>
        public int operateType { get; set; }

        public string markName { get; set; }

        /// <summary>
        /// Nullable, so null means not provided, which is distinct from an id of 0.
        /// </summary>
        public Int64? stockTaingGroupUid { get; set; }

        public string remark { get; set; }

        public List<SdkStockTakingUnExistsProduct> unExistsProducts { get; set; }

        public Int64? stocktakingtemplateId { get; set; }

        public Int64? auditCashierUid { get; set; }

        public DateTime? createdDateTime { get; set; }

        public Int64? stockTakingPlanUid { get; set; }

        /// <summary>
        /// These counts are nullable and stay null unless assigned.
        /// </summary>
        public int? zeroStockTaingQuantity { get; set; }

        public int? needStockTakingQuantity { get; set; }

        public int? realStockTakingQuantity { get; set; }

        public int? leaveStockTakingQuantity { get; set; }

        public int? productNewAddQuantity { get; set; }

        public int stockTakingType { get; set; }

        /// <summary>
        /// Non-nullable DateTime, so an unset start or end reads as DateTime.MinValue.
        /// </summary>
        public DateTime startDatetime { get; set; }

        public DateTime endDatetime { get; set; }

        public int? timeRangeSellProducts { get; set; }

        public decimal? leaveStockTakingQuantityRate { get; set; }

        public int? status { get; set; }

        public DateTime? auditDatetime { get; set; }

        public string auditRemark { get; set; }

        public List<Int64> leaveStockTakingProductUids { get; set; }

        public List<Int64> timeRangeSellProductUids { get; set; }

        public List<SdkStockTakingTimeRangeProductSellQuantity> timeRangeProductSellQuantites { get; set; }

    }

    /// <summary>
    /// 统一使用这个类-比较方便
    /// </summary>
    [Serializable]
    class SdkStockTakingItems
    {
        /// <summary>
        /// Declaring the two-argument constructor removes the implicit parameterless one, so this
        /// restores construction without arguments; productUid and newStock then default to 0.
        /// </summary>
        public SdkStockTakingItems()
        {
        }

        /// <summary>
        /// For example, new SdkStockTakingItems(42, 5m) yields productUid 42 and newStock 5, with
        /// every nullable member and productSns left null.
        /// </summary>
        public SdkStockTakingItems(Int64 pUId, decimal nStock)
        {
            this.productUid = pUId;
            this.newStock = nStock;
        }

        private Int64 _productUid;

        /// <summary>
        /// 产品Uid
        /// </summary>
        public Int64 productUid
        {
            get { return _productUid; }
            set { _productUid = value; }
        }

        private decimal _newStock;

        /// <summary>
        /// 此产品的盘点数量
        /// </summary>
        public decimal newStock
        {
            get { return _newStock; }
            set { _newStock = value; }
        }

        /// <summary>
        /// 盘点前原来的数量
        /// </summary>
        public decimal? takingStock { get; set; }

        /// <summary>
        /// 盘点的单位
        /// </summary>
        public Int64? takingStockUnitUid { get; set; }

        /// <summary>
        /// 此盘点的卡
        /// </summary>
        public List<string> productSns { get; set; }

        /// <summary>
        /// 此SN的旧数量
        /// </summary>
        public decimal? oldStock { get; set; }
    }

    [Serializable]
    public class SdkStockTakingTimeRangeProductSellQuantity
    {
        /// <summary>
        /// Holds the same sales counters as the outer class, split by batch number.
        /// </summary>
        [Serializable]
        public class SdkStockTakingTimeRangeProducBatchSellQuantity
        {
            public string batchNo;
            public int sellQuantity;
            public int refundQuantity;
            public int reverseSellQuantity;
            public int reverseRefundQuantity;
            public decimal totalSales;
        }

        /// <summary>
        /// Public fields rather than properties; the int counters default to 0 and the batch list
        /// to null.
        /// </summary>
        public Int64 productUid;
        public int sellQuantity;
        public int refundQuantity;
        public int reverseSellQuantity;
        public int reverseRefundQuantity;
        public decimal totalSales;
        public List<SdkStockTakingTimeRangeProducBatchSellQuantity> productBatchSellQuantities;
    }
}
