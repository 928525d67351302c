/*
 * Builds one entry in the stock-in history list from a stock flow record, turning its items into
 * product rows and summing totals. The constructor does all the work once: it loads categories,
 * units and the products the items refer to, wraps each matched item in a product row view model,
 * and accumulates product count, quantity including gifts, and amount. Selecting the entry is
 * handed back to the parent history view model by index. The amount text is hidden unless the
 * cashier may see buy prices.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PosTouch;
using PosTouch.DAL;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace PeltaLin.ProductModule.ViewModels.AddInventory
{
    public class AddInventoryHistoryItemViewModel : Bindable
    {
        public AddInventoryHistoryItemViewModel(StockFlowDetail stockFlowDetail, AddInventoryHistoryViewModel addInventoryHistoryHistoryViewModel, int index)
        {
            this.parentViewModel = addInventoryHistoryHistoryViewModel;
            this.Id = stockFlowDetail.uid;
            this.Index = index;
            StringBuilder builder1 = new StringBuilder();
            // The timestamp goes on its own line; the source-to-store route is appended after it
            // only when the record has items.
            builder1.AppendLine(stockFlowDetail.confirmedTime.ToString("yyyy/MM/dd HH:mm:ss"));

            // Without items, totals stay zero, and the product list, remark and companies stay
            // unset, so DateTimeInfo holds only the timestamp.
            if (stockFlowDetail.items != null && stockFlowDetail.items.Any())
            {
                var categories = CategoryManager.GetAllCategories();
                var unitList = InstanceFactory.Current.GetInstance<IProductUnitRepository>().GetAllProductUnits()?.ToList();
                // query products
                var productids = stockFlowDetail.items.Select(T => T.productUid.ToString()).ToList();
                var products = ProductManager.GetProductByUIds(productids);
                var items = new List<AddInventoryHistoryProductItemViewModel>();
                TotalQuantity = 0M;
                int itemIndex = 1;
                foreach (var item in stockFlowDetail.items)
                {
                    var p = products.FirstOrDefault(T => T.uId == item.productUid);

                    // Items whose product is not found are skipped. They add nothing to the count
                    // or totals, and they leave no gap in row numbering because itemIndex only
                    // advances for kept rows.
                    if (p == null)
                        continue;
                    if (categories != null)
                    {
                        var category = categories.FirstOrDefault(T => p.categoryUId == T.uid);
                    }
                    ProductUnit unit = null;
                    if (unitList != null)
                    {
                        unit = unitList.FirstOrDefault(T => T.UId == item.productUnitUid);
                    }
                    AddInventoryHistoryProductItemViewModel model = new AddInventoryHistoryProductItemViewModel(item, p, unit, itemIndex++);
                    items.Add(model);
                    // Quantity counts gifts, but the amount prices only the paid quantity: 10
                    // bought plus 2 gift at buy price 3 adds 12 to TotalQuantity and 30 to
                    // TotalAmount.
                    this.TotalQuantity += model.Quantity + model.Gift;
                    ProductCount++;
                    this.TotalAmount += (model.Quantity * model.BuyPrice).ToDecimal();
                }
                ProductItems = new ObservableCollection<AddInventoryHistoryProductItemViewModel>(items);
                this.Remark = string.IsNullOrEmpty(stockFlowDetail.remarks) ? "无".Localize() : stockFlowDetail.remarks;
                // When there is no previous flow, or it has no target company, the source shows
                // the same localized store label used as the destination.
                this.FromUserCompany = stockFlowDetail.preStockFlow?.toUserCompany ?? "本店".Localize();
                this.ToUserCompany = stockFlowDetail.toUserCompany;
                builder1.Append(this.FromUserCompany);
                builder1.Append(" → ");
                builder1.Append("本店".Localize());
            }
            this.DateTimeInfo = builder1.ToString();
        }

        private AddInventoryHistoryViewModel parentViewModel { get; set; }

        public string DateTimeInfo { get; set; }
        public long? Id { get; set; }

        public int Index { get; set; }
        public string Remark { get; set; }

        public string FromUserCompany { get; set; }
        public string ToUserCompany { get; set; }

        public int ProductCount { get; set; }

        public decimal TotalQuantity { get; set; }

        public decimal TotalAmount { get; set; }
        public string TotalAmountInfo
        {
            get
            {
                string show = "--";
                // Permission is checked on every read, so the text follows the cashier's current
                // rights; without them it shows two dashes.
                if (ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.ShowBuyPrice, false, 1L)))
                {
                    show = this.TotalAmount.ToMoney();
                }
                return show;
            }
        }

        private ObservableCollection<AddInventoryHistoryProductItemViewModel> productItems;

        public ObservableCollection<AddInventoryHistoryProductItemViewModel> ProductItems
        {
            get { return productItems; }
            set { productItems = value; RaiseNotifyPropertyChanged("ProductItems"); }
        }

        private bool isSelect;
        public bool IsSelect
        {
            get { return this.isSelect; }
            set
            {
                this.isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
            }
        }

        public IViewCommand SelectCommand
        {
            get
            {
                // A new command is created on each get; it tells the parent to select this entry
                // by its Index.
                return new ActionCommand(obj =>
                {
                    this.parentViewModel.SelectItem(this.Index);
                });
            }
        }
    }
}
