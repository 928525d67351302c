using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询报损单详情请求
    /// </summary>
    [Serializable]
    public class QueryDiscardInventoryByIdRequestModel : BaseApiModel
    {
        /// <summary>
        /// 操作单的 ICQ 报损单Uid
        /// </summary>
        public long discardInventoryId { get; set; }
    }
    /// <summary>
    /// 查询报损单详情返回
    /// </summary>
    [Serializable]
    public class QueryDiscardInventoryByIdResponseModel : ApiResult
    {
        /// <summary>
        /// The loss report group, holding the report itself and any reversal reports raised against
        /// it.
        /// </summary>
        public DiscardInventoryGroupDto data { get; set; }
    }

    /// <summary>
    /// 报损单组合
    /// </summary>
    [Serializable]
    public class DiscardInventoryGroupDto
    {
        /// <summary>
        /// 本据
        /// </summary>
        public DiscardInventoryDetailVo discardInventoryVo { get; set; }
        /// <summary>
        /// 抵消单
        /// </summary>
        public List<DiscardInventoryDetailVo> reverseDiscardInventories { get; set; }
    }
        /// <summary>
        /// 报损单详情
        /// </summary>
        [Serializable]
        public class DiscardInventoryDetailVo
        {
            /// <summary>
            /// 报损单主键
            /// </summary>
            public long id { get; set; }
            /// <summary>
            /// 店铺账套用户 ID
            /// </summary>
            public long userId { get; set; }
            /// <summary>
            /// 操作报损人员的 ICQ uid
            /// </summary>
            public long cashierUid { get; set; }
            /// <summary>
            /// 单据创建时间
            /// </summary>
            public DateTime createdDateTime { get; set; }
            /// <summary>
            /// 单据更新时间（最后一个操作人的更新时间）
            /// </summary>
            public DateTime updateTime { get; set; }
            /// <summary>
            /// 备注
            /// </summary>
            public string remarks { get; set; }
            /// <summary>
            /// 报损单状态 1待确认 2已确认 3已取消 4变更待确认
            /// </summary>
            public int status { get; set; }
            /// <summary>
            /// 1按采购价 2按零售价
            /// </summary>
            public int submitType { get; set; }
            /// <summary>
            /// 报损单明细
            /// </summary>
            public List<DiscardInventoryItem> items { get; set; }
        }
        /// <summary>
        /// 报损单明细报损对象
        /// </summary>
        [Serializable]
        public class DiscardInventoryItemQuery
        {
            /// <summary>
            /// Primary key of this line.
            /// </summary>
            public long id { get; set; }
            /// <summary>
            /// Store account user that owns this line.
            /// </summary>
            public long userId { get; set; }
            /// <summary>
            /// 报损单主键
            /// </summary>
            public long discardInventoryId { get; set; }
            /// <summary>
            /// 是否 pc 端的箱规商品，0非，1是
            /// </summary>
            public int isCaseProduct { get; set; }
            /// <summary>
            /// 关联主键，比如箱规商品明细就是对应商品明细的 id
            /// </summary>
            public long releateItemId { get; set; }
            /// <summary>
            /// 报损商品为了兼容非箱规单物品商品 id
            /// </summary>
            public long productUid { get; set; }
            /// <summary>
            /// 商品计量单位 ICQ
            /// </summary>
            public long productUnitUid { get; set; }
            /// <summary>
            /// 报损数量
            /// </summary>
            public decimal quantity { get; set; }
            /// <summary>
            /// 成本价 UnitCost
            /// </summary>
            public decimal buyPrice { get; set; }
            /// <summary>
            /// 零售价
            /// </summary>
            public decimal sellPrice { get; set; }
            /// <summary>
            /// 报损原因 ICQ
            /// </summary>
            public long reasonUid { get; set; }
            /// <summary>
            /// 报损件数
            /// </summary>
            public decimal baseUnitQuantity { get; set; }
        }

        /// <summary>
        /// 修改报损
        /// </summary>
        [Serializable]
        public class UpdateDiscardRequestModel : BaseApiModel
        {
            /// <summary>
            /// Wraps the update body so it is sent as a nested object rather than as top-level
            /// fields.
            /// </summary>
            public UpdateDiscardRequestDto updateDto { get; set; }
        }
        /// <summary>
        /// 修改报损请求对象
        /// </summary>
        [Serializable]
        public class UpdateDiscardRequestDto
        {
            /// <summary>
            /// 店铺报损单 icq 主键
            /// </summary>
            public long uid { get; set; }
            /// <summary>
            /// 操作修改报损人员的 ICQ
            /// </summary>
            public long cashierUid { get; set; }
            /// <summary>
            /// 报损单 id
            /// </summary>
            public long discardInventoryId { get; set; }
            /// <summary>
            /// 修改后的明细
            /// </summary>
            public List<UpdateDiscardItem> updateItems { get; set; }
        }
        /// <summary>
        /// 修改后的明细信息
        /// </summary>
        [Serializable]
        public class UpdateDiscardItem
        {
            /// <summary>
            /// 报损单明细中存在的明细的 ICQ，若为空则添加
            /// </summary>
            public long itemId { get; set; }
            /// <summary>
            /// 单位 ICQ
            /// </summary>
            public long productUnitUid { get; set; }
            /// <summary>
            /// 数量
            /// </summary>
            public decimal quantity { get; set; }
            /// <summary>
            /// 报损原因 ICQ
            /// </summary>
            public long reasonUid { get; set; }
        }
        /// <summary>
        /// 批次报损明细信息
        /// </summary>
        [Serializable]
        public class UpdateDiscardItemBatch
        {
            /// <summary>
            /// 报损批次 ICQ 主键
            /// </summary>
            public int discardInventoryProductBatchId { get; set; }
            /// <summary>
            /// 批次 ICQ
            /// </summary>
            public long productBatchUid { get; set; }
            /// <summary>
            /// 商品规格 ICQ
            /// </summary>
            public long productUnitUid { get; set; }
            /// <summary>
            /// 报损数量
            /// </summary>
            public decimal quantity { get; set; }
        }

        /// <summary>
        /// 取消报损
        /// </summary>
        [Serializable]
        public class CancelDiscardRequestModel : BaseApiModel
        {
            /// <summary>
            /// 报损单主键 ICQ
            /// </summary>
            public long discardInventoryId { get; set; }
            /// <summary>
            /// Store-side key of the loss report, kept next to the report id.
            /// </summary>
            public long uid { get; set; }
            /// <summary>
            /// 操作取消报损的人员 ICQ
            /// </summary>
            public long cashierUid { get; set; }
        }
        /// <summary>
        /// 冲销报损
        /// </summary>
        [Serializable]
        public class ReverseDiscardRequestModel  :BaseApiModel
        {
            /// <summary>
            /// 报损单主键 ICQ
            /// </summary>
            public long discardInventoryId { get; set; }
            /// <summary>
            /// Store-side key of the loss report, kept next to the report id. The reversal also
            /// repeats the pricing basis, with the same 1/2 meaning as on the report.
            /// </summary>
            public long uid { get; set; }
        /// <summary>
        /// 操作冲销报损的人员 ICQ
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 1按采购价 2按零售价
        /// </summary>
        public int submitType { get; set; }
    }
    /// <summary>
    /// 报损对象
    /// </summary>
    [Serializable]
    public class DiscardInventoryRequestModel :BaseApiModel
    {
        /// <summary>
        /// 操作入库记录的收银员的 ICQ
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 操作确认报损的收银员 ICQ
        /// </summary>
        public long? confirmCashierUid;
        /// <summary>
        /// 报损时间
        /// </summary>
        public DateTime createdDateTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remarks { get; set; }
        /// <summary>
        /// 报损明细
        /// </summary>
        public List<DiscardInventoryItem> items { get; set; }
        // 报损按什么方式 1按采购价 2按零售价
        public int submitType { get; set; }
        /// <summary>
        /// 原始报损订单主键，当变更报损时。最初报损的报损主键
        /// </summary>
        public long? originalDiscardInventoryId { get; set; }
        }

        /// <summary>
        /// 批次相关数据
        /// </summary>
        [Serializable]
        public class DiscardInventoryProductBatch
        {
            /// <summary>
            /// 批次 ICQ
            /// </summary>
            public long productBatchUid { get; set; }
            /// <summary>
            /// 商品规格 ICQ
            /// </summary>
            public long productUnitUid { get; set; }
            /// <summary>
            /// 报损数量
            /// </summary>
            public decimal quantity { get; set; }
        }
    }
