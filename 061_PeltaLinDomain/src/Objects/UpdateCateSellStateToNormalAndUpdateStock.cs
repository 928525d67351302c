/*
 * Serializable API request holding a list of items, each pairing a product uid with a stock value.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    // 调取updateCateSellStateToNormalAndUpdateStock接口
    [Serializable]
    public class UpdateCateSellStateToNormalAndUpdateStock: BaseApiModel
    {
        public List<UpdateCateSellStateToNormalAndUpdateStockItem> items { get; set; }
    }

    public class UpdateCateSellStateToNormalAndUpdateStockItem
    {
        public long productUid { get; set; }

        public decimal productStock { get; set; }
    }
}
