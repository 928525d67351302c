using System;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.ViewModels
{
    public class ShoppingcartItemEventArgs : EventArgs
    {
        /// <summary>
        /// The old item comes first here, which is the reverse of the new-then-old order in
        /// CustomerChangedEventArgs. Both properties can be reassigned after construction.
        /// </summary>
        public ShoppingcartItemEventArgs(ShoppingcartItemViewModel oldItem, ShoppingcartItemViewModel newItem)
        {
            this.OldItem = oldItem;
            this.NewItem = newItem;
        }

        public ShoppingcartItemViewModel OldItem { get; set; }

        public ShoppingcartItemViewModel NewItem { get; set; }
    }
}
