using System.Collections.Generic;

namespace PeltaLin.ProductModule.ViewModels.AddInventory
{
    /// <summary>
    /// The model of the goods-received slip the history prints (AddInventoryHistoryViewModel's
    /// CT_PrintTemplate: 操作时间, the item table, 描述信息, 总金额, 备注).
    /// </summary>
    public class StockFlowTemp
    {
        public string OperateTimeStr { get; set; }

        public List<StockFlowItemTemp> Items { get; } = new List<StockFlowItemTemp>();

        public string Description { get; set; }

        public decimal TotalAmount { get; set; }

        public string Remark { get; set; }
    }

    /// <summary>
    /// One product line of the goods-received slip (条码, 商品名称, 单价, 数量, 赠送数量, 单位).
    /// </summary>
    public class StockFlowItemTemp
    {
        public string Barcode { get; set; }

        public string ProductName { get; set; }

        public decimal? Price { get; set; }

        public decimal Quantity { get; set; }

        public decimal GiftQuantity { get; set; }

        public string UnitName { get; set; }
    }
}
