/*
 * Serializable request to update sell prices: a list of product uid and price pairs plus a cashier
 * uid.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UpdateSellPriceRequestModel : BaseApiModel
    {
        public List<UpdateSellPriceItem> items { get; set; }

        /// <summary>
        /// Read from SecurityContext.Cashier when the object is constructed, so the current cashier
        /// is captured then unless overwritten.
        /// </summary>
        public long cashierUid { get; set; } = SecurityContext.Cashier.UId;
    }

    public class UpdateSellPriceItem
    {
        public decimal sellPrice { get; set; }

        public long productUid { get; set; }
    }

}
