using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// One counted line; the plain fields hold the counted unit's values and the Product-prefixed
    /// fields the product's own base values.
    /// </summary>
    class StockTakingItem
    {       
        /// <summary>
        /// 商品UID
        /// </summary>
        internal long ProductUid { get; set; }

        /// <summary>
        /// 商品单位UID
        /// </summary>
        internal long UnitUid { get; set; }

        /// <summary>
        /// 商品单位名称
        /// </summary>
        internal string UniName { get; set; }

        /// <summary>
        /// 商品售价
        /// </summary>
        internal decimal SellPrice { get; set; }

        /// <summary>
        /// 盘点后的商品库存
        /// </summary>
        internal decimal Stock { get; set; }

        /// <summary>
        /// 商品单位UID
        /// </summary>
        internal long ProductUnitUid { get; set; }

        /// <summary>
        /// 商品单位名称
        /// </summary>
        internal string ProductUnitName { get; set; }

        /// <summary>
        /// 商品售价
        /// </summary>
        internal decimal ProductSellPrice { get; set; }

        /// <summary>
        /// 商品库存
        /// </summary>
        internal decimal ProductStock { get; set; }

        /// <summary>
        /// 手动盘点后新库存
        /// </summary>
        internal decimal NewStock { get; set; }

        /// <summary>
        /// Stored with the cache entry alongside product and unit Uid.
        /// </summary>
        internal long RepeatUid { get; set; }

        internal string Name { get; set; }

        internal string Barcode { get; set; }

        internal string Attribute6 { get; set; }

        internal long CategoryUid { get; set; }

    }
}
