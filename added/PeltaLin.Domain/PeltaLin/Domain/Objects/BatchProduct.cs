using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A product with its batch.
    /// </summary>
    [Serializable]
    public class BatchProduct
    {
    }
}
