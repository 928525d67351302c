/*
 * Provides an editing copy of one discount-code print row. The constructor takes a snapshot of the
 * row's quantity, special price and copy count, and edits change only that local copy. A caller
 * must run Validate and then Apply to write the values back to the source row, whose setters then
 * refresh the owning list's summary. Quick discount rates are filtered and wrapped for a picker
 * panel. Choosing one sets the special price from the original price and closes the panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    public class DiscountCodeProductEditViewModel : Bindable
    {
        private readonly DiscountCodePrintItemViewModel sourceItem;
        /// <summary>
        /// Editing starts on the special price, and ApplyDiscountRate switches focus back to it.
        /// </summary>
        private DiscountCodeProductEditField activeEditField = DiscountCodeProductEditField.SpecialPrice;
        private bool isDiscountPanelVisible;
        private decimal productQuantity;
        private decimal specialPrice;
        private int printNumber;

        public DiscountCodeProductEditViewModel(DiscountCodePrintItemViewModel sourceItem, IEnumerable<int> quickDiscountRates)
        {
            this.sourceItem = sourceItem;
            ProductName = sourceItem.ProductName;
            ProductIdentityText = BuildProductIdentityText(sourceItem);
            SourceProductPath = sourceItem.Product?.path;
            OriginPrice = sourceItem.OriginPrice;
            UnitName = sourceItem.UnitName;
            // This is empty when the source row has no product; otherwise it is the same base unit
            // name that UnitName reads.
            ScaleUnitName = sourceItem.Product == null ? string.Empty : sourceItem.Product.baseUnitName;
            IsWeightProduct = ResolveIsWeightProduct(sourceItem.Product);
            productQuantity = sourceItem.ProductQuantity;
            specialPrice = sourceItem.SpecialPrice;
            printNumber = sourceItem.PrintNumber;
            // Only rates from 1 to 99 are kept, in first-seen order without repeats. For example,
            // [90, 0, 85, 90, 100] becomes 90, 85.
            AvailableDiscountRates = new ObservableCollection<DiscountCodeProductEditDiscountRateViewModel>(
                quickDiscountRates
                    .Where(o => o > 0 && o < 100)
                    .Distinct()
                    .Select(o => new DiscountCodeProductEditDiscountRateViewModel(o)));

            IncreaseQuantityCommand = new ActionCommand(obj =>
            {
                ProductQuantity += decimal.One;
            });
            DecreaseQuantityCommand = new ActionCommand(obj =>
            {
                // Values at or below 1 become 1. Values above 1 lose one whole unit, so a weighed
                // quantity of 1.5 becomes 0.5.
                ProductQuantity = ProductQuantity > decimal.One ? ProductQuantity - decimal.One : decimal.One;
            });
            ToggleDiscountPanelCommand = new ActionCommand(obj =>
            {
                IsDiscountPanelVisible = !IsDiscountPanelVisible;
            });
            ApplyDiscountRateCommand = new ActionCommand(obj =>
            {
                ApplyDiscountRate(obj);
            });
        }

        public string ProductName { get; private set; }
        public string ProductIdentityText { get; private set; }
        public string SourceProductPath { get; private set; }
        public decimal OriginPrice { get; private set; }
        public string UnitName { get; private set; }
        public bool IsWeightProduct { get; private set; }
        public string ScaleUnitName { get; private set; }
        public ObservableCollection<DiscountCodeProductEditDiscountRateViewModel> AvailableDiscountRates { get; private set; }

        public DiscountCodeProductEditField ActiveEditField
        {
            get { return activeEditField; }
            set
            {
                // The equality guard skips redundant notifications. The quantity, price and copy
                // setters below have no such guard.
                if (activeEditField == value) return;
                activeEditField = value;
                RaiseNotifyPropertyChanged("ActiveEditField");
            }
        }

        public bool IsDiscountPanelVisible
        {
            get { return isDiscountPanelVisible; }
            set
            {
                if (isDiscountPanelVisible == value) return;
                isDiscountPanelVisible = value;
                RaiseNotifyPropertyChanged("IsDiscountPanelVisible");
            }
        }

        public IViewCommand IncreaseQuantityCommand { get; private set; }
        public IViewCommand DecreaseQuantityCommand { get; private set; }
        public IViewCommand ToggleDiscountPanelCommand { get; private set; }
        public IViewCommand ApplyDiscountRateCommand { get; private set; }

        public decimal ProductQuantity
        {
            get { return productQuantity; }
            set
            {
                productQuantity = value;
                RaiseNotifyPropertyChanged("ProductQuantity");
                RaiseCalculatedValuesChanged();
            }
        }

        public decimal SpecialPrice
        {
            get { return specialPrice; }
            set
            {
                specialPrice = value;
                RaiseNotifyPropertyChanged("SpecialPrice");
                RaiseCalculatedValuesChanged();
            }
        }

        /// <summary>
        /// The copy count has no derived values here, so this setter does not call
        /// RaiseCalculatedValuesChanged.
        /// </summary>
        public int PrintNumber
        {
            get { return printNumber; }
            set
            {
                printNumber = value;
                RaiseNotifyPropertyChanged("PrintNumber");
            }
        }

        public string DiscountText
        {
            get { return OriginPrice > 0 && SpecialPrice > 0 ? string.Format("{0:0.##}折", SpecialPrice / OriginPrice * 10m) : ""; }
        }

        /// <summary>
        /// This is the local total only. It reaches the source row when Apply copies the price and
        /// quantity across.
        /// </summary>
        public decimal SpecialSubtotal
        {
            get { return SpecialPrice * ProductQuantity; }
        }

        /// <summary>
        /// Checks run in the order quantity, special price, copy count. Only the first failure's
        /// message is shown before returning false. Apply does not call this itself, so callers
        /// must check the result first.
        /// </summary>
        public bool Validate()
        {
            if (ProductQuantity <= decimal.Zero)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("商品数量必须大于0，请确认！"));
                return false;
            }
            if (SpecialPrice <= decimal.Zero)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("特价必须大于0，请确认！"));
                return false;
            }
            if (PrintNumber <= 0)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("打印数量不能为0，请确认！"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each assignment goes through a source-row setter that calls the owner's RefreshSummary,
        /// so the summary is recomputed three times per apply.
        /// </summary>
        public void Apply()
        {
            sourceItem.ProductQuantity = ProductQuantity;
            sourceItem.SpecialPrice = SpecialPrice;
            sourceItem.PrintNumber = PrintNumber;
        }

        private void RaiseCalculatedValuesChanged()
        {
            RaiseNotifyPropertyChanged("DiscountText");
            RaiseNotifyPropertyChanged("SpecialSubtotal");
        }

        private void ApplyDiscountRate(object commandParameter)
        {
            // The call is ignored when there is no parameter or no positive original price,
            // because no price could be derived.
            if (commandParameter == null || OriginPrice <= decimal.Zero) return;
            int discountRate;
            // The parameter is parsed from its string form, so either an int or a numeric string
            // works. Values outside 1–99 are ignored.
            if (!int.TryParse(commandParameter.ToString(), out discountRate) || discountRate <= 0 || discountRate >= 100) return;
            // For example, with an original price of 12.50 and rate 80, 12.50 × 80 / 100 gives a
            // special price of 10.00.
            SpecialPrice = Math.Round(OriginPrice * discountRate / 100m, 2);
            ActiveEditField = DiscountCodeProductEditField.SpecialPrice;
            IsDiscountPanelVisible = false;
        }

        /// <summary>
        /// Joins the barcode and attribute4 with " / ", skipping blanks. With neither present the
        /// result is an empty string.
        /// </summary>
        private static string BuildProductIdentityText(DiscountCodePrintItemViewModel sourceItem)
        {
            var identityParts = new List<string>();
            if (!string.IsNullOrWhiteSpace(sourceItem.Barcode)) identityParts.Add(sourceItem.Barcode);
            if (!string.IsNullOrWhiteSpace(sourceItem.Product?.attribute4)) identityParts.Add(sourceItem.Product.attribute4);
            return string.Join(" / ", identityParts);
        }

        /// <summary>
        /// Returns false when there is no product or when the container does not resolve a product
        /// repository.
        /// </summary>
        private static bool ResolveIsWeightProduct(Product product)
        {
            if (product == null) return false;
            var productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
            return productRepository != null && productRepository.IsWeighProduct(product.uId);
        }
    }

    /// <summary>
    /// This picker entry is not bindable: its rate is fixed at construction, and DisplayText shows
    /// 85 as "85%".
    /// </summary>
    public class DiscountCodeProductEditDiscountRateViewModel
    {
        public DiscountCodeProductEditDiscountRateViewModel(int rate)
        {
            Rate = rate;
        }

        public int Rate { get; private set; }
        public string DisplayText { get { return string.Format("{0}%", Rate); } }
    }
}
