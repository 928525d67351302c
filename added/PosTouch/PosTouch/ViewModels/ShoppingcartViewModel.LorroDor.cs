using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels
{
    public partial class ShoppingcartViewModel
    {
        /// <summary>The order window orders for a linked-table group (one order for all its tables).</summary>
        public bool IsLorroDor { get; set; }

        /// <summary>The tables of the linked group the order is for (the banquet meal standard orders one set per table).</summary>
        public List<LorroDorTableInfo> LorroDorTableInfos { get; set; }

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
