using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule.ViewModels.ProductNode
{
    /// <summary>
    /// A product picked on the separable (分割) product list, with the separation it belongs to
    /// (held in no part; the separable node and the separation page use it).
    /// </summary>
    [Serializable]
    public class SeparableProductSelectedResult : ProductSelectedResult
    {
        public long SeparableUId { get; set; }
    }
}
