using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A category a shopping card may pay for.
    /// </summary>
    [Serializable]
    public class ShoppingCardBasis
    {
        public long Uid { get; set; }

        public long CategoryUid { get; set; }
    }
}
