using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The products picked in a product selector (NodeType tells which kind of node was picked).
    /// </summary>
    [Serializable]
    public class ProductSelectedResult : NodeSelectedResult
    {
        public IEnumerable<Product> Products { get; set; }
    }
}
