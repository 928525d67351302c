using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 服务半成品抵扣模型，记录用来做半成品的商品、再制成品商品、抵扣要求等信息
    /// </summary>
    [Serializable]
    public class SemiFinishedProduct
    {
        /// <summary>
        /// 用户编号
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// uid
        /// </summary>
        public long Uid { get; set; }
        /// <summary>
        /// 半成品商品
        /// </summary>
        public long SemiFinishedProductUid { get; set; }
        /// <summary>
        /// 是否具备再制作品？1-有再制作品，0-无
        /// </summary>
        public int HasFinishedProduct { get; set; }
        /// <summary>
        /// 再制作品
        /// </summary>
        public long? FinishedProductUid { get; set; }
        /// <summary>
        /// 再制作品单位
        /// </summary>
        public long? FinishedProductUnitUid { get; set; }
        /// <summary>
        /// 再制作品用量
        /// </summary>
        public decimal? FinishedProductQuantity { get; set; }
        /// <summary>
        /// M-N制作数量
        /// </summary>
        public decimal? MnProduceQuantity { get; set; }
        /// <summary>
        /// 吃法次数(使用次数)
        /// </summary>
        public int? ShelfLife { get; set; }
        /// <summary>
        /// 剩余时间(分钟,配套吃法次数,吃法次数达到零时提醒的时间（分钟）)
        /// </summary>
        public int? ShelfLifeMinute { get; set; }
        /// <summary>
        /// 过期前多长时间提醒（分钟）
        /// </summary>
        public int? ExpiredRemindTime { get; set; }
        /// <summary>
        /// The parameterless constructor lets the serializer and data mappers build the object
        /// before setting properties; the Finished* and MnProduceQuantity fields are nullable so a
        /// row with HasFinishedProduct 0 can leave them unset.
        /// </summary>
        public SemiFinishedProduct()
        {
        }
    }
}
