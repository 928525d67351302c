using System;
using System.Collections;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// The cart lines the checkout merged into one basket item.
    /// </summary>
    [Serializable]
    public class PropertyMergeData
    {
        /// <summary>
        /// The merged source items (shopping cart lines).
        /// </summary>
        public IEnumerable Data { get; set; }
    }
}
