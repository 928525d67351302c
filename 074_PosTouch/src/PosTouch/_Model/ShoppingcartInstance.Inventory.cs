/*
 * Checks whether adding or changing shopping-cart items would exceed available stock, validates
 * stock and traceability codes before an order is placed, and manages which cart item is selected.
 * Item-level checks turn their input into InventoryItem lists and pass them to one private
 * CheckInventory, which reports the first blocking product as an InventoryResult or a message.
 * Place-order checks read the cart's items, user options and configuration keys, and return a
 * combined message. Selection methods lock on asyncState, write shoppingcart.SelectedItem through
 * SetSelectedItem, raise SelectedItemChanged and clear selectedTempItem. Clearing the cart goes
 * through Clear, and a user-started clear first needs cashier authorization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch._Model
{
    public partial class ShoppingcartInstance : IShoppingcart
    {
        /// <summary>
        /// Converts each ticket item to an InventoryItem with its product, uid and quantity cast to
        /// decimal, and runs the shared check; msg is empty when everything fits.
        /// </summary>
        public bool CheckInventoryForNewItems(IEnumerable<V_TicketItem> items, out string msg)
        {
            var ii = items.Select(o => new InventoryItem { Product = o.BelongProduct, ProductUId = o.ProductUId, Quantity = (decimal)o.Quantity }).ToList();
            return CheckInventory(ii, out msg);
        }

        /// <summary>
        /// Checks a single product for an extra changeQuantity on top of what the cart already
        /// holds, because CheckInventory adds the cart quantity itself.
        /// </summary>
        public bool CheckInventoryForChangeItem(Product product, decimal changeQuantity, out string msg)
        {
            var ii = new[] { new InventoryItem() { Product = product, ProductUId = product.uId, Quantity = changeQuantity } };
            return CheckInventory(ii, out msg);
        }

        /// <summary>
        /// Same single-product check, but returns the full InventoryResult so callers can read the
        /// stock, requested quantity and case-product flag instead of only the text.
        /// </summary>
        public bool CheckInventoryForChangeItem(Product product, decimal changeQuantity, out InventoryResult result)
        {
            var ii = new[] { new InventoryItem() { Product = product, ProductUId = product.uId, Quantity = changeQuantity } };
            return CheckInventory(ii, out result);
        }

        /// <summary>
        /// Wraps the InventoryResult overload and keeps only its message; on success msg is set to
        /// an empty string, not null.
        /// </summary>
        private bool CheckInventory(IEnumerable<InventoryItem> items, out string msg)
        {
            InventoryResult result;
            if (!CheckInventory(items, out result))
            {
                msg = result?.Message;
                return false;
            }
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Groups the requested items by product uid so that several lines of the same product are
        /// checked against stock as one total. On failure it returns the first blocking product in
        /// result and stops; on success result stays null.
        /// </summary>
        private bool CheckInventory(IEnumerable<InventoryItem> items, out InventoryResult result)
        {
            // Keeps one thread connection open for all repository and stock lookups made during
            // the loop, and disposes it on every return path.
            using (DBThreadConnection.GetThreadConnection())
            {
                var userOption = userOptionRepository.Get();
                var disableSaleWithStockBelowZero = userOption.DisableSaleWithStockBelowZero();
                var groups = items.GroupBy(o => o.ProductUId).ToList();
                bool isNoStock = false;
                result = null;
                // Caches, per product uid, the quantity already in the cart, so
                // GetQuantityInShoppingcart is called at most once per product.
                var ticketItems = new Dictionary<long, decimal>();
                foreach (var group in groups)
                {
                    var gUid = group.Key;
                    // These three fixed uids and timing products are never stock-checked and pass
                    // regardless of quantity.
                    if (gUid == 999912388869479999L)
                    {
                        continue;
                    }
                    else if (gUid == 9998L)
                    {
                        continue;
                    }
                    else if (gUid == -9997L)
                    {
                        continue;
                    }
                    else if (this.IsTimingProduct(gUid))
                    {
                        continue;
                    }

                    // All items in a group share the uid, so the first item's product stands for
                    // the whole group.
                    var product = group.FirstOrDefault().Product;
                    if (!ticketItems.ContainsKey(gUid))
                        ticketItems.Add(gUid, this.GetQuantityInShoppingcart(gUid));
                    var existingQuantity = ticketItems[gUid];
                    var name = null as string;
                    // Total requested for this product across all its lines, e.g. lines of 2 and 3
                    // give 5.
                    var requestQuantity = group.Sum(o => o.Quantity);
                    //检测批次库存
                    if (!CheckProductBatchStock(gUid, existingQuantity + requestQuantity))
                    {
                        // Batch-managed products must have enough batch stock for cart plus
                        // request; a shortfall fails at once with Stock reported as zero, before
                        // the regular stock check.
                        var msg = string.Format(LocalizeExtensions.Localize("Key_Request_Batch_Product_Inventory_Limit", "Full", "商品[{0}]没有批次库存了，请先进货吧！"),
                            product.name);
                        result = new InventoryResult
                        {
                            Message = msg,
                            Product = product,
                            RequestQuantity = requestQuantity,
                            Stock = decimal.Zero,
                            IsCaseProductNoStock = false
                        };
                        return false;
                    }
                    // Stock is computed with the quantity already in the cart passed in, and name
                    // may come back as an alternative display name for the shortage.
                    var stock = ProductManager.GetProductStock(product, existingQuantity, out name);
                    // For example, if the lookup returns 1 and 3 more are requested, deltStock is
                    // -2 and the product counts as short; when deltStock is zero or more, the
                    // request is added to the cached cart quantity.
                    var deltStock = stock - requestQuantity;
                    if (deltStock < 0)
                    {
                        isNoStock = true;
                        ProductStock productStock;
                        // A negative delta only blocks the sale when the limited-stock check for
                        // selling returns true; otherwise the shortage flag is cleared and the
                        // loop moves to the next product.
                        if (SearchProductHelper.CheckLimitedStockForProduct(product, existingQuantity + requestQuantity, out productStock, "SELL"))
                        {
                            if (string.IsNullOrEmpty(name))
                                name = product.name;
                            //主商品库存不足
                            if (1 == product.isCaseProduct)
                            {
                                // Case products report a raw-material shortage and set
                                // IsCaseProductNoStock so callers can handle them separately.
                                var msg = string.Format(LocalizeExtensions.Localize("Key_Request_Product_Raw_Material_Inventory_Limit", "Full", "商品[{0}]原材料库存不足，请确认！"), name);
                                result = new InventoryResult
                                {
                                    Message = msg,
                                    Product = product,
                                    RequestQuantity = requestQuantity,
                                    Stock = stock,
                                    IsCaseProductNoStock = true
                                };
                            }
                            else
                            {
                                // A positive stock gets the message showing current stock and
                                // requested quantity; zero or negative stock gets the out-of-stock
                                // message.
                                if (stock > 0)
                                {
                                    //库存已有，不足
                                    var msg = string.Format(LocalizeExtensions.Localize("Key_Request_Product_Inventory_Less", "Full", "商品[{0}]当前库存{1:0.###}，不足{2:0.###}，请先进货吧！"), name, stock, requestQuantity);
                                    result = new InventoryResult
                                    {
                                        Message = msg,
                                        Product = product,
                                        RequestQuantity = requestQuantity,
                                        Stock = stock,
                                        IsCaseProductNoStock = false
                                    };
                                }
                                else
                                {
                                    //库存没有
                                    var msg = string.Format(LocalizeExtensions.Localize("Key_Request_Product_Inventory_Limit", "Full", "商品[{0}]没有库存了，请先进货吧！"), name);
                                    result = new InventoryResult
                                    {
                                        Message = msg,
                                        Product = product,
                                        RequestQuantity = requestQuantity,
                                        Stock = stock,
                                        IsCaseProductNoStock = false
                                    };
                                }
                            }
                            // Stops at the first blocking product, so result describes only that
                            // one even if later products are short too.
                            break;
                        }
                        else
                            isNoStock = false;
                    }
                    else
                        ticketItems[product.uId] += requestQuantity;
                }
                // Returns false only when the last shortage seen was confirmed as limited and
                // caused the break.
                return !isNoStock;
            }
        }

        /// <summary>
        /// Products without batch management always pass. Otherwise the current stock of their
        /// batches is summed with null counted as 0: batches of 3, null and 2 give 5, so 5 passes
        /// and 6 fails.
        /// </summary>
        private bool CheckProductBatchStock(long productUId, decimal userCount)
        {
            if (!ProductSettingManager.GetIsEnableBatch(productUId)) return true;
            var batches = ProductBatchService.GetProductBatch(productUId, 1);
            return (userCount <= batches.Sum(T => T.currentStock ?? 0)) ? true : false;
        }

        /// <summary>
        /// Passes the cart along so the batch manager can pick default batches for the quantity in
        /// the context of what the cart holds.
        /// </summary>
        private IEnumerable<ProductBatchCost> GetDefaultProductBatchCosts(long productUId, decimal quantity)
        {
            return ProductBatchManager.GetDefaultProductBatch(productUId, quantity, shoppingcart);
        }

        private bool CheckInventoryForPlaceOrder(out string msg)
        {
            // Stock recording is started before any check and is not waited for, so it runs
            // whatever the checks decide.
            RecordProductStockThread(); //记录库存
            msg = string.Empty;
            // Supermarket industry versions use the separate check, which also counts case-product
            // components and handles hang-order items.
            if (PosClientContext.IndustryVersion == IndustryVersion.Supermarket || PosClientContext.IndustryVersion == IndustryVersion.超市旧) return CheckInventoryForPlaceOrderNew(out msg); //进销存和超市

            // Otherwise the check applies only when the inventory lock config is "1" and the user
            // option forbids selling below zero; in any other case the order passes.
            if (!userConfigRepository.EqualsValue(UserConfigKeys.IsUseInventoryLock, "1"))
                return true;
            var userOption = userOptionRepository.Get();
            var disableSaleWithStockBelowZero = userOption.DisableSaleWithStockBelowZero();
            if (!disableSaleWithStockBelowZero)
                return true;

            // Carts with a non-null hangOrderTempUids list skip the stock check entirely and pass.
            if (shoppingcart.hangOrderTempUids == null)
            {
                var products = productRepository.GetPoductListByUids(shoppingcart.Items.Select(T => T.ProductUId));

                var noStockProductNames = new List<string>();
                var sb = new StringBuilder();
                foreach (var item in shoppingcart.Items)
                {
                    string name = null;
                    var product = products.FirstOrDefault(T => T.uId == item.ProductUId);
                    if (product == null) continue;

                    // A product is checked only if below-zero sale is disabled for it or its
                    // category, or its attribute9 is "1".
                    if (!productRepository.DisableSaleBelowZeroForProduct(product.uId, product.categoryUId) && product.attribute9 != "1")
                    {
                        continue;
                    }

                    // Here the cart line quantity is passed in and a negative result means a
                    // shortfall; the absolute value is shown as the difference, e.g. -2 is
                    // reported as 2.
                    var stock = ProductManager.GetProductStock(product, item.Quantity, out name);
                    if (stock < 0)
                    {
                        // When GetProductStock returns a name the shortage is reported under that
                        // name; otherwise it is reported under the product name.
                        if (!string.IsNullOrEmpty(name))
                        {
                            noStockProductNames.Add(name);
                            sb.AppendLine(string.Format(LocalizeExtensions.Localize("【{0}】 库存发生变动，库存差 【{1}】"), name, Math.Abs(stock)));
                        }
                        else
                        {
                            sb.AppendLine(string.Format(LocalizeExtensions.Localize("【{0}】 库存发生变动，库存差 【{1}】"), product.name, Math.Abs(stock)));
                        }
                    }
                }

                // Every short product adds one line, so the message lists all of them, not just
                // the first.
                if (sb.Length > 0)
                {
                    msg = sb.ToString();
                    return false;
                }
            }
            return true;
        }

        //进销存和超市库存验证，是否有库存(包括包装商品占用计算)
        //1136 禁止库存低于0的销售 1  不允许， 2003 是否只销售有库存的商品
        private bool CheckInventoryForPlaceOrderNew(out string msg)
        {
            // The check runs if either config key is "1"; with both off the order always passes.
            msg = string.Empty;
            bool shouldAllowOnlySaleStockProduct = userConfigRepository.EqualsValue(UserConfigKeys.IsUseInventoryLock, "1");  //1136
            bool isOnlySaleStockProduct = userConfigRepository.EqualsValue(UserConfigKeys.CheckoutCheckOnlineInventory, "1"); //2003

            if (!shouldAllowOnlySaleStockProduct && !isOnlySaleStockProduct)
                return true;

            var productUids = new List<long>();
            //包装商品真实消耗数量，key商品uid,value , 数量  一定要真实商品库存和数量
            var productUidsDic = new Dictionary<long, decimal>();
            // productUids collects what to query stock for, with case products replaced by their
            // component products. productUidsDic sums the cart quantity per cart product uid and
            // skips hang-order items when the inventory lock is on.
            foreach (var item in shoppingcart.Items)
            {
                var productUid = item.ProductUId;
                if (item.BelongProduct?.isCaseProduct == 1) //检测包装商品资源
                {
                    // A case product without an entry in the global case-item map adds no uids to
                    // the stock query.
                    if (PosTouch.GlobalProperty.CURRENTCASEPRODUCTITEM.ContainsKey(productUid))
                        productUids.AddRange(PosTouch.GlobalProperty.CURRENTCASEPRODUCTITEM[productUid].Select(T => T.caseItemProductUid));
                }
                else
                    productUids.Add(productUid);

                if (shouldAllowOnlySaleStockProduct && item.BelongHangOrderItemUId > 0) continue; //挂单的不计算在内
                if (productUidsDic.ContainsKey(productUid))
                    productUidsDic[productUid] += item.Quantity;
                else
                    productUidsDic.Add(productUid, item.Quantity);
            }

            var productService = ObjectsContainer.GetObject<IProductServices>();
            // Any message from the stock query is treated as a failure and returned as it is, so a
            // query problem blocks the order.
            var stocks = productService.QueryStockByProductUids(productUids, out msg);
            if (!string.IsNullOrEmpty(msg)) return false; //获取异常，要提示

            // Only products with a tally in productUidsDic are checked, so a product whose lines
            // all belong to hang orders is not checked when the lock is on.
            var products = productRepository.GetPoductListByUids(shoppingcart.Items.Select(T => T.ProductUId).Distinct());
            var sb = new StringBuilder();
            foreach (var product in products)
            {
                var productUid = product.uId;
                if (!productUidsDic.ContainsKey(productUid))
                    continue;
                InventoryResultEx retResult;
                // Each failing product is appended as its name followed by a bracketed stock label
                // and its current stock to three decimals, then a semicolon; all failures are
                // collected before returning.
                if (!ProductManager.CheckInvertory(product, productUidsDic[productUid], 0, out retResult))
                {
                    sb.Append(product.name);
                    sb.Append("(");
                    sb.Append(LocalizeExtensions.Localize("库存"));
                    sb.Append(":");
                    sb.Append(retResult.CurrentStock.ToString("0.###"));
                    sb.Append(");");
                }
            }
            if (sb.Length > 0)
            {
                // The header and a comma are inserted at the front in reverse order, so the final
                // text reads header, comma, then the product list.
                sb.Insert(0, ",");
                sb.Insert(0, LocalizeExtensions.Localize("库存不足无法下单"));
                msg = sb.ToString();
                return false;
            }
            else
                return true;
        }

        //记录商品库存
        private void RecordProductStockThread()
        {
            // Starts RecordProductStockThreadEx as a background task without awaiting it, so the
            // caller never waits and exceptions in that task are not observed here.
            System.Threading.Tasks.Task.Factory.StartNew(RecordProductStockThreadEx);

        }

        /// <summary>
        /// Applies only when the system setting requiring trace codes is "1"; otherwise it returns
        /// true at once.
        /// </summary>
        private bool CheckProductTraceCode(out string msg)
        {
            msg = string.Empty;
            if (settingRepository.EqualsValue(SystemSettingKey.IsMustTraceCode, "1"))
            {
                var productCommonAttributeRepository = ObjectsContainer.GetObject<IProductCommonAttributeRepository>();
                var userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
                var userOption = userOptionRepository.Get();

                //溯源码商品
                var productUids = shoppingcart.Items.Select(o => o.ProductUId).ToList();
                // Only cart products returned here are subject to the trace-code rules below.
                var traceabilityProductUids = productCommonAttributeRepository.GetTraceCodeProductUids(productUids);

                //是否允许销售负库存商品
                if (userOption.DisableSaleWithStockBelowZero())
                {
                    //检查
                    foreach (var item in shoppingcart.Items)
                    {
                        //如果是溯源码商品
                        if (traceabilityProductUids.Contains(item.ProductUId))
                        {
                            // When negative stock is forbidden, each traceable line needs exactly
                            // one code per unit; a line with no code list counts as a mismatch.
                            if (item.Quantity != item.traceabilityCodes?.Count)
                            {
                                msg = string.Format(LocalizeExtensions.Localize("请补填溯源码，商品{0}数量需和溯源码数量一致！"), item.Name);
                                return false;
                            }
                        }
                    }
                }
                else //低于0，需要多加
                {
                    string name = null;
                    // When negative stock is allowed, lines of the same product are merged: stock
                    // is read once per product, and quantities and codes are summed.
                    var checkCodesDic = new Dictionary<long, TraceabilityCheckCodes>();
                    foreach (var item in shoppingcart.Items)
                    {
                        //如果是溯源码商品
                        if (traceabilityProductUids.Contains(item.ProductUId) && item.BelongProduct != null)
                        {
                            TraceabilityCheckCodes col;
                            // Stock is read with zero extra quantity, so it is the stock before
                            // this cart's lines are counted.
                            if (!checkCodesDic.ContainsKey(item.ProductUId))
                            {
                                var stock = ProductManager.GetProductStock(item.BelongProduct, 0, out name);
                                checkCodesDic.Add(item.ProductUId,
                                    new TraceabilityCheckCodes { Stock = stock, Name = item.Name, TraceabilityCodes = new List<string>() });
                            }

                            col = checkCodesDic[item.ProductUId];
                            if (item.traceabilityCodes?.Count > 0)
                            {
                                // A code already recorded on an earlier line of the same product
                                // blocks the order as a duplicate.
                                if (col.TraceabilityCodes.Exists(T => item.traceabilityCodes.Contains(T)))
                                {
                                    msg = string.Format("商品{0}溯源码重复，无法继续操作！", item.Name);
                                    return false;
                                }

                                col.TraceabilityCodes.AddRange(item.traceabilityCodes);
                            }

                            col.Quantity += item.Quantity;
                        }
                    }

                    // If the total quantity fits within stock, codes must equal the quantity.
                    // Otherwise codes must cover at least the stock, clamped to 0, and at most the
                    // quantity.
                    foreach (var col in checkCodesDic.Values)
                    {
                        //当前数量小于库存时需要达到可卖数量
                        if (col.Quantity <= col.Stock)  //剩余库存<=可卖数量
                        {
                            if (col.Quantity != col.TraceabilityCodes?.Count)
                            {
                                msg = string.Format("请补填溯源码，商品{0}数量需和溯源码数量一致！", col.Name);
                                return false;
                            }
                        }
                        else //需要足够剩余库存溯源码填充
                        {
                            // Example: stock 5 and quantity 7 allow 5 to 7 codes; stock -2 and
                            // quantity 3 allow 0 to 3 codes.
                            var stock = col.Stock >= 0 ? col.Stock : 0;
                            if (col.TraceabilityCodes?.Count < stock)
                            {
                                msg = string.Format(LocalizeExtensions.Localize("请补填溯源码，商品{0}溯源码数量需大于等于剩余库存！"), col.Name);
                                return false;
                            }

                            if (col.Quantity < col.TraceabilityCodes?.Count) //阻止多余
                            {
                                msg = LocalizeExtensions.Localize("溯源码已达上限，无法继续添加！");
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// An empty or null new list leaves the item as it is; a missing or empty existing list is
        /// replaced by the new one.
        /// </summary>
        private void MergeBatchCosts(V_TicketItem shoppingcartItem, List<ProductBatchCost> newBatchCosts)
        {
            if (newBatchCosts == null || !newBatchCosts.Any()) return;
            var existCosts = shoppingcartItem.batchCosts;
            if (existCosts == null || !existCosts.Any())
            {
                shoppingcartItem.batchCosts = newBatchCosts;
            }
            else
            {
                existCosts.AddRange(newBatchCosts);
                // Entries with the same batchUid are merged into the first entry, whose cost
                // becomes the sum, e.g. existing A cost 2 plus new A cost 3 gives one A entry with
                // cost 5. The first entry object is changed in place.
                shoppingcartItem.batchCosts = existCosts.GroupBy(o => o.batchUid).Select(o =>
                {
                    var T = o.First();
                    T.cost = o.Sum(p => p.cost);
                    return T;
                }).ToList();
            }
        }

        /// <summary>
        /// The temporary item takes priority over the current selection when
        /// RefreshSelectedItemWithDiscountResult reselects.
        /// </summary>
        public void SetSelectedTempItem(V_TicketItem item)
        {
            selectedTempItem = item;
        }

        /// <summary>
        /// Selects the last line whose group uid and group batch uid both match; if none matches,
        /// the selection is cleared.
        /// </summary>
        public void SetSelectedGroup(long groupUid, long groupBatchUid)
        {
            SetLastItemToSelected(item => item.GroupUId == groupUid && item.GroupBatchUId == groupBatchUid);
        }

        /// <summary>
        /// SelectedItemChanged is raised even when the item is null, and the temporary item is
        /// cleared afterwards so it is used for one reselection at most.
        /// </summary>
        public void SetSelectedItem(V_TicketItem item)
        {
            shoppingcart.SelectedItem = item;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new ShoppingcartItemSelectedEventArgs
                {
                    Shoppingcart = shoppingcart,
                    SelectedItem = item
                });
            }
            selectedTempItem = null;
        }

        /// <summary>
        /// An empty or null item list clears the selection; otherwise the last line is selected.
        /// SetSelectedItem runs inside the lock, so event handlers run while asyncState is held.
        /// </summary>
        public void SetLastItemToSelected()
        {
            lock (asyncState)
            {
                var items = shoppingcart.Items;
                if (items == null || !items.Any())
                {
                    SetSelectedItem(null);
                    return;
                }
                var item = items.LastOrDefault();
                SetSelectedItem(item);
            }
        }

        /// <summary>
        /// Unlike the overload without a predicate, an empty cart leaves the current selection
        /// untouched.
        /// </summary>
        public void SetLastItemToSelected(Func<V_TicketItem, bool> predicate)
        {
            lock (asyncState)
            {
                var items = shoppingcart.Items;
                if (items == null || !items.Any())
                {
                    return;
                }
                // LastOrDefault returns null when nothing matches, so a failed match clears the
                // selection.
                var item = items.LastOrDefault(predicate);
                SetSelectedItem(item);
            }
        }

        /// <summary>
        /// Picks the line matching the previous selection after the item list was rebuilt, falling
        /// back to the last line of the cart.
        /// </summary>
        private void RefreshSelectedItemWithDiscountResult()
        {
            lock (asyncState)
            {
                var items = shoppingcart.Items;
                if (items == null || !items.Any())
                {
                    SetSelectedItem(null);
                    return;
                }

                // The previous selection is the temporary item if one was set, otherwise the
                // cart's selected item.
                var oldItem = selectedTempItem ?? shoppingcart.SelectedItem;
                if (oldItem != null)
                {
                    // Group lines are matched by group uid alone when the old item has product uid
                    // 0, and by group uid plus product uid otherwise.
                    if (oldItem.GroupUId != 0)
                    {
                        if (oldItem.ProductUId == 0)
                        {
                            var item1 = items.LastOrDefault(o => o.GroupUId == oldItem.GroupUId);
                            if (item1 != null)
                            {
                                SetSelectedItem(item1);
                                return;
                            }
                        }
                        else
                        {
                            var item4 = items.LastOrDefault(o => o.GroupUId == oldItem.GroupUId && o.ProductUId == oldItem.ProductUId);
                            if (item4 != null)
                            {
                                SetSelectedItem(item4);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // For ungrouped items, the last line of the same product with the same
                        // quantity is preferred; if there is none, the last line of that product
                        // is used.
                        var productItems = items.Where(o => o.ProductUId == oldItem.ProductUId).ToList();

                        var ticketItem = productItems.LastOrDefault(o => o.Quantity == oldItem.Quantity);
                        if (ticketItem != null)
                        {
                            SetSelectedItem(ticketItem);

                            return;
                        }

                        ticketItem = productItems.LastOrDefault();
                        if (ticketItem != null)
                        {
                            SetSelectedItem(ticketItem);
                            return;
                        }

                    }
                }

                // Reached when there was no previous selection or no matching line was found.
                SetLastItemToSelected();
            }
        }

        /// <summary>
        /// Raises the cashier-manager request and reads IsSuccessed from the same event args after
        /// RaiseEvent returns, so what a handler set there decides the result.
        /// </summary>
        private bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            var @event = new RequestCashierManagerEventArgs
            {
                CashierAuthVerify = cashierAuthKey,
                EnableUseCashierManagerAuth = enableChangeCashier
            };
            new RequestCashierManagerEvent().RaiseEvent(@event);
            // The result is false unless a handler set IsSuccessed.
            return @event.IsSuccessed;
        }

        /// <summary>
        /// Clears without cashier authorization, passing a localized message that includes the
        /// reason.
        /// </summary>
        public void SystemClear(string reason)
        {
            string msg = string.Format(LocalizeExtensions.Localize("系统正在清理购物车！原因：{0}"), reason);
            this.Clear(false, msg);
        }

        /// <summary>
        /// Needs authorization with the UpdateShoppingcart key first; if it is refused, the cart
        /// stays as it is and nothing is reported.
        /// </summary>
        public void UserClear()
        {
            if (!CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.UpdateShoppingcart, true, 1)))
                return;
            string msg = LocalizeExtensions.Localize("用户正在清理购物车！");
            this.Clear(true, msg);
        }

        /// <summary>
        /// Clearing is possible when the cart has items or a customer with a non-zero uid is
        /// attached, even if the cart itself is empty.
        /// </summary>
        public bool EnableClear()
        {
            return (shoppingcart != null && shoppingcart.Items.Any()) || (customer != null && customer.UId != 0);
        }
    }
}
