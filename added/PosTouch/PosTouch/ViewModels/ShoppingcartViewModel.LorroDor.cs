using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PosTouch._Model;

namespace PosTouch.ViewModels
{
    public partial class ShoppingcartViewModel
    {
        /// <summary>The order window orders for a linked-table group (one order for all its tables).</summary>
        public bool IsLorroDor { get; set; }

        /// <summary>The tables of the linked group the order is for (the banquet meal standard orders one set per table).</summary>
        public List<LorroDorTableInfo> LorroDorTableInfos { get; set; }

        /// <summary>The mark number of the linked group the order is for.</summary>
        public string LorroDorMarkNoForLorroDorMode { get; set; }

        /// <summary>Puts the member in hand (GlobalProperty.CURRENTCUSTOMER) on the cart; checkout: its prices are checked out again.</summary>
        public void refreshCustomer(bool checkout)
        {
            ShoppingcartInstance.SetCustomer(GlobalProperty.CURRENTCUSTOMER ?? new Customer(), checkout ? ShoppingcartCheckoutMode.SyncCheckout : ShoppingcartCheckoutMode.None);
        }

        /// <summary>Starts the cart afresh for a new order: an empty ticket, no linked group, no order batch, no open-table rules.</summary>
        public void ClearCache()
        {
            ShoppingcartInstance.Init(new V_Ticket { Items = new List<V_TicketItem>() }, Customer ?? new Customer());
            IsLorroDor = false;
            LorroDorTableInfos = null;
            LorroDorMarkNoForLorroDorMode = null;
            OrderBatchUid = null;
            RestaurantOpenTableRules = null;
        }

        /// <summary>The cart takes the ticket given (a draft order read back); checkout: its prices are checked out.</summary>
        public void SetTemporaryTicket(V_Ticket ticket, bool checkout)
        {
            if (ticket.Items == null)
            {
                ticket.Items = new List<V_TicketItem>();
            }
            ShoppingcartInstance.Init(ticket, Customer ?? new Customer());
            if (checkout)
            {
                ShoppingcartInstance.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
            }
        }

        /// <summary>
        /// Empties the cart after its order is sent or dropped: keepCustomer keeps the member on it, checkout checks
        /// the empty cart out, clearLorroDor leaves the linked-group order mode.
        /// </summary>
        public void ClearTicket(bool keepCustomer, bool checkout, bool clearLorroDor)
        {
            ShoppingcartInstance.Init(new V_Ticket { Items = new List<V_TicketItem>() }, keepCustomer ? (Customer ?? new Customer()) : new Customer());
            if (clearLorroDor)
            {
                IsLorroDor = false;
                LorroDorTableInfos = null;
                LorroDorMarkNoForLorroDorMode = null;
            }
            if (checkout)
            {
                ShoppingcartInstance.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
            }
        }

        /// <summary>The temporary dish last made at the till for this order (its product is saved, its printers are on its line).</summary>
        public Product TemporaryProduct { get; private set; }

        /// <summary>The cart's ticket (the lines ordered).</summary>
        public V_Ticket Ticket
        {
            get { return ShoppingcartInstance?.Shoppingcart; }
        }

        /// <summary>Starts a new order batch (the dishes of an added order go into a batch of their own).</summary>
        public void RefreshOrderBatch()
        {
            OrderBatchUid = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
        }

        public void SetTemporaryProduct(Product product)
        {
            TemporaryProduct = product;
        }
    }
}
