/*
 * Builds the dialog state for editing the sell-off (stock-out) quantity of one product, or of
 * every product in its series, and for restoring a sold-off product's stock. The constructor looks
 * up products that share the product's barcode and attribute5. When there is more than one, it
 * builds a list of row view models; otherwise it builds a single row. Each row is seeded from the
 * parent ProductSellOffViewModel's existing entry or from a stored auto sell-off record, and
 * UpdateItemQuantity then fills in stock occupied by pending orders. SellOffItemDetailWindow must
 * be assigned before any command runs, because every command closes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using System.Windows;
using System.Collections.ObjectModel;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure;
using PeltaLin.ProductModule.Views.SellOff;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.ProductModule.ViewModels.SellOff
{
    /// <summary>
    /// One row of the dialog wrapping a Product, whose UpdateQuantity and RemainingQuantity stay
    /// linked through StockOccupationQuantity.
    /// </summary>
    public class SellOffItemDetailItemViewModel : Bindable
    {
        /// <summary>
        /// Passing updateQuantity marks the row selected; null leaves it unselected with quantity
        /// 0. StockOccupationQuantity is still 0 here, so RemainingQuantity starts equal to
        /// UpdateQuantity until UpdateItemQuantity sets the occupation.
        /// </summary>
        public SellOffItemDetailItemViewModel(Product product, decimal? updateQuantity = null)
        {
            BelongProduct = product;
            ProductUid = product.uId;
            ProductName = product.name;
            // With name "Tea" and attribute6 "Large", Spec is "Large" and ProductNameWithSpec is
            // "Tea-Large"; with an empty attribute6, both are "Tea".
            Spec = string.IsNullOrEmpty(product.attribute6) ? product.name : product.attribute6;
            ProductNameWithSpec = product.name + (string.IsNullOrEmpty(product.attribute6) ? "" : "-" + product.attribute6);
            Stock = product.stock;
            // True only when noStock is exactly 1; any other value counts as limited stock.
            IsNoStock = product.noStock == 1;
            if (updateQuantity.HasValue)
            {
                UpdateQuantity = updateQuantity.Value;
                IsSelect = true;
            }
            else
            {
                UpdateQuantity = 0;
            }
            ProductCoverSource = ProductImage.GetProductImageSourceWithIndustryVersion(product.minPicPath);
        }

        /// <summary>
        /// 是否无限库存商品
        /// </summary>
        public bool IsNoStock { get; set; }

        /// <summary>
        /// 所属商品
        /// </summary>
        public Product BelongProduct { get; set; }

        /// <summary>
        /// 商品唯一标识
        /// </summary>
        public long ProductUid { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 商品规格（商品名称没有开启规格商品名称时，名称即规格；开启了规格商品名称，则是第六规格属性）
        /// </summary>
        public string Spec { get; set; }

        /// <summary>
        /// 商品名称+规格 组合名称（开启规格时才有意义）
        /// </summary>
        public string ProductNameWithSpec { get; set; }

        /// <summary>
        /// 库存
        /// </summary>
        public decimal Stock { get; set; }

        /// <summary>
        /// 显示的库存
        /// </summary>
        public decimal DisplayStock
        {
            get
            {
                // A sold-off product with an estimate shows the estimate instead of the real
                // stock, e.g. IsSellOff true, EstimateStock 5 and Stock 20 gives 5. A null
                // EstimateStock or a product that isn't sold off gives Stock.
                if (BelongProduct?.IsSellOff ?? false)
                {
                    if (BelongProduct.EstimateStock != null)
                    {
                        return BelongProduct.EstimateStock.Value;
                    }
                }
                return Stock;
            }
        }

        /// <summary>
        /// 显示的库存标题
        /// </summary>
        public string DisplayStockTitle
        {
            get
            {
                // The title is chosen on IsSellOff alone, without checking EstimateStock as
                // DisplayStock does.
                if (BelongProduct?.IsSellOff ?? false)
                {
                    return "剩余可售数量：".Localize("Full", "剩余可售数量：");
                }
                return "实际库存:".Localize("Full", "实际库存:");
            }
        }

        /// <summary>
        /// 商品封面图片资源
        /// </summary>
        public System.Windows.Media.ImageSource ProductCoverSource { get; set; }

        /// <summary>
        /// Backing field; the RemainingQuantity setter writes it directly so the two setters don't
        /// call each other.
        /// </summary>
        private decimal updateQuantity;
        /// <summary>
        /// 更新数量
        /// </summary>
        public decimal UpdateQuantity
        {
            get { return updateQuantity; }
            set
            {
                updateQuantity = value;
                // Keeps UpdateQuantity = RemainingQuantity + StockOccupationQuantity, e.g. update
                // 10 with occupation 3 gives remaining 7. Both names are raised because both
                // values change.
                remainingQuantity = updateQuantity - StockOccupationQuantity;
                RaiseNotifyPropertyChanged("UpdateQuantity");
                RaiseNotifyPropertyChanged("RemainingQuantity");
            }
        }

        /// <summary>
        /// 占用库存数量
        /// </summary>
        public decimal StockOccupationQuantity { get; set; }

        private decimal remainingQuantity;
        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal RemainingQuantity
        {
            get { return remainingQuantity; }
            set
            {
                remainingQuantity = value;
                // Inverse of the UpdateQuantity setter: remaining 7 with occupation 3 gives update
                // 10.
                updateQuantity = remainingQuantity + StockOccupationQuantity;
                RaiseNotifyPropertyChanged("UpdateQuantity");
                RaiseNotifyPropertyChanged("RemainingQuantity");
            }
        }

        /// <summary>
        /// 已上菜数量
        /// </summary>
        public decimal ServeOfFoodQuantity { get; set; }

        /// <summary>
        /// 未上菜数量
        /// </summary>
        public decimal UnServeOfFoodQuantity { get; set; }

        private bool isSelect;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
            }
        }

        /// <summary>
        /// Whether the row takes part in auto sell-off; the dialog copies it from the parent's
        /// entry or from a stored auto sell-off record.
        /// </summary>
        private bool isAutoSellOff;
        public bool IsAutoSellOff
        {
            get { return isAutoSellOff; }
            set
            {
                isAutoSellOff = value;
                RaiseNotifyPropertyChanged("IsAutoSellOff");
            }
        }

        /// <summary>
        /// Filled from the parent's entry or from the Quantity of the stored auto sell-off record.
        /// </summary>
        private decimal dailyPurchaseQuantity;

        public decimal DailyPurchaseQuantity
        {
            get { return dailyPurchaseQuantity; }
            set
            {
                dailyPurchaseQuantity = value;
                RaiseNotifyPropertyChanged("DailyPurchaseQuantity");
            }
        }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDelete { get; set; }
    }

    /// <summary>
    /// View model of the sell-off detail dialog, working on the parent ProductSellOffViewModel's
    /// lists.
    /// </summary>
    public class SellOffItemDetailViewModel : Bindable
    {
        /// <summary>
        /// Must be set by the caller before the dialog runs; all three commands dereference it.
        /// </summary>
        public WindowEx SellOffItemDetailWindow;
        public string Title { get; set; } = "Key_沽清".Localize("Full", "沽清");

        private ObservableCollection<SellOffItemDetailItemViewModel> sellOffItemDetailItems;

        private SellOffItemDetailItemViewModel singleSellOffItemDetailItem;

        private bool isAutoSellOff;
        
        public SellOffItemDetailViewModel(ProductSellOffViewModel sellOffViewModel, Product p)
        {
            // The PokeSalon industry version uses a different title wording.
            if (PosClientContext.IndustryVersion == IndustryVersion.PokeSalon)
            {
                Title = "Key_售罄".Localize("Full", "售罄");
            }
            ParentViewModel = sellOffViewModel;
            // Auto sell-off settings are shown only when neither the parent view model nor the
            // client context runs web-loop auto sell-off.
            IsShowAutoSellOff = !sellOffViewModel.IsWebLoopAutoSellOff && !PosClientContext.WebLoopAutoSellOff;
            var cashierServices = ObjectsContainer.GetObject<ICashierServices>();
            IsShowOrginalStock = cashierServices.Authentication(CashierAuthKey.SHOWSTOCKED);
            // More than one product in the series switches the dialog to the list mode with specs;
            // zero or one product uses the single-product mode.
            var practiceItems = ObjectsContainer.GetObject<IProductRepository>().GetSeriesPoductList(p.barcode, p.attribute5);
            if (practiceItems != null && practiceItems.Count() > 1)
            {
                IsShowSpec = true;
                var items = new ObservableCollection<SellOffItemDetailItemViewModel>();
                if (IsShowAutoSellOff)
                {
                    // Reloads stored auto sell-off records for series products the parent has no
                    // entry for, and writes them into parent.AutoSellOffs so the lookups below see
                    // current data. The returned set is not used here.
                    GetPersistedAutoSellOffStates(sellOffViewModel,
                        practiceItems
                            .Where(product => sellOffViewModel.SellOffItemViewModels?.Any(T => T.ProductUid == product.uId) != true)
                            .Select(product => product.uId));
                }
                foreach (var product in practiceItems)
                {
                    // A parent entry takes precedence over a stored auto sell-off record; its
                    // UpdateQuantity also preselects the row.
                    var oldItem = sellOffViewModel.SellOffItemViewModels?.FirstOrDefault(T => T.ProductUid == product.uId);
                    var item = new SellOffItemDetailItemViewModel(product, oldItem?.UpdateQuantity);
                    if (oldItem != null)
                    {
                        // An inherited auto flag is dropped when auto sell-off is hidden, while
                        // the stored-record branch below sets it to true without that check.
                        item.IsAutoSellOff = IsShowAutoSellOff && oldItem.IsAutoSellOff;
                        item.DailyPurchaseQuantity = oldItem.DailyPurchaseQuantity;
                    }
                    else
                    {
                        var autoSellOffItem = sellOffViewModel.AutoSellOffs?.FirstOrDefault(T => T.ProductUid == item.ProductUid);
                        if (autoSellOffItem != null)
                        {
                            item.IsAutoSellOff = true;
                            item.DailyPurchaseQuantity = autoSellOffItem.Quantity;
                        }
                    }
                    items.Add(item);
                }
                // The dialog-level flag is on when any row is flagged, and only while auto
                // sell-off is shown.
                IsAutoSellOff = IsShowAutoSellOff && items.Any(T => T.IsAutoSellOff);
                SellOffItemDetailItems = items;

                // Runs after the rows exist so that a single repository query covers every series
                // product.
                UpdateItemQuantity(SellOffItemDetailItems);
            }
            else
            {
                var oldItem = sellOffViewModel.SellOffItemViewModels?.FirstOrDefault(T => T.ProductUid == p.uId);
                var updateQuantity = oldItem?.UpdateQuantity;
                // With no parent entry but the product already in the sold-off set, the quantity
                // comes from SellOffStockPolicy using the NewSellOff setting.
                if (!updateQuantity.HasValue && (sellOffViewModel.SellOffProductUids?.Contains(p.uId) ?? false))
                {
                    updateQuantity = SellOffStockPolicy.ResolveSellOffQuantity(p, PosClientContext.NewSellOff);
                }
                SingleSellOffItemDetailItem = new SellOffItemDetailItemViewModel(p, updateQuantity);
                if (oldItem != null)
                {
                    SingleSellOffItemDetailItem.IsAutoSellOff = IsShowAutoSellOff && oldItem.IsAutoSellOff;
                    SingleSellOffItemDetailItem.DailyPurchaseQuantity = oldItem.DailyPurchaseQuantity;
                }
                else
                {
                    var autoSellOffItem = sellOffViewModel.AutoSellOffs?.FirstOrDefault(T => T.ProductUid == SingleSellOffItemDetailItem.ProductUid);
                    if (autoSellOffItem != null)
                    {
                        SingleSellOffItemDetailItem.IsAutoSellOff = true;
                        SingleSellOffItemDetailItem.DailyPurchaseQuantity = autoSellOffItem.Quantity;
                    }
                }
                UpdateItemQuantity(new List<SellOffItemDetailItemViewModel> { SingleSellOffItemDetailItem });

                IsShowSpec = false;
            }
        }

        /// <summary>
        /// Removes duplicate uids; an empty or null input returns an empty set without a repository
        /// call. Otherwise the parent's records for the queried uids are replaced by the repository
        /// results, and its other records are kept. For example, parent records for 1 and 2, query
        /// {2, 3}, and a repository result for 3 only leave the parent with 1 and 3. The method
        /// returns the uids that had stored records.
        /// </summary>
        private HashSet<long> GetPersistedAutoSellOffStates(ProductSellOffViewModel sellOffViewModel, IEnumerable<long> productUids)
        {
            var uidList = productUids?.Distinct().ToList() ?? new List<long>();
            if (!uidList.Any())
            {
                return new HashSet<long>();
            }

            var autoSellOffItems = ObjectsContainer.GetObject<IAutoSellOffRepository>().GetByProductUids(uidList)?.ToList()
                ?? new List<AutoSellOffItem>();
            if (sellOffViewModel != null)
            {
                var mergedAutoSellOffItems = sellOffViewModel.AutoSellOffs?
                        .Where(T => !uidList.Contains(T.ProductUid))
                        .ToList()
                    ?? new List<AutoSellOffItem>();
                mergedAutoSellOffItems.AddRange(autoSellOffItems);
                sellOffViewModel.AutoSellOffs = mergedAutoSellOffItems;
            }

            return new HashSet<long>(autoSellOffItems.Select(T => T.ProductUid));
        }

        /// <summary>
        /// Makes one pending-order query for all rows; an empty list or a null result leaves the
        /// rows unchanged.
        /// </summary>
        private void UpdateItemQuantity(IEnumerable<SellOffItemDetailItemViewModel> items)
        {
            if (items == null || items.Count() == 0)
            {
                return;
            }
            var stockOccupays = ObjectsContainer.GetObject<IPendingOrderItemRepository>().GetProductStockOccupysWithServeOfFoodQuantity(items.Select(T => T.ProductUid));
            if (stockOccupays == null)
            {
                return;
            }
            foreach (var item in items)
            {
                // A product with no pending orders has zero occupation, so its remaining quantity
                // equals its update quantity.
                var stockOccupay = stockOccupays.FirstOrDefault(T => T.ProductUid == item.ProductUid);
                if (stockOccupay == null)
                {
                    item.StockOccupationQuantity = 0;
                    item.ServeOfFoodQuantity = 0;
                    item.UnServeOfFoodQuantity = 0;
                    item.RemainingQuantity = item.UpdateQuantity;
                }
                else
                {
                    item.StockOccupationQuantity = stockOccupay.StockOccupyQuantity;
                    item.ServeOfFoodQuantity = stockOccupay.ServeOfFoodQuantity;
                    // Example: occupied 4 and served 1 give unserved 3; with update 10, remaining
                    // becomes 6. The RemainingQuantity setter then recomputes the update as 6 + 4
                    // = 10, so it is unchanged.
                    item.UnServeOfFoodQuantity = stockOccupay.StockOccupyQuantity - stockOccupay.ServeOfFoodQuantity;
                    item.RemainingQuantity = item.UpdateQuantity - stockOccupay.StockOccupyQuantity;
                }
            }
        }

        /// <summary>
        /// 是否展示规格列表
        /// </summary>
        public bool IsShowSpec { get; set; }

        /// <summary>
        /// 商品设置修改列表
        /// </summary>
        public ObservableCollection<SellOffItemDetailItemViewModel> SellOffItemDetailItems
        {
            get { return sellOffItemDetailItems; }
            set
            {
                sellOffItemDetailItems = value;
                RaiseNotifyPropertyChanged("SellOffItemDetailItems");
            }
        }

        /// <summary>
        /// 单个商品
        /// </summary>
        public SellOffItemDetailItemViewModel SingleSellOffItemDetailItem
        {
            get { return singleSellOffItemDetailItem; }
            set
            {
                singleSellOffItemDetailItem = value;
                RaiseNotifyPropertyChanged("SingleSellOffItemDetailItem");
            }
        }

        /// <summary>
        /// 沽清输入视图模型
        /// </summary>
        public ProductSellOffViewModel ParentViewModel { get; set; }

        public bool IsAutoSellOff
        {
            get { return isAutoSellOff; }
            set
            {
                isAutoSellOff = value;
                RaiseNotifyPropertyChanged("IsAutoSellOff");
            }
        }

        /// <summary>
        /// 是否可以查看商品原始库存/已上菜数/待上菜数
        /// </summary>
        public bool IsShowOrginalStock { get; set; }

        /// <summary>
        /// Fixed in the constructor, so it reflects the web-loop settings at the time the dialog
        /// opened.
        /// </summary>
        public bool IsShowAutoSellOff { get; private set; }

        /// <summary>
        /// 恢复库存确认按钮事件
        /// </summary>
        public IViewCommand RecoverCommand
        {
            // Each read creates a new command instance.
            get
            {
                return new ActionCommand(obj =>
                {
                    // Recovery works only in single-product mode; in list mode the command does
                    // nothing.
                    if (SingleSellOffItemDetailItem == null)
                    {
                        return;
                    }
                    var msgController = ObjectsContainer.GetObject<IMessageController>();
                    msgController.SetOwner(SellOffItemDetailWindow);
                    var productUid = SingleSellOffItemDetailItem.ProductUid;
                    // The product must be in the parent's sold-off uid set; otherwise the user
                    // gets an alert and nothing is sent.
                    if (ParentViewModel?.SellOffProductUids?.Contains(productUid) != true)
                    {
                        msgController.Alert("该商品尚未沽清，请确认！".Localize());
                        return;
                    }
                    string msg = string.Empty;
                    // The work runs inside a loading window, and msg is captured by the closure so
                    // the failure branch can show the service's reason.
                    var sRet = msgController.LoadingWindow("正在恢复商品库存，请稍后...".Localize(), () =>
                    {
                        // Only the Retail and Chinese-food versions support recovery; other
                        // versions log an error and report failure.
                        if (PosClientContext.IndustryVersion == IndustryVersion.Retail ||
                            PosClientContext.IsChineseFood)
                        {
                            var productServices = ObjectsContainer.GetObject<IProductServices>();
                            var updateCateSellStateToNormalAndUpdateStock = new UpdateCateSellStateToNormalAndUpdateStock
                            {
                                items = new List<UpdateCateSellStateToNormalAndUpdateStockItem>
                                {
                                    new UpdateCateSellStateToNormalAndUpdateStockItem
                                    {
                                        // The restored stock is the row's current UpdateQuantity.
                                        productUid=productUid,productStock=SingleSellOffItemDetailItem.UpdateQuantity
                                    }
                                }
                            };
                            var ret = productServices.UpdateCateSellStateToNormalAndUpdateStock(updateCateSellStateToNormalAndUpdateStock, out msg);
                            if (ret)
                            {
                                // The local auto sell-off record is deleted only when local auto
                                // sell-off is in use, not under web-loop auto sell-off.
                                if (IsShowAutoSellOff && !PosClientContext.WebLoopAutoSellOff)
                                {
                                    ObjectsContainer.GetObject<IAutoSellOffRepository>().Delete(new[] { productUid });
                                }

                                // After a successful service call, SellSate 0 is written to the
                                // local cate record for this product.
                                ObjectsContainer.GetObject<ICateRepository>().UpdateSellOffInfo(new[] { new Cate { ProductUId = productUid, SellSate = 0 } });
                            }

                            return ret;
                        }
                        msg = "其他行业暂不支持沽清".Localize();
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                        return false;
                    });
                    // On success, clears the product's sold-off state and its estimate, drops its
                    // auto sell-off record and row from the parent, then refreshes the parent's
                    // uid set and the product list before closing the dialog.
                    if (sRet == true)
                    {
                        SingleSellOffItemDetailItem.BelongProduct.IsSellOff = false;
                        SingleSellOffItemDetailItem.BelongProduct.EstimateStock = null;
                        SingleSellOffItemDetailItem.IsAutoSellOff = false;
                        ParentViewModel.AutoSellOffs = ParentViewModel.AutoSellOffs?
                            .Where(T => T.ProductUid != productUid)
                            .ToList();
                        ParentViewModel.RemoveItem(productUid);
                        ParentViewModel.RefreshSellOffProductUids();
                        if (ParentViewModel.SellOffWindow is SellOffWindow sellOffWindow)
                        {
                            sellOffWindow.RefreshProducts();
                        }
                        // Confirm also closes with DialogResult true, so this flag is what tells a
                        // recovery apart from a confirm.
                        IsRecover = true;
                        msgController.Alert("商品库存恢复成功！".Localize());
                        SellOffItemDetailWindow.DialogResult = true;
                        SellOffItemDetailWindow.Close();
                    }
                    else
                    {
                        // Shows the service's reason when there is one, and a generic failure
                        // alert otherwise.
                        if (string.IsNullOrEmpty(msg))
                        {
                            msgController.Alert("商品库存恢复失败！".Localize());
                        }
                        else
                        {
                            msgController.Alert("商品库存恢复失败，失败原因：".Localize() + msg);
                        }
                    }
                });
            }
        }

        public bool IsRecover { get; private set; }

        /// <summary>
        /// 确认更改数量事件
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Writes nothing itself; the edited quantities stay on the row view models.
                    SellOffItemDetailWindow.DialogResult = true;
                    SellOffItemDetailWindow.Close();
                });
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Cancelling closes with DialogResult false and leaves the row values as they
                    // were edited.
                    SellOffItemDetailWindow.DialogResult = false;
                    SellOffItemDetailWindow.Close();
                });
            }
        }



    }
}
