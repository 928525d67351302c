using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The products picked in a product selector.
    /// </summary>
    [Serializable]
    public class ProductSelectedResult
    {
    }
}
