using System;
using PeltaLin.Core;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;

namespace PeltaLin.ExtDeviceModule.ViewModels
{
    /// <summary>
    /// A product of the scale transfer's list (TransferScaleViewModel.DisplayProducts): the product as the
    /// scale takes it, whether it is sent, and its hot key on the scale; a change of the check is reported to
    /// the transfer (its category counts).
    /// </summary>
    public class ProductItemViemModel : Bindable
    {
        private readonly Action<ProductItemViemModel> checkChanged;
        private bool isProductChecked;
        private int? hotKey;

        public ProductItemViemModel(ProductForBarcodeScaleDto product, Action<ProductItemViemModel> checkChanged)
        {
            ProductForBarcodeScaleInfo = product;
            this.checkChanged = checkChanged;
        }

        public ProductForBarcodeScaleDto ProductForBarcodeScaleInfo { get; private set; }

        public string Name
        {
            get { return ProductForBarcodeScaleInfo?.name; }
        }

        public string Plu
        {
            get { return ProductForBarcodeScaleInfo?.PluCode; }
        }

        public string Barcode
        {
            get { return ProductForBarcodeScaleInfo?.barcode; }
        }

        public decimal SellPrice
        {
            get { return ProductForBarcodeScaleInfo?.sellPrice ?? 0m; }
        }

        public bool IsProductChecked
        {
            get { return isProductChecked; }
            set
            {
                if (isProductChecked == value)
                {
                    return;
                }
                isProductChecked = value;
                RaiseNotifyPropertyChanged();
                checkChanged?.Invoke(this);
            }
        }

        /// <summary>The scale's hot key (none when null).</summary>
        public int? HotKey
        {
            get { return hotKey; }
            set
            {
                hotKey = value;
                RaiseNotifyPropertyChanged();
            }
        }
    }
}
