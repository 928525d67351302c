/*
 * Builds the view model for a product edit page. Each product becomes one edit item with a unit,
 * prices rounded to two decimals and a display name. The items are then wrapped in an
 * EditDomainViewModel whose title combines the page title with the last product's name. When a
 * unit list is given, prices are scaled by a per-product, per-unit exchange rate from
 * ProductUnitManager. The summary and option classes only hold properties.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule.ViewModels;
using System;
using System.Collections.Generic;

namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    public class RequestSummaryItemViewModel : BaseWinFormViewModel<RequestSummaryItemViewModel>
    {
        public RequestSummaryItemViewModel()
        {
        }

        public string ProductName { get; set; }

        public List<EditDomainItemViewModel> Items { get; set; }
    }

    public class TransferSummaryItemViewModel : BaseWinFormViewModel<TransferSummaryItemViewModel>
    {
        public TransferSummaryItemViewModel()
        {
        }

        public string ProductName { get; set; }

        public List<EditDomainItemViewModel> Items { get; set; }
    }

    public class OptionComponentViewModel : BaseWinFormViewModel<OptionComponentViewModel>
    {
        public OptionComponentViewModel()
        {

        }
    }

    public class ProductOfficeEditManager
    {
        public EditDomainViewModel GetEditDomainViewModel(List<Product> products, List<ProductUnit> productUnits, EditPageType pageType, string pageTitle, bool isShowTransferPrice = false)
        {
            EditDomainViewModel editDomainViewModel = null;
            List<EditDomainItemViewModel> items = new List<EditDomainItemViewModel>();
            string name = "";
            // Index into productUnits that advances in step with products, so units are paired
            // with products by position.
            int i = 0;
            foreach (var product in products)
            {
                string desc = "";
                var itemViewModel = new EditDomainItemViewModel();
                itemViewModel.ProductUid = product.uId;
                itemViewModel.Quantity = 1;
                itemViewModel.IsEditBuyPrice = false;
                // A null or empty unit list falls back to each product's base unit with unscaled
                // prices. A non-empty list must have at least as many entries as products, or the
                // indexing below fails.
                if (productUnits != null && productUnits.Count > 0)
                {
                    itemViewModel.UnitUid = productUnits[i].UId;
                    itemViewModel.Unit = productUnits[i].Name;
                    // The key is product uid, a dash, then unit uid, e.g. "12-3". With no entry
                    // for that key, prices stay at base-unit values.
                    string key = product.uId.ToString() + '-' + productUnits[i].UId.ToString();
                    if (ProductUnitManager.ProductUnitExchange.ContainsKey(key))
                    {
                        decimal exchange = ProductUnitManager.ProductUnitExchange[key];
                        // For example, a buy price of 2.50 with exchange 12 gives 30.00.
                        // Math.Round on decimal rounds midpoints to even, so 1.005 becomes 1.00.
                        itemViewModel.BuyPrice = Math.Round(product.buyPrice * exchange, 2);
                        itemViewModel.TransferPrice = Math.Round(product.TransferPrice * exchange, 2);
                        itemViewModel.SellPrice = Math.Round(product.sellPrice * exchange, 2);
                    }
                    else
                    {
                        itemViewModel.BuyPrice = Math.Round(product.buyPrice, 2);
                        itemViewModel.TransferPrice = Math.Round(product.TransferPrice, 2);
                        itemViewModel.SellPrice = Math.Round(product.sellPrice, 2);
                    }
                    if (!string.IsNullOrEmpty(productUnits[i].Name))
                        desc = string.Format("（{0}）", productUnits[i].Name);
                }
                else
                {
                    itemViewModel.UnitUid = product.baseUnit.UId;
                    itemViewModel.Unit = product.baseUnit.Name;
                    itemViewModel.BuyPrice = Math.Round(product.buyPrice, 2);
                    itemViewModel.SellPrice = Math.Round(product.sellPrice, 2);
                    itemViewModel.TransferPrice = Math.Round(product.TransferPrice, 2);
                    if (!string.IsNullOrEmpty(product.baseUnit.Name))
                        desc = string.Format("（{0}）", product.baseUnit.Name);
                }
                // The display name is attribute6 when it is set, otherwise the product name, plus
                // the unit in full-width parentheses, e.g. "Cola（Box）".
                itemViewModel.Name = (string.IsNullOrEmpty(product.attribute6) ? product.name : product.attribute6) + desc;
                // Overwritten on each pass, so the title uses the last product's name. An empty
                // list leaves it empty, giving "title-".
                name = product.name;
                itemViewModel.PageType = pageType;
                itemViewModel.Specification = product.attribute6;
                itemViewModel.Product = product;
                itemViewModel.IsShowTransferPrice = isShowTransferPrice;
                // Quantity is 1 here, so TotalAmount is the text of Price alone.
                itemViewModel.TotalAmount = (itemViewModel.Price * itemViewModel.Quantity).ToString();
                items.Add(itemViewModel);
                i++;
            }
            editDomainViewModel = new EditDomainViewModel(items, EditPageType.Refund, true);
            editDomainViewModel.Title = string.Format("{0}-{1}", pageTitle, name);
            // The constructor receives Refund; the caller's page type is applied afterwards.
            editDomainViewModel.PageType = pageType;
            editDomainViewModel.IsShowKeyboard = GlobalProperty.IsKeyboard;
            return editDomainViewModel;
        }
    }
}
