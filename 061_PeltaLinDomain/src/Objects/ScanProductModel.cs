/*
 * Groups the products of one scan with the id of the scan batch.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ScanProductModel
    {
        public IEnumerable<Product> Products { get; set; }

        public Guid CurrentScanBacth { get; set; }
    }
}
