/*
 * Represents one row of the sell-off list and edits it through the same detail dialogs the parent
 * uses. SelectCommand opens the dialog for the row's product and, on a true result, merges the
 * changes into ParentViewModel's collection by product uid. RemoveCommand hands the uid to the
 * parent, which removes the row and renumbers the rest. UpdateQuantity, IsAutoSellOff and
 * DailyPurchaseQuantity are what the parent's Submit turns into request data and auto sell-off
 * records.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule.Views.SellOff;
using static PeltaLin.UIKit.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ProductModule.ViewModels.SellOff
{
    public class SellOffItemViewModel : Bindable
    {
        /// <summary>
        /// Source of the uid used by both commands and of the base unit sent on submit.
        /// </summary>
        public Product BelongProduct { get; set; }

        /// <summary>
        /// Must be set before either command runs, since both reach the parent's collection, window
        /// or RemoveItem through it.
        /// </summary>
        public ProductSellOffViewModel ParentViewModel { get; set; }

        public long ProductUid { get; set; }

        public string ProductName { get; set; }

        private int index;

        /// <summary>
        /// One-based row position. The parent assigns it when a row is added and rewrites it in
        /// RemoveItem.
        /// </summary>
        public int Index
        {
            get { return index; }

            set
            {
                index = value;
                RaiseNotifyPropertyChanged("Index");
            }
        }

        private string quantityInfo;

        public string QuantityInfo
        {
            get { return quantityInfo; }
            set
            {
                quantityInfo = value;
                RaiseNotifyPropertyChanged("QuantityInfo");
            }
        }

        private decimal updateQuantity;

        /// <summary>
        /// Sent as this product's counted stock on submit.
        /// </summary>
        public decimal UpdateQuantity
        {
            get { return updateQuantity; }
            set
            {
                updateQuantity = value;
                RaiseNotifyPropertyChanged("UpdateQuantity");
            }
        }

        private bool isAutoSellOff;

        public bool IsAutoSellOff
        {
            get { return isAutoSellOff; }
            set { isAutoSellOff = value; RaiseNotifyPropertyChanged("IsAutoSellOff"); }
        }

        private decimal dailyPurchaseQuantity;

        /// <summary>
        /// Becomes the quantity of the auto sell-off record when IsAutoSellOff is set and local
        /// handling applies.
        /// </summary>
        public decimal DailyPurchaseQuantity
        {
            get { return dailyPurchaseQuantity; }
            set { dailyPurchaseQuantity = value; RaiseNotifyPropertyChanged("DailyPurchaseQuantity"); }
        }

        /// <summary>
        /// Copies the uid and builds the display name, appending attribute6 after a dash when
        /// present: name "Noodles" with attribute6 "Large" shows "Noodles-Large". QuantityInfo
        /// shows the stock as text, and UpdateQuantity starts at the stock, or 0 when there is
        /// none. The backing field is set directly, so no change notification fires here.
        /// </summary>
        public SellOffItemViewModel(Product p)
        {
            BelongProduct = p;
            this.ProductUid = p.uId;
            this.ProductName = p.name;
            if (!System.String.IsNullOrEmpty(p.attribute6))
            {
                this.ProductName += "-" + p.attribute6;
            }
            this.QuantityInfo = p.stock != null ? p.stock.ToString() : null;
            this.updateQuantity = p.stock != null ? p.stock : 0;
        }

        /// <summary>
        /// Applies the same merge as the parent's SetQuantityInfo to the parent's collection. A
        /// single result updates the matching row or appends one built from this row's product. A
        /// multi-spec result adds selected new specs, updates selected existing ones and removes
        /// unselected existing ones.
        /// </summary>
        private void SetQuantity(SellOffItemDetailViewModel detailViewModel)
        {
            if (detailViewModel == null)
                return;

            if (detailViewModel.SingleSellOffItemDetailItem != null)
            {
                var existedItem = ParentViewModel.SellOffItemViewModels.FirstOrDefault(T => T.ProductUid == detailViewModel.SingleSellOffItemDetailItem.ProductUid);
                if (existedItem == null)
                {
                    var count = ParentViewModel.SellOffItemViewModels.Count();
                    ParentViewModel.SellOffItemViewModels.Add(new SellOffItemViewModel(BelongProduct) { Index = ParentViewModel.SellOffItemViewModels.Count() + 1, ParentViewModel = this.ParentViewModel, UpdateQuantity = detailViewModel.SingleSellOffItemDetailItem.UpdateQuantity, IsAutoSellOff = detailViewModel.SingleSellOffItemDetailItem.IsAutoSellOff, DailyPurchaseQuantity = detailViewModel.SingleSellOffItemDetailItem.DailyPurchaseQuantity });
                }
                else
                {
                    existedItem.UpdateQuantity = detailViewModel.SingleSellOffItemDetailItem.UpdateQuantity;
                    existedItem.IsAutoSellOff = detailViewModel.SingleSellOffItemDetailItem.IsAutoSellOff;
                    existedItem.DailyPurchaseQuantity = detailViewModel.SingleSellOffItemDetailItem.DailyPurchaseQuantity;
                }
                SellOffViewModel.SellOffLogger.Debug(string.Format("编辑商品沽清数据，商品uid：{0}".Localize(), this.BelongProduct.uId));
            }
            else if ((detailViewModel.SellOffItemDetailItems != null) && (detailViewModel.SellOffItemDetailItems.Count > 0))
            {
                // New specs are numbered after the current rows; with 4 rows, one newly selected
                // spec gets Index 5.
                var count = ParentViewModel.SellOffItemViewModels.Count() + 1;
                foreach (var item in detailViewModel.SellOffItemDetailItems)
                {
                    var existedItem = ParentViewModel.SellOffItemViewModels.FirstOrDefault(T => T.ProductUid == item.ProductUid);
                    if (existedItem == null)
                    {
                        if (item.IsSelect)
                        {
                            ParentViewModel.SellOffItemViewModels.Add(new SellOffItemViewModel(item.BelongProduct) { Index = count++, ParentViewModel = this.ParentViewModel, UpdateQuantity = item.UpdateQuantity, IsAutoSellOff = detailViewModel.IsAutoSellOff, DailyPurchaseQuantity = item.DailyPurchaseQuantity });
                        }
                    }
                    else
                    {
                        if (item.IsSelect)
                        {
                            existedItem.UpdateQuantity = item.UpdateQuantity;
                            existedItem.IsAutoSellOff = detailViewModel.IsAutoSellOff;
                            existedItem.DailyPurchaseQuantity = item.DailyPurchaseQuantity;
                        }
                        else
                        {
                            ParentViewModel.SellOffItemViewModels.Remove(existedItem);
                        }
                    }
                }
                SellOffViewModel.SellOffLogger.Debug("多规格商品编辑沽清数据".Localize());
            }
        }

        #region 命令

        /// <summary>
        /// Builds a new detail view model for this row's product. It then picks one of four dialog
        /// types by the Chinese-food setting and IsShowSpec, and parents the dialog to the parent's
        /// SellOffWindow.
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand((object obj) =>
                {
                    SellOffViewModel.SellOffLogger.Debug(string.Format("打开商品沽清编辑界面，商品uid：{0}".Localize(), this.BelongProduct.uId));
                    var detailViewModel = new SellOffItemDetailViewModel(ParentViewModel, BelongProduct);

                    PeltaLin.UIKit.Controls.WindowEx window = null;

                    if (PosClientContext.IsChineseFood)
                    {
                        if (detailViewModel.IsShowSpec)
                        {
                            window = new MultiSpecsProductWindow(detailViewModel);
                        }
                        else
                        {
                            window = new DefaultProductWindow(detailViewModel);
                        }
                    }
                    else
                    {
                        if (detailViewModel.IsShowSpec)
                        {
                            window = new PeltaLin.ProductModule.Views.SellOff.ItemDetail.Catering.MultiSpecsProductWindow(detailViewModel);
                        }
                        else
                        {
                            window = new PeltaLin.ProductModule.Views.SellOff.ItemDetail.Catering.DefaultProductWindow(detailViewModel);
                        }
                    }
                    
                    window.SetOwner(ParentViewModel.SellOffWindow.Handle);
                    var result = window.ShowDialog();
                    // Only a true dialog result merges changes; cancelling or closing the dialog
                    // leaves the list untouched.
                    if (result.HasValue && result.Value)
                    {
                        SetQuantity(detailViewModel);
                    }
                });
            }
        }

        /// <summary>
        /// 删除沽清商品
        /// </summary>
        public IViewCommand RemoveCommand
        {
            // Removes the row by BelongProduct.uId, so BelongProduct must be non-null.
            get
            {
                return new ActionCommand((object obj) =>
                {
                    ParentViewModel.RemoveItem(BelongProduct.uId);
                });
            }
        }

        #endregion
    }
}
