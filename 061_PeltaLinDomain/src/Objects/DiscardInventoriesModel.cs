/*
 * Holds the query for discarded stock and its result. A request gives a time window, and the
 * response returns a list of discard records. Each record is linked by discardInventoryId to its
 * item lines, and each line holds product, unit, quantity, prices and a reason uid. A line also
 * carries its own items list, so lines can nest to any depth.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 获取废弃商品请求
    /// </summary>
    [Serializable]
    public partial class QueryDiscardInventoriesRequestModel : BaseApiModel
    {
        /// <summary>
        /// The window is passed through as given; nothing here checks that startTime precedes
        /// endTime.
        /// </summary>
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
    }

    /// <summary>
    /// 获取废弃商品响应
    /// </summary>
    [Serializable]
    public class QueryDiscardInventoriesResponseModel : ApiResult
    {
        public List<DiscardInventoryVo> data { get; set; }
    }

    [Serializable]
    public partial class DiscardInventoryVo
    {
        public long id { get; set; }
        public long userId { get; set; }
        public long cashierUid { get; set; }
        public DateTime createdDateTime { get; set; }
        public string remarks { get; set; }
        public List<DiscardInventoryItem> items { get; set; }
    }

    [Serializable]
    public partial class DiscardInventoryItem
    {
        public long id { get; set; }
        public long userId { get; set; }
        public long discardInventoryId { get; set; }
        public int isCaseProduct { get; set; }
        public long releateItemId { get; set; }
        public long productUid { get; set; }
        public long productUnitUid { get; set; }
        public decimal quantity { get; set; }
        public decimal buyPrice { get; set; }
        public decimal sellPrice { get; set; }
        public long reasonUid { get; set; }
        /// <summary>
        /// baseUnitQuantity sits beside quantity and productUnitUid, so the amount can be read in
        /// the chosen unit or in the base unit.
        /// </summary>
        public decimal baseUnitQuantity { get; set; }
        /// <summary>
        /// Child lines use the same type as their parent, so code that walks them must recurse and
        /// must handle a null list.
        /// </summary>
        public List<DiscardInventoryItem> items { get; set; }
    }
}
