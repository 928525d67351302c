using PeltaLin.ProductModule;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The restaurant cart's product input (the order window's and the linked-table order's product selector):
    /// a picked dish goes into the restaurant cart (ShoppingcartViewModel.Current), with the line editor when its
    /// picture is picked; a combo goes in as its group; the search key is looked up as a code; the no-barcode
    /// pick opens the price entry.
    /// </summary>
    public class ChineseFoodProductInput : DefaultProductInput
    {
        public override void OnSelected(ProductSelectEntry entry, ProductNodeViewModel productNode)
        {
            var cart = ShoppingcartViewModel.Current;
            if (cart == null || productNode == null)
            {
                return;
            }
            if ((object)productNode is PromotionComboGroupNodeViewModel)
            {
                var group = ((object)productNode as PromotionComboGroupNodeViewModel).Group;
                if (group != null)
                {
                    cart.AddPromotionComboGroup(group, null, false);
                }
                return;
            }
            var product = productNode.Product;
            if (product == null)
            {
                return;
            }
            if (entry == ProductSelectEntry.ImageEntry)
            {
                cart.AddProductWithTicketItemEditor(product);
            }
            else
            {
                cart.AddProduct(product);
            }
        }

        public override void OnSearchKeyChanged(string keyword)
        {
            ShoppingcartViewModel.Current?.doSearch(keyword);
        }

        public override void OnNullBarcodeSelected()
        {
            ShoppingcartViewModel.Current?.NoneBarcodeProduct();
        }
    }
}
