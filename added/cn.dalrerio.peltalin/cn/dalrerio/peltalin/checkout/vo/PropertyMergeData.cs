using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// The cart lines the checkout merged into one basket item.
    /// </summary>
    [Serializable]
    public class PropertyMergeData
    {
        public PropertyMergeData()
        {
        }

        /// <summary>
        /// Starts with the one cart line a basket item is made from.
        /// </summary>
        public PropertyMergeData(object item)
        {
            Data = new List<object> { item };
        }

        /// <summary>
        /// The merged source items (shopping cart lines).
        /// </summary>
        public IEnumerable<object> Data { get; set; }
    }
}
