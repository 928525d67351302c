using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A product whose stock is set to a fixed quantity every day (a row of the autoSellOff table):
    /// UpdateDateTime is the day it is next set.
    /// </summary>
    [Serializable]
    public class AutoSellOffItem
    {
        public long ProductUid { get; set; }

        public decimal Quantity { get; set; }

        public DateTime UpdateDateTime { get; set; }

        public static AutoSellOffItem Create(DataRow row)
        {
            return new AutoSellOffItem
            {
                ProductUid = row.GetValue("productUid", 0L),
                Quantity = row.GetValue("quantity", 0m),
                UpdateDateTime = row.GetValue("updateDateTime", DateTime.MinValue)
            };
        }
    }
}
