using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Picked the "temporary product" node of a selector: a product is to be made on the spot in
    /// CurrentCategory (NodeType "TempProduct").
    /// </summary>
    [Serializable]
    public class TempProductSelectedResult : ProductSelectedResult
    {
        public Category CurrentCategory { get; set; }
    }
}
