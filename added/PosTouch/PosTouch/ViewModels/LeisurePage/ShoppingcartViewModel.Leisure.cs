using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// What the leisure board (074 LeisurePage, Leisure_HairDresserProductInput) asks of the cart.
    /// </summary>
    public partial class ShoppingcartViewModel
    {
        /// <summary>A picked service or product with its line editor open (guider, quantity, price).</summary>
        public void AddProductWithTicketItemEditorForLeisure(Product product)
        {
            AddProductWithTicketItemEditor(product);
        }
    }
}
