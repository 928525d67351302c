using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A cached base unit with the products known to use it. NullProductUnit marks the entry that
    /// collects the products that have no base unit.
    /// </summary>
    [Serializable]
    public class ProductUnitWithMap : ProductUnit
    {
        public List<long> ProductUids { get; set; }
        public bool NullProductUnit { get; set; }
    }
}
