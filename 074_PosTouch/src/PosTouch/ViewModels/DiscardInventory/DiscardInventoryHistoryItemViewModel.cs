/*
 * Builds one row of the discard history list from a DiscardInventoryVo. The constructor fetches
 * categories, product units and the record's products once, matches each line against them in
 * memory, wraps each matched line in a DiscardInventoryHistoryProductItemViewModel, and sums those
 * lines into the row totals. Selecting the row hands its Index back to the parent history view
 * model.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace PosTouch.ViewModels.DiscardInventory
{
    public class DiscardInventoryHistoryItemViewModel : BaseWPFViewModel<DiscardInventoryHistoryItemViewModel>
    {
        /// <summary>
        /// When items is null or empty, only the parent, Id, Index and DateTimeInfo are set, so
        /// ProductItems, Remark and TotalAmountInfo stay null and the totals stay zero. The reasons
        /// and discardPriceTypes lists are passed unchanged to every line.
        /// </summary>
        public DiscardInventoryHistoryItemViewModel(DiscardInventoryVo discardInventoryVo, DiscardInventoryHistoryViewModel discardInventoryHistoryViewModel, List<DiscardReason> reasons, int index, List<long> discardPriceTypes)
        {
            this.parentViewModel = discardInventoryHistoryViewModel;
            this.Id = discardInventoryVo.id;
            this.Index = index;
            this.DateTimeInfo = discardInventoryVo.createdDateTime.ToString("yyyy/MM/dd HH:mm:ss");
            if (discardInventoryVo.items != null && discardInventoryVo.items.Any())
            {
                var categories = CategoryManager.GetAllCategories();
                var productUnits = ObjectsContainer.GetObject<IProductUnitRepository>().GetAllProductUnits()?.ToList();
                // 到这里只是为了用ProductName，不要返回多余的东西进来。
                var allProducts = ProductManager.GetProductByUIds(discardInventoryVo.items.Select(T => T.productUid.ToString())?.ToList());
                List<DiscardInventoryHistoryProductItemViewModel> temp = new List<DiscardInventoryHistoryProductItemViewModel>();
                // Line numbers start at 1 and advance only for lines whose product was found, so
                // skipped lines leave no gaps.
                int count = 1;
                TotalQuantity = 0;
                var CanShowSubtotal = true;
                foreach (var item in discardInventoryVo.items)
                {
                    var product = allProducts.FirstOrDefault(T => T.uId == item.productUid);
                    // A line whose productUid is not among the fetched products is dropped: it
                    // adds nothing to ProductItems, ProductCount, TotalQuantity or TotalAmount.
                    if (product != null)
                    {
                        var category = categories?.FirstOrDefault(T => product.categoryUId == T.uid);
                        var productUnit = productUnits?.FirstOrDefault(T => T.UId == item.productUnitUid);
                        var tempDiscardInventoryHistoryProductItemViewModel = new DiscardInventoryHistoryProductItemViewModel(item, product, category, productUnit, reasons, count++, discardPriceTypes);
                        temp.Add(tempDiscardInventoryHistoryProductItemViewModel);
                        TotalQuantity += AppConvert.ToDecimal(item.quantity);
                        ProductCount++;
                        // The subtotal is added even when the line hides its price, so TotalAmount
                        // keeps the true sum and only its text is masked; lines of 2 × 3.5 and 1 ×
                        // 4 give TotalQuantity 3 and TotalAmount 11.
                        TotalAmount += tempDiscardInventoryHistoryProductItemViewModel.Subtotal;
                        // A single masked line is enough to hide the whole row's total.
                        if (tempDiscardInventoryHistoryProductItemViewModel.ShowSellPrice.Equals("*"))
                        {
                            CanShowSubtotal = false;
                        }
                    }
                }
                TotalAmountInfo = CanShowSubtotal ? AppConvert.ToMoney(TotalAmount) : "**";
                ProductItems = new ObservableCollection<DiscardInventoryHistoryProductItemViewModel>(temp);
                // A null or empty remark is shown as the localized placeholder.
                Remark = string.IsNullOrEmpty(discardInventoryVo.remarks) ? LocalizeExtensions.Localize("无") : discardInventoryVo.remarks;
            }
        }



        private DiscardInventoryHistoryViewModel parentViewModel { get; set; }

        public string DateTimeInfo { get; set; }

        public long Id { get; set; }

        public int Index { get; set; }

        public string Remark { get; set; }

        public int ProductCount { get; set; }

        public decimal TotalQuantity { get; set; }

        public decimal TotalAmount { get; set; }
        private string totalAmountInfo;
        /// <summary>
        /// The plain auto-properties above are set only in the constructor. This property,
        /// ProductItems and IsSelect raise change notifications, so later assignments reach the
        /// view.
        /// </summary>
        public string TotalAmountInfo
        {
            get { return totalAmountInfo; }
            set
            {
                totalAmountInfo = value;
                NotifyPropertyChanged(o => o.TotalAmountInfo);
            }
        }

        private ObservableCollection<DiscardInventoryHistoryProductItemViewModel> productItems;
        public ObservableCollection<DiscardInventoryHistoryProductItemViewModel> ProductItems
        {
            get { return productItems; }
            set
            {
                productItems = value;
                NotifyPropertyChanged(T => T.ProductItems);
            }
        }

        private bool isSelect;
        public bool IsSelect

        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                NotifyPropertyChanged(T => T.IsSelect);
            }
        }

        /// <summary>
        /// A new ActionCommand is created on every read. It ignores its parameter and asks the
        /// parent to select the row at Index.
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    parentViewModel.SelectItem(Index);
                });
            }
        }
    }
}
