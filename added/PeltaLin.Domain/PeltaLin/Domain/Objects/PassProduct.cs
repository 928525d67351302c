using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A pass (times card) product: its description and sale price.
    /// </summary>
    [Serializable]
    public class PassProduct
    {
        public string Description { get; set; }
        public decimal Price { get; set; }
    }
}
