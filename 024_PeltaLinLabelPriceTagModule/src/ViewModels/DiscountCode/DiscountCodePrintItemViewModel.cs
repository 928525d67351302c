/*
 * Holds one product row in a discount-code print list owned by a DiscountCodePrintViewModel. The
 * constructor copies display fields from the Product and works out a starting special price from
 * the owner's SelectedDiscountRate. Setters for selection, price, quantity and copy count call
 * back into the owner's RefreshSummary, so the owner's totals follow every edit. The remove
 * command takes the row out of the owner's CurrentProductList. RefreshLatestProduct reloads the
 * product by uid and re-raises every display property that depends on it.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    public class DiscountCodePrintItemViewModel : Bindable
    {
        private readonly DiscountCodePrintViewModel owner;
        private int index;
        private bool isSelected;
        private decimal specialPrice;
        private decimal productQuantity;
        private int printNumber;

        public DiscountCodePrintItemViewModel(DiscountCodePrintViewModel owner, Product product)
        {
            this.owner = owner;
            Product = product;
            ProductUid = product.uId;
            ProductName = product.name;
            Barcode = ResolveDisplayBarcode(product);
            OriginPrice = product.sellPrice;
            // The rate is a percentage of the sell price. Decimal Math.Round uses banker's
            // rounding by default, so a sell price of 12.50 at rate 85 gives 10.625, which rounds
            // to 10.62.
            specialPrice = System.Math.Round(product.sellPrice * owner.SelectedDiscountRate / 100m, 2);
            productQuantity = decimal.One;
            printNumber = 1;
            isSelected = true;
        }
        public Product Product { get; private set; }
        public long ProductUid { get; private set; }
        public string ProductName { get; private set; }
        public string Barcode { get; private set; }
        public decimal OriginPrice { get; private set; }
        public string OriginPriceText { get { return OriginPrice.ToString("0.##"); } }
        public int Index
        {
            get { return index; }
            set { index = value; RaiseNotifyPropertyChanged("Index"); }
        }
        public string ProductSubText
        {
            get
            {
                // Missing parts are skipped. When the product has neither a series nor a positive
                // shelf life, the result is an empty string, which makes HasProductSubText false.
                var parts = new List<string>();
                if (!string.IsNullOrWhiteSpace(Product.series))
                    parts.Add(string.Format(LocalizeExtensions.Localize("批次号：{0}"), Product.series));
                // GetValueOrDefault turns a null shelf life into 0, so only positive values are
                // shown.
                if (Product.shelfLife.GetValueOrDefault() > 0)
                    parts.Add(string.Format(LocalizeExtensions.Localize("保质期 {0} 天"), Product.shelfLife.Value));
                return string.Join(" / ", parts);
            }
        }
        public bool HasProductSubText { get { return !string.IsNullOrWhiteSpace(ProductSubText); } }
        public string UnitName { get { return Product.baseUnitName; } }
        public bool IsSelected
        {
            get { return isSelected; }
            // The setter does not compare with the old value, so every assignment notifies and
            // recalculates the owner's summary.
            set { isSelected = value; RaiseNotifyPropertyChanged("IsSelected"); owner.RefreshSummary(); }
        }
        public decimal SpecialPrice
        {
            get { return specialPrice; }
            set { specialPrice = value; RaiseNotifyPropertyChanged("SpecialPrice"); RaiseCalculatedValuesChanged(); }
        }
        public string SpecialPriceText { get { return SpecialPrice.ToString("0.##"); } }
        public decimal ProductQuantity
        {
            get { return productQuantity; }
            set { productQuantity = value; RaiseNotifyPropertyChanged("ProductQuantity"); RaiseCalculatedValuesChanged(); }
        }
        public string ProductQuantityText { get { return ProductQuantity.ToString("0.###"); } }
        public int PrintNumber
        {
            get { return printNumber; }
            set { printNumber = value; RaiseNotifyPropertyChanged("PrintNumber"); owner.RefreshSummary(); }
        }
        public string DiscountText
        {
            // Shows the special price as tenths of the original price, in the 折 style. For
            // example, 10.62 / 12.50 × 10 = 8.496, which displays as "8.5折". If either price is
            // not positive the text is empty, which also avoids dividing by zero.
            get { return OriginPrice > 0 && SpecialPrice > 0 ? string.Format("{0:0.##}折", SpecialPrice / OriginPrice * 10m) : ""; }
        }
        public decimal SpecialSubtotal { get { return SpecialPrice * ProductQuantity; } }
        public IViewCommand RemoveCommand
        {
            // Each read of the property builds a new ActionCommand.
            get { return new ActionCommand(o =>
            {
                // While the owner's cloud-task lock is on, the row stays in the list and only the
                // lock message is shown.
                if (owner.IsCloudTaskProductLocked) { owner.ShowCloudTaskProductLockedMessage(); return; }
                owner.CurrentProductList.Remove(this);
                // If the removed row was selected, selection moves to the first remaining row, or
                // to null when the list is now empty. Indexes are renumbered before the summary is
                // recomputed.
                if (owner.SelectedProductItem == this) owner.SelectedProductItem = owner.CurrentProductList.FirstOrDefault();
                owner.RefreshIndexes();
                owner.RefreshSummary();
            }); }
        }
        public IViewCommand EditCommand
        {
            get { return new ActionCommand(o => owner.OpenProductDetail(this)); }
        }
        /// <summary>
        /// If the repository returns null, the row keeps its old data. Only OriginPrice follows the
        /// new sell price; SpecialPrice is left as it was, so DiscountText and the subtotal
        /// notifications reflect the new ratio.
        /// </summary>
        public void RefreshLatestProduct()
        {
            var latestProduct = ObjectsContainer.GetObject<IProductRepository>(false).GetProductByUId(ProductUid);
            if (latestProduct == null) return;
            Product = latestProduct;
            ProductUid = latestProduct.uId;
            ProductName = latestProduct.name;
            Barcode = ResolveDisplayBarcode(latestProduct);
            OriginPrice = latestProduct.sellPrice;
            RaiseNotifyPropertyChanged("Product");
            RaiseNotifyPropertyChanged("ProductUid");
            RaiseNotifyPropertyChanged("ProductName");
            RaiseNotifyPropertyChanged("Barcode");
            RaiseNotifyPropertyChanged("OriginPrice");
            RaiseNotifyPropertyChanged("OriginPriceText");
            RaiseNotifyPropertyChanged("ProductSubText");
            RaiseNotifyPropertyChanged("HasProductSubText");
            RaiseNotifyPropertyChanged("UnitName");
            RaiseCalculatedValuesChanged();
        }
        /// <summary>
        /// Shared by the SpecialPrice and ProductQuantity setters and by RefreshLatestProduct. It
        /// notifies the derived text and subtotal properties and then refreshes the owner's
        /// summary.
        /// </summary>
        private void RaiseCalculatedValuesChanged()
        {
            RaiseNotifyPropertyChanged("ProductQuantityText");
            RaiseNotifyPropertyChanged("SpecialPriceText");
            RaiseNotifyPropertyChanged("DiscountText");
            RaiseNotifyPropertyChanged("SpecialSubtotal");
            owner.RefreshSummary();
        }
        /// <summary>
        /// fullBarcode is preferred over barcode. The null-conditional checks make a null product
        /// give an empty string.
        /// </summary>
        private string ResolveDisplayBarcode(Product product)
        {
            if (!string.IsNullOrWhiteSpace(product?.fullBarcode)) return product.fullBarcode;
            if (!string.IsNullOrWhiteSpace(product?.barcode)) return product.barcode;
            return string.Empty;
        }
    }

    /// <summary>
    /// These are the fields that DiscountCodeProductEditViewModel.ActiveEditField can point at.
    /// </summary>
    public enum DiscountCodeProductEditField
    {
        Quantity,
        SpecialPrice,
        PrintNumber,
    }
}
