/*
 * Lists the sold-off products as rows, filters them by keyword, and sends the ticked rows to the
 * product services. All rows live in allItems, and Items is a filtered view rebuilt from it.
 * Update and Recover read the ticks from allItems, run the server call inside a loading window,
 * and change the local cate records only when the call succeeds. Recover also removes the restored
 * rows and refreshes the sell-off screen. Report then shows one of three outcomes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule.ViewModels.SellOff
{
    /// <summary>
    /// One sold-off product of the sell-off history, with the quantity to set.
    /// </summary>
    public class SellOffHistoryItemViewModel : SellOffItemDetailItemViewModel
    {
        public SellOffHistoryItemViewModel(Product product) : base(product)
        {
            // The quantity to set starts at the row's DisplayStock, so an unedited row resends its
            // shown stock.
            UpdateQuantity = DisplayStock;
        }
    }

    /// <summary>
    /// The sell-off history (SellOffHistoryWindow, opened by ProductSellOffViewModel.DoOpenHistoryDetail):
    /// the sold-off products, filtered by a keyword; the ticked rows get a new sellable quantity
    /// or are restored to normal sale.
    /// </summary>
    public class SellOffHistoryViewModel : Bindable
    {
        /// <summary>
        /// Holds every row, shown or filtered out; Items is rebuilt from it, and ticks are read
        /// from it.
        /// </summary>
        private readonly List<SellOffHistoryItemViewModel> allItems;
        private readonly bool isLocalAutoSellOff;
        private string keyword;
        private ObservableCollection<SellOffHistoryItemViewModel> items;

        public SellOffHistoryViewModel(IEnumerable<Product> products, IEnumerable<AutoSellOffItem> autoSellOffs, bool isLocalAutoSellOff)
        {
            this.isLocalAutoSellOff = isLocalAutoSellOff;
            // A null autoSellOffs counts as empty; the set also absorbs duplicate uids.
            var autoUids = new HashSet<long>((autoSellOffs ?? Enumerable.Empty<AutoSellOffItem>()).Select(o => o.ProductUid));
            // Null products and null entries are skipped. IsAutoSellOff is true only when local
            // auto sell-off is on and the product's uid is in autoUids.
            allItems = (products ?? Enumerable.Empty<Product>())
                .Where(p => p != null)
                .Select(p => new SellOffHistoryItemViewModel(p) { IsAutoSellOff = isLocalAutoSellOff && autoUids.Contains(p.uId) })
                .ToList();
            Items = new ObservableCollection<SellOffHistoryItemViewModel>(allItems);
        }

        public WindowEx SellOffHistoryWindow { get; set; }

        public ObservableCollection<SellOffHistoryItemViewModel> Items
        {
            get { return items; }
            private set { RaiseNotifyPropertyChanged(ref items, value); }
        }

        /// <summary>
        /// Filters the rows by name or barcode.
        /// </summary>
        public string Keyword
        {
            get { return keyword; }
            set
            {
                RaiseNotifyPropertyChanged(ref keyword, value);
                // The keyword is stored as typed; only the filter uses a trimmed, lower-cased
                // copy. For example, "  Cola " becomes "cola" and matches a name "Cola 330ml" or
                // any barcode containing "cola". Blank input shows every row.
                var key = (value ?? string.Empty).Trim().ToLower();
                // A new collection is built on each change. Ticks live on the row objects, so they
                // survive filtering.
                Items = new ObservableCollection<SellOffHistoryItemViewModel>(string.IsNullOrEmpty(key)
                    ? allItems
                    : allItems.Where(o => (o.ProductNameWithSpec ?? string.Empty).ToLower().Contains(key)
                        || (o.BelongProduct?.fullBarcode ?? string.Empty).ToLower().Contains(key)));
            }
        }

        /// <summary>
        /// Ticks (true) or clears (false) every shown row.
        /// </summary>
        public void SelectAll(bool isSelect)
        {
            // Touches only the shown rows; rows hidden by the keyword keep their ticks.
            foreach (var item in Items)
            {
                item.IsSelect = isSelect;
            }
        }

        public IViewCommand CloseCommand
        {
            // Each read of the property builds a new command.
            get { return new ActionCommand(obj => SellOffHistoryWindow?.Close()); }
        }

        /// <summary>
        /// Sets the ticked rows' sellable quantity (the same estimate submit as the sell-off screen).
        /// </summary>
        public IViewCommand UpdateCommand
        {
            get { return new ActionCommand(obj => Update()); }
        }

        /// <summary>
        /// Puts the ticked rows back on normal sale with the quantity entered.
        /// </summary>
        public IViewCommand RecoverCommand
        {
            get { return new ActionCommand(obj => Recover()); }
        }

        private List<SellOffHistoryItemViewModel> SelectedItems()
        {
            // Reads allItems, so rows ticked and then hidden by the keyword are still included.
            return allItems.Where(o => o.IsSelect).ToList();
        }

        private IMessageController Messages()
        {
            var messageController = ObjectsContainer.GetObject<IMessageController>();
            // The owner is set on each call, so the alerts are owned by the history window.
            messageController.SetOwner(SellOffHistoryWindow);
            return messageController;
        }

        private void Update()
        {
            var selected = SelectedItems();
            var messages = Messages();
            if (!selected.Any())
            {
                messages.Alert("请先选择商品！".Localize());
                return;
            }
            string msg = string.Empty;
            // msg is filled by the service call inside the lambda and read after the loading
            // window returns.
            var ok = messages.LoadingWindow("正在处理商品库存，请稍后...".Localize(), () =>
            {
                // Builds one estimate with a new uid, the current cashier and the current time.
                // Each row gives its product, its UpdateQuantity as the stock, and its base unit
                // uid, or 0 when the unit is missing.
                var model = new EstimateProductStockRequestModel
                {
                    estimateProductDto = new EstimateProductDto
                    {
                        uid = UIdGenerator.CreateNew(),
                        cashierUid = Cashier.Current.UId,
                        remark = "沽清库存".Localize(),
                        dateTime = DateTime.Now,
                        estimateProducts = selected.Select(o => new EstimateProduct
                        {
                            productUid = o.ProductUid,
                            takingStock = o.UpdateQuantity,
                            takingStockUnitUid = o.BelongProduct?.baseUnit?.UId ?? 0
                        }).ToList()
                    }
                };
                var success = ObjectsContainer.GetObject<IProductServices>().EstimateProductStock(model, out msg);
                // Local records change only after the server accepts, and only under NewSellOff;
                // they are set to SellSate 1 with the new estimated stock.
                if (success && PosClientContext.NewSellOff)
                {
                    ObjectsContainer.GetObject<ICateRepository>().UpdateSellOffInfo(selected.Select(o => new Cate { ProductUId = o.ProductUid, SellSate = 1, EstimateStock = o.UpdateQuantity }));
                }
                return success;
            });
            // Compares with true, so a null result counts as failure.
            Report(messages, ok == true, msg);
        }

        private void Recover()
        {
            var selected = SelectedItems();
            var messages = Messages();
            if (!selected.Any())
            {
                messages.Alert("请先选择商品！".Localize());
                return;
            }
            string msg = string.Empty;
            var ok = messages.LoadingWindow("正在恢复商品库存，请稍后...".Localize(), () =>
            {
                // Sends one item per ticked row, with the row's quantity as the new stock.
                var model = new UpdateCateSellStateToNormalAndUpdateStock
                {
                    items = selected.Select(o => new UpdateCateSellStateToNormalAndUpdateStockItem { productUid = o.ProductUid, productStock = o.UpdateQuantity }).ToList()
                };
                var success = ObjectsContainer.GetObject<IProductServices>().UpdateCateSellStateToNormalAndUpdateStock(model, out msg);
                if (success)
                {
                    var uids = selected.Select(o => o.ProductUid).ToArray();
                    // Local auto sell-off entries are deleted only when local auto sell-off is on
                    // and WebLoopAutoSellOff is off.
                    if (isLocalAutoSellOff && !PosClientContext.WebLoopAutoSellOff)
                    {
                        ObjectsContainer.GetObject<IAutoSellOffRepository>().Delete(uids);
                    }
                    // Sets every restored uid back to SellSate 0 in the local records.
                    ObjectsContainer.GetObject<ICateRepository>().UpdateSellOffInfo(uids.Select(o => new Cate { ProductUId = o, SellSate = 0 }));
                }
                return success;
            });
            // On success, rows are removed from both lists, so clearing the keyword does not bring
            // them back.
            if (ok == true)
            {
                foreach (var item in selected)
                {
                    allItems.Remove(item);
                    Items.Remove(item);
                }
                // Lets the sell-off screen reload its sold-off uids after the restore.
                ProductSellOffViewModel.Current().RefreshSellOffProductUids();
            }
            Report(messages, ok == true, msg);
        }

        /// <summary>
        /// Shows success, failure without a reason when msg is empty, or failure with msg appended.
        /// </summary>
        private static void Report(IMessageController messages, bool ok, string msg)
        {
            if (ok)
            {
                messages.Alert("商品操作成功！".Localize());
            }
            else if (string.IsNullOrEmpty(msg))
            {
                messages.Alert("商品操作失败！".Localize());
            }
            else
            {
                messages.Alert("商品操作失败，失败原因：".Localize() + msg);
            }
        }
    }
}
