namespace PosTouch.DAL
{
    /// <summary>
    /// Options for product matching. Every flag starts false and every id starts null, except
    /// CanPrecision, which starts true, and MaxQueryCount, which starts at -1.
    /// </summary>
    public class ProductMatchingQuery
    {
        public long? CategoryUId { get; set; }

        public long[] CategoryUIds { get; set; }

        public bool HasChild { get; set; }

        /// <summary>
        /// 是否是点单时查询商品.点单时会挑选商品设置里的'点单时对客户端隐藏'
        /// </summary>
        public bool IsOrder { get; set; }

        /// <summary>
        /// 传true时,查询出含有隐藏的商品,传false只查询非隐藏的
        /// </summary>
        public bool IsHide { get; set; }

        /// <summary>
        /// 是否为预约下单
        /// </summary>
        public bool IsAppointment { get; set; }

        public string SqlWhere { get; set; }

        /// <summary>
        /// 签出隐藏的.点单时,在点单中心隐藏的商品需要被排除.
        /// </summary>
        public bool IsCategoryHideFromClient { get; set; }


        public bool IsSnQuery { get; set; }

        /// <summary>
        /// 模糊匹配
        /// </summary>
        public bool FuzzyMatching { get; set; }

        public bool IsMultipleSpecifications { get; set; }

        /// <summary>
        /// 是否只查询启用的商品
        /// </summary>
        public bool CanPrecision { get; set; } = true;

        /// <summary>
        /// 是否过满足查询条件的商品
        /// </summary>
        public bool IsHideFromOrder { get; set; }

        /// <summary>
        /// 发起请求的桌位.在商品目录中设置的指定桌位播放
        /// </summary>
        public long? TableUid { get; set; }

        public bool ExcludeStopSupplyProduct { get; set; }

        /// <summary>
        /// 查询数量限制。-1代表不限制
        /// </summary>
        public int MaxQueryCount { get; set; } = -1;

        /// <summary>
        /// 是否去除出入库 入库退货的冲减单品增加数量的库存流水
        /// </summary>
        public bool FilterStockFlowOutReturn { get; set; }

        /// <summary>
        /// 是否限制基础资料商品权限
        /// </summary>
        public bool LimitProductAuth { get; set; }
    }
}
