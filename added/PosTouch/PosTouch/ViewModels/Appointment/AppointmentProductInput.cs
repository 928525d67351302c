using PeltaLin.ProductModule;

namespace PosTouch.ViewModels.Appointment
{
    /// <summary>
    /// The product input of the restaurant booking cart (Appointment/ChineseFood ShoppingcartWPFLayout): a picked
    /// dish or combo goes into the booking's cart (ShoppingcartViewModel.Current); the search key is looked up as
    /// a code.
    /// </summary>
    public class AppointmentProductInput : DefaultProductInput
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
            if (productNode.Product != null)
            {
                cart.AddProduct(productNode.Product);
            }
        }

        public override void OnSearchKeyChanged(string keyword)
        {
            ShoppingcartViewModel.Current?.doSearch(keyword);
        }
    }
}
