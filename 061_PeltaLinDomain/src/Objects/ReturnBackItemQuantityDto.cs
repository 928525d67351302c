/*
 * Serializable payload that lists, for one hang order, the quantity to return on each of its
 * items, together with the cashier who made the change, its time and a remark.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ReturnBackItemQuantityDto
    {
        public long hangOrderUid { get; set; }
        public long updateCashierUid { get; set; }
        public DateTime updateDateTime { get; set; }
        public string operateRemark { get; set; }
        public List<RetuanBackItemQuantityItem> items { get; set; }
    }

    [Serializable]
    public class RetuanBackItemQuantityItem
    {
        public long hangOrderItemUid { get; set; }
        public decimal returnBackQuantity { get; set; }
    }
}
