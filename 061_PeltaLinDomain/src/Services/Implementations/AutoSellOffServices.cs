/*
 * Sells off stock automatically. It reads the saved sell-off items and keeps those whose
 * UpdateDateTime has passed. It then sends one stock estimate for them through ProductServices,
 * using each item's Quantity as that product's taking stock. Once the estimate succeeds, the items
 * are saved back with UpdateDateTime pushed to the next midnight, which keeps them out of later
 * runs that day. Any exception is logged and swallowed.
 */
using System;
using System.Linq;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    public class AutoSellOffServices : IAutoSellOffServices
    {
        public void AutoSellOff()
        {
            try
            {
                var itemRep = new AutoSellOffRepository();
                var items = itemRep.GetAll();
                if (items == null || !items.Any())
                    return;

                // Only items whose time has already passed are due; if every item lies in the
                // future, nothing is sent.
                items = items.Where(T => T.UpdateDateTime < DateTime.Now);
                if (!items.Any()) return;

                var proudctService = new ProductServices();
                var model = new EstimateProductStockRequestModel();
                var now = DateTime.Now;
                model.estimateProductDto = new EstimateProductDto()
                {
                    uid = UIdGenerator.CreateNew(),
                    cashierUid = Cashier.Current.UId,
                    remark = PosClientContext.IndustryVersion == IndustryVersion.Leisure ? "售罄库存" : "沽清库存",
                    dateTime = now
                };
                var products = new List<EstimateProduct>();
                var needUpdateItem = new List<AutoSellOffItem>();
                foreach (var item in items)
                {
                    // An item processed at 15:30 next qualifies at 00:00 of the following day,
                    // because the filter above needs UpdateDateTime to be before now.
                    item.UpdateDateTime = now.AddDays(1).Date;
                    needUpdateItem.Add(item);
                    products.Add(new EstimateProduct()
                    {
                        productUid = item.ProductUid,
                        takingStock = item.Quantity
                    });
                }
                string msg = "";
                model.estimateProductDto.estimateProducts = products;

                // Items are saved only when the estimate succeeds. On failure their old times
                // stay, so the next call picks them up again. The returned msg is not read.
                if (proudctService.EstimateProductStock(model, out msg))
                {
                    itemRep.Add(needUpdateItem);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("自动沽清异常！", ex);
            }
        }
    }
}
