using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// A customer pass product (times card) a discount model applies.
    /// </summary>
    [Serializable]
    public class CustomerPassProduct
    {
        public long Uid { get; set; }
    }
}
