using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A pass (times card) product: its description and sale price.
    /// </summary>
    [Serializable]
    public partial class PassProduct
    {
        public long Uid { get; set; }
        /// <summary>Uses the pass gives (Int32.MaxValue = unlimited).</summary>
        public int Times { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
    }
}
