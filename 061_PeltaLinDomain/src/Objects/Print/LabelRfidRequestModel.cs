/*
 * Request and response shapes for RFID label quotas. LabelRfidRequestModel asks for a quantity for
 * each product. LabelRfidItemResponseModel returns the user, product, start id and allotted count.
 * LabelCancelRfidRequestModel lists, for each product, the nowId and endId to cancel.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.Print
{
    /// <summary>
    /// 新增RFID标签刻印配额
    /// </summary>
    [Serializable]
    public class LabelRfidRequestModel : BaseApiModel
    {
        /// <summary>
        /// One entry for each product, each stating how many labels it asks for.
        /// </summary>
        public List<LabelRfidItemModel> list { get; set; }
    }

    [Serializable]
    public class LabelRfidItemModel
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 申请数量
        /// </summary>
        public int quantity { get; set; }
    }

    /// <summary>
    /// The server's answer for one product: allotted labels begin at start and number quantity.
    /// </summary>
    [Serializable]
    public class LabelRfidItemResponseModel
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public long userId { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 起始ID
        /// </summary>
        public int start { get; set; }
        /// <summary>
        /// 分配数量
        /// </summary>
        public int quantity { get; set; }
    }

    [Serializable]
    public class LabelCancelRfidRequestModel : BaseApiModel
    {
        /// <summary>
        /// One cancel entry for each product, bounded by nowId and endId.
        /// </summary>
        public List<LabelCancelRfidItemModel> list { get; set; }
    }

    [Serializable]
    public class LabelCancelRfidItemModel
    {
        public long productUid { get; set; }
        public int nowId { get; set; }
        public int endId { get; set; }
    }
}
