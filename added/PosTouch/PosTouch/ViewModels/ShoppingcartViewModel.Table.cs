using System.Windows;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The table side of the restaurant's cart: the table status the order window is open on and the window
    /// itself (the owner of what the cart opens over it, e.g. the floor's open-table combo reminder).
    /// </summary>
    public partial class ShoppingcartViewModel
    {
        /// <summary>The status of the table the cart orders for; null when no table is open.</summary>
        public TableStatus CurrentTableStatus { get; set; }

        /// <summary>The cart's window (owner of the windows opened over the cart).</summary>
        public Window shoppingCartWindow { get; set; }
    }
}
