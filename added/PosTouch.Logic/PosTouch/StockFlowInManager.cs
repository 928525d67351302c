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
        /// <summary>
        /// true: taken in; false: refused (msg says why); null: no answer from the server (the
        /// outcome is unknown).
        /// </summary>
        internal static bool? StockIn(IList<StockProduct> lines, decimal paid, string remark, bool confirmationRequired, int noUpdateProductSupplier, long flowUid, out string msg)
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
                    productUid = line.UId,
                    categoryUid = line.CategoryUId,
                    updateStock = line.Stock ?? 0,
                    giftUnitQuantity = line.GiftUnitQuantity,
                    buyPrice = line.BuyPrice,
                    supplierUid = line.supplierId,
                    barcode = line.BelongProduct?.barcode ?? line.Barcode,
                    sellPrice = line.SellPrice,
                    productName = line.Name,
                    productUnitUid = line.UnitUId,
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
        private static void RaiseLocalStock(IList<StockProduct> lines)
        {
            bool isExistsProductUnit;
            Dictionary<string, decimal> exchanges = ProductUnitService.GetProductUnitExchange(out isExistsProductUnit);
            var added = new Dictionary<long, decimal>();
            foreach (var line in lines)
            {
                decimal factor;
                if (!exchanges.TryGetValue(line.UId + "-" + line.UnitUId, out factor) || factor <= 0)
                {
                    factor = 1;
                }
                decimal quantity = ((line.Stock ?? 0) + (line.GiftUnitQuantity ?? 0)) * factor;
                added[line.UId] = (added.ContainsKey(line.UId) ? added[line.UId] : 0) + quantity;
            }
            var stocks = added.ToDictionary(o => o.Key, o => ProductService.GetProductStock(o.Key) + o.Value);
            ProductService.ModifyStockByProductId(stocks);
        }
    }
}
