/*
 * Builds one display row for an inventory-history product list from a stock flow item, preferring
 * actual quantities when nonzero and masking the buy price unless the cashier has permission to
 * see costs. It also declares a property attribute that carries a column name.
 */
using System;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Auth;

namespace PosTouch.ViewModels.AddInventory
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class RetailColumn : Attribute
    {
        public string ColumnName { get; set; }
    }

    public class AddInventoryHistoryProductItemViewModel : BaseWPFViewModel<AddInventoryHistoryProductItemViewModel>
    {

        public StockFlowItem StockFlowItem { get; set; }

        public Product Product { get; set; }

        public ProductUnit Unit { get; set; }

        public string  Barcode { get; set; }

        public string UnitName { get; set; }

        public int Index { get; set; }

        public string ProductName { get; set; }

        public decimal Quantity { get; set; }

        public decimal BuyPrice { get; set; }

        /// <summary>
        /// Display text for the buy price: either the price's ToString() or "--", set once in the
        /// constructor.
        /// </summary>
        public string ShowBuyPrice { get; set; }

        public decimal SellPrice { get; set; }

        public decimal Gift { get; set; }

        public AddInventoryHistoryProductItemViewModel(StockFlowItem stockFlowItem, Product p, ProductUnit unit, int index)
        {
            // The permission check runs for every row built; when it fails only the display text
            // is masked, and BuyPrice still holds the real value.
            bool isShowCost = Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.ShowBuyPrice, false, 1L));
            // A null stockFlowItem leaves every quantity and price at 0 and every text field null.
            var actQty = AppConvert.ToDecimal(stockFlowItem?.actualQuantity ?? 0M);
            var actGiftQty = AppConvert.ToDecimal(stockFlowItem?.actualGiftQuantity ?? 0M); 

            StockFlowItem = stockFlowItem;
            Product = p;
            Unit = unit;
            UnitName = unit?.Name;
            Index = index;
            ProductName = stockFlowItem?.productName;
            // Actual quantity wins when nonzero; otherwise unitQuantity, then updateStock, then 0.
            // Example: actualQuantity 0 and unitQuantity 5 gives 5.
            Quantity = actQty == 0M ? AppConvert.ToDecimal(stockFlowItem?.unitQuantity ?? stockFlowItem?.updateStock ?? 0M) : actQty;
            BuyPrice = AppConvert.ToDecimal(stockFlowItem?.buyPrice ?? 0M);
            ShowBuyPrice = isShowCost == false ? "--" : BuyPrice.ToString();
            SellPrice = stockFlowItem?.sellPrice ?? 0M;
            Barcode = stockFlowItem?.barcode;
            // Same rule as Quantity: a zero actual gift quantity falls back to
            // giftBaseUnitQuantity, then 0.
            Gift = actGiftQty == 0M ? AppConvert.ToDecimal(stockFlowItem?.giftBaseUnitQuantity ?? 0M) : actGiftQty;
        }
    }
}
