/*
 * Serializable last purchase price of one product for one user.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductPrice
    {
        public long ProductUid { get; set; }

        public long UserId { get; set; }

        public decimal LastBuyPrice { get; set; }
    }
}
