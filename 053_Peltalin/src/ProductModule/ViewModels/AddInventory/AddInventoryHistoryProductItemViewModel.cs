/*
 * Turns one stock-in flow item into a display row, choosing between actual, unit and base quantity
 * fields and looking up the supplier name. All values are fixed in the constructor. The buy price
 * text is masked unless the cashier may view buy prices.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PosTouch;
using System;
using System.Windows;

namespace PeltaLin.ProductModule.ViewModels.AddInventory
{
    public class AddInventoryHistoryProductItemViewModel : Bindable
    {
        public AddInventoryHistoryProductItemViewModel(StockFlowItem stockFlowItem, Product p, ProductUnit unit, int index)
        {
            var hasBuyAndGiftPrice = ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.ShowBuyPrice, false, 1L));
            var stockInActualQuantity = stockFlowItem?.actualQuantity??0;

            var stockInActualGiftQuantity = stockFlowItem?.actualGiftQuantity ?? 0;

            this.StockFlowItem = stockFlowItem;
            this.Product = p;
            this.Unit = unit;
            this.UnitName = unit?.Name;
            this.Index = index;
            this.ProductName = stockFlowItem?.productName;
            // A nonzero actual quantity wins; otherwise the first non-null of unitQuantity and
            // updateStock is used, else 0. For example, actual 0 with unitQuantity 5 gives 5.
            this.Quantity = stockInActualQuantity != 0?stockInActualQuantity: (stockFlowItem?.unitQuantity ?? stockFlowItem?.updateStock ?? 0);
            this.BuyPrice = (stockFlowItem?.unitBuyPrice ?? stockFlowItem?.buyPrice ?? 0).ToDecimal();
            this.ShowBuyPrice = hasBuyAndGiftPrice ? this.BuyPrice.ToString() : "--";
            this.SellPrice = stockFlowItem?.sellPrice ?? 0;
            this.Barcode = stockFlowItem?.barcode;
            // Gift falls back to the base-unit gift quantity only when the actual gift quantity is
            // zero or missing.
            if (stockInActualGiftQuantity == 0)
            {
                this.Gift = (stockFlowItem?.giftBaseUnitQuantity ?? 0).ToDecimal();
            }
            else {
                this.Gift = stockInActualGiftQuantity;
            }
            

            if (this.StockFlowItem?.supplierUid > 0)
            {
                var supplierRepository = InstanceFactory.Current.GetInstance<ISupplierRepository>();

                // The supplier lookup reads p.uId, so a product must be passed whenever the item
                // has a supplier uid.
                this.SupplierName = supplierRepository.GetSupplier(p.uId, this.StockFlowItem.supplierUid.Value)?.name;
            }

        }

        public StockFlowItem StockFlowItem { get; set; }
        public Product Product { get; set; }
        public ProductUnit Unit { get; set; }
        public string Barcode { get; set; }

        public string UnitName { get; set; }
        public int Index { get; set; }

        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
        public decimal BuyPrice { get; set; }

        public string ShowBuyPrice { get; set; }

        public decimal SellPrice { get; set; }
        public decimal Gift { get; set; }
        public string SupplierName { get; set; }
    }
}
