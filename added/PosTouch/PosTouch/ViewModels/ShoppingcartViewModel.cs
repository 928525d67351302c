using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch._Model;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The restaurant's cart (the Chinese-food order window's view model): its cart instance, the order
    /// batch dishes are added in, and what the restaurant's cart context does with scans and picks. The one
    /// of the window open is Current.
    /// </summary>
    public partial class ShoppingcartViewModel
    {
        public ShoppingcartViewModel(ShoppingcartInstance shoppingcartInstance)
        {
            ShoppingcartInstance = shoppingcartInstance;
        }

        /// <summary>The view model of the order window open.</summary>
        public static ShoppingcartViewModel Current { get; set; }

        public ShoppingcartInstance ShoppingcartInstance { get; private set; }

        /// <summary>The order batch (an added order of the table) the dishes go into; null for the first order.</summary>
        public long? OrderBatchUid { get; set; }

        /// <summary>The product of the code into the cart (the product search of the cart).</summary>
        public void doSearch(string barcode)
        {
            if (string.IsNullOrWhiteSpace(barcode))
            {
                return;
            }
            var handler = new TextSearchProductHandler(ShoppingcartInstance);
            BarcodeInfo barcodeInfo;
            handler.IsProductCode(barcode.Trim(), out barcodeInfo);
            handler.AppendBarcodeInfo(System.IntPtr.Zero, barcode.Trim(), barcodeInfo, ShoppingcartCheckoutMode.SyncCheckout);
        }

        /// <summary>A product priced at the till, through the main screen's price entry.</summary>
        public void NoneBarcodeProduct()
        {
            Views.Pages.ShoppingcartPage.frm?.NoneBarcodeProduct();
        }

        public void AddProduct(Product product)
        {
            ShoppingcartInstance.AddProductWithDefaultQuantity(new AddProductModel(product), ShoppingcartCheckoutMode.SyncCheckout);
        }

        public void AddProductWithTicketItemEditor(Product product)
        {
            ShoppingcartInstance.AddProductWithTicketItemEditorWithDefaultQuantity(new AddProductModel(product), ShoppingcartCheckoutMode.SyncCheckout);
        }

        public void AddPromotionComboGroup(PromotionComboGroup group, BaseWindowOwner owner, bool withEditor)
        {
            string msg;
            ShoppingcartInstance.AddPromotionComboGroup(new AddPromotionComboGroupModel { PromotionComboGroup = group }, ShoppingcartCheckoutMode.SyncCheckout, out msg);
        }
    }
}
