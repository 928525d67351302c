/*
 * Carries paging, filtering and ordering options for a product page query. The properties are
 * plain settable values, and WithPage is the only member with logic.
 */
namespace PosTouch.DAL
{
    public class ProducPagetQueryParameter
    {
        public int PageSize { get; set; }

        public long? CategoryId { get; set; }

        public bool IsHide { get; set; }

        /// <summary>
        /// 只查询有库存的数据.
        /// </summary>
        public bool IsShowEnoughStock { get; set; }

        /// <summary>
        /// 过滤无效商品
        /// </summary>
        public bool IsFilterCaseProduct { get; set; }

        /// <summary>
        /// 是否将多规格商品按组显示.
        /// </summary>
        public bool IsShowMultiSpecByGroup { get; set; }

        /// <summary>
        /// Sets PageIndex and PageSize together and returns the same instance, so it can be chained
        /// after an initializer, e.g. new ProducPagetQueryParameter { CategoryId = 5 }.WithPage(2,
        /// 20).
        /// </summary>
        public ProducPagetQueryParameter WithPage(int pageIndex,int pageSize)
        {
            this.PageIndex = pageIndex;
            this.PageSize = pageSize;
            return this;
        }

        /// <summary>
        /// Starts at 1 unless WithPage or the setter changes it.
        /// </summary>
        public int PageIndex { get; set; } = 1;

        /// <summary>
        /// 运营中(开店).用图片宫格显示商品时,传true时只显示开店中的商品.默认为true
        /// </summary>
        public bool IsCheckProductEnable { get; set; } = true;

        public bool IsAllCtry { get; set; }

        /// <summary>
        /// 是否去除出入库 入库退货的冲减单品增加数量的库存流水
        /// </summary>
        public bool FilterStockFlowOutReturn { get; set; }

        /// <summary>
        /// 是否排除断货商品
        /// </summary>
        public bool ExcludeStopSupplyProduct { get; set; }

        public string OrderSql { get; set; }

        public string SqlWhere { get; set; }

        public int RecordCount { get; set; }
    }
}
