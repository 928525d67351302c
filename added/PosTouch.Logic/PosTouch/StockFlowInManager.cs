using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// The stock-in (进货) of the goods-received list: the lines go to the store server as a stock flow
    /// (V_StockFlow, APIMethor.METHOR_STOCKFLOWS, with the store account like the other "pad" calls);
    /// once the server has taken it in (not only asked for approval), the till's own stock of each
    /// product rises by the quantity and gift quantity taken in, in the product's base unit.
    /// Held in no part; written from the goods-received summary's submit (AddInventorySummaryViewModel.Confirm).
    /// </summary>
    internal static class StockFlowInManager
    {
        /// <summary>One line taken in: the product, its unit, the quantities and the prices.</summary>
        internal class StockInLine
        {
            public long ProductUid { get; set; }
            public long CategoryUid { get; set; }
            public string Barcode { get; set; }
            public string Name { get; set; }
            public long UnitUid { get; set; }
            public string Unit { get; set; }
            public decimal Quantity { get; set; }
            public decimal GiftQuantity { get; set; }
            public decimal? BuyPrice { get; set; }
            public decimal? SellPrice { get; set; }
            public long SupplierUid { get; set; }
            public string BatchNo { get; set; }
            public string ProductionDate { get; set; }
            public string ExpiryDate { get; set; }
            public string Remark { get; set; }
        }

        /// <summary>The goods-received list's lines (InventoryItemViewModel) taken in.</summary>
        internal static bool? StockIn(IList<StockProduct> lines, decimal paid, string remark, bool confirmationRequired, int noUpdateProductSupplier, long flowUid, out string msg)
        {
            var stockInLines = lines.Select(line => new StockInLine
            {
                ProductUid = line.UId,
                CategoryUid = line.CategoryUId,
                Barcode = line.BelongProduct?.barcode ?? line.Barcode,
                Name = line.Name,
                UnitUid = line.UnitUId,
                Unit = line.Unit,
                Quantity = line.Stock ?? 0,
                GiftQuantity = line.GiftUnitQuantity ?? 0,
                BuyPrice = line.BuyPrice,
                SellPrice = line.SellPrice,
                SupplierUid = line.supplierId,
                BatchNo = line.BatchNo,
                ProductionDate = line.ProductionDate,
                ExpiryDate = line.ExpiryDate,
                Remark = line.Remark,
            }).ToList();
            return StockIn(stockInLines, paid, remark, confirmationRequired, noUpdateProductSupplier, flowUid, out msg);
        }

        /// <summary>
        /// true: taken in; false: refused (msg says why); null: no answer from the server (the
        /// outcome is unknown).
        /// </summary>
        internal static bool? StockIn(IList<StockInLine> lines, decimal paid, string remark, bool confirmationRequired, int noUpdateProductSupplier, long flowUid, out string msg)
        {
            msg = string.Empty;
            Owner account = SecurityContext.Account;
            var flow = new V_StockFlow
            {
                account = account?.Account,
                password = account?.Password,
                uid = flowUid,
                paid = paid,
                confirmationRequired = confirmationRequired,
                remark = remark,
                cashierUid = SecurityContext.Cashier?.UId ?? 0,
                noUpdateProductSupplier = noUpdateProductSupplier,
                OperateDateTime = DateTime.Now,
            };
            foreach (var line in lines)
            {
                flow.stockFlowsInItems.Add(new StockFlowsItem
                {
                    productUid = line.ProductUid,
                    categoryUid = line.CategoryUid,
                    updateStock = line.Quantity,
                    giftUnitQuantity = line.GiftQuantity,
                    buyPrice = line.BuyPrice,
                    supplierUid = line.SupplierUid,
                    barcode = line.Barcode,
                    sellPrice = line.SellPrice,
                    productName = line.Name,
                    productUnitUid = line.UnitUid,
                    productUnitName = line.Unit,
                    batchNo = line.BatchNo,
                    productionDate = line.ProductionDate,
                    expiryDate = line.ExpiryDate,
                    remark = line.Remark,
                });
            }

            string answer;
            try
            {
                answer = WebHelper.RequestUrl(APIHelper.GetApiUrl(APIMethor.METHOR_STOCKFLOWS), JsonHelper.ToJson(flow), 30000);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("进货提交无应答：" + ex.ToString());
                msg = ex.Message;
                return null;
            }
            JsonResult result = string.IsNullOrEmpty(answer) ? null : JsonHelper.ToObject<JsonResult>(answer);
            if (result == null)
            {
                msg = "服务器没有返回数据";
                return null;
            }
            if (result.Status != Status.success)
            {
                msg = result.Message;
                LoggerFactory.GetLogger().ErrorAsync("进货提交失败：" + msg);
                return false;
            }
            if (!confirmationRequired)
            {
                RaiseLocalStock(lines);
            }
            return true;
        }

        /// <summary>Adds each line's quantity and gift quantity (in base units) to the product's stock in posDB.</summary>
        private static void RaiseLocalStock(IList<StockInLine> lines)
        {
            bool isExistsProductUnit;
            Dictionary<string, decimal> exchanges = ProductUnitService.GetProductUnitExchange(out isExistsProductUnit);
            var added = new Dictionary<long, decimal>();
            foreach (var line in lines)
            {
                decimal factor;
                if (!exchanges.TryGetValue(line.ProductUid + "-" + line.UnitUid, out factor) || factor <= 0)
                {
                    factor = 1;
                }
                decimal quantity = (line.Quantity + line.GiftQuantity) * factor;
                added[line.ProductUid] = (added.ContainsKey(line.ProductUid) ? added[line.ProductUid] : 0) + quantity;
            }
            var stocks = added.ToDictionary(o => o.Key, o => ProductService.GetProductStock(o.Key) + o.Value);
            ProductService.ModifyStockByProductId(stocks);
        }
    }
}
